/*
 * Routes are relative strings that callers append to Settings.WebAPIURL by plain concatenation, so
 * the base must end with the separating slash and no route starts with one. GET routes come first,
 * then POST routes for changes, then file uploads; query strings are added by APIServices, not
 * stored here.
 */
namespace GALRERIO.Services
{
    /// <summary>
    /// The hospital Web API's routes, relative to Settings.WebAPIURL, in one place for the app and the server.
    /// </summary>
    public static class APIRoutes
    {
        /// <summary>
        /// The token endpoint takes a form-encoded username, password and grant_type, not JSON, and
        /// answers with access_token and .expires.
        /// </summary>
        public const string Token = "Token";
        /// <summary>
        /// Posted without a bearer token; the reply is returned raw.
        /// </summary>
        public const string RegisterNewLoginAccount = "api/Account/Register";

        /// <summary>
        /// Fetched without a token as well; the remaining GET routes send the member's bearer
        /// token.
        /// </summary>
        public const string AppSystemSetting = "api/AppSystemSetting";
        public const string AppScanFunction = "api/AppScanFunction";
        public const string CreateIntegrationID = "api/IntegrationID";
        public const string MyProfile = "api/MyProfile";
        public const string MyRewardPoint = "api/MyRewardPoint";
        public const string MyAppointment = "api/MyAppointment";
        /// <summary>
        /// List and History share the MyAppointment prefix; the plain route takes an
        /// AppointmentCode query for one appointment.
        /// </summary>
        public const string MyAppointmentList = "api/MyAppointment/List";
        public const string MyAppointmentHistory = "api/MyAppointment/History";
        public const string AppointmentPatient = "api/AppointmentPatient";
        public const string DoctorSpecialties = "api/Doctor/Specialties";
        public const string DoctorProfile = "api/Doctor/Profile";
        public const string DoctorAvailableApptDate = "api/Doctor/AvailableApptDate";
        public const string DoctorAvailableApptTime = "api/Doctor/AvailableApptTime";
        public const string MyProfileFamily = "api/MyProfileFamily";

        /// <summary>
        /// POST routes: the body is the item serialized as JSON and the reply comes back as a
        /// string.
        /// </summary>
        public const string MemberRegistration = "api/MemberRegistration/ExistingPatient";
        public const string MemberRegistrationNonePatient = "api/MemberRegistration/NonePatient";
        public const string CheckIsValidActivationCode = "api/MemberRegistration/CheckIsValidActivationCode";
        public const string CheckIsValidMemberCode = "api/MemberRegistration/CheckIsValidMemberCode";
        public const string MemberRegistrationConfirmSignUp = "api/MemberRegistration/ConfirmSignUp";
        public const string EditMemberWebPassword = "api/MemberRegistration/EditMemberWebPassword";
        public const string ForgotPassword = "api/ForgotPassword";
        public const string ForgotPasswordReset = "api/ForgotPassword/Reset";
        public const string EditMyProfile = "api/MyProfile/Edit";
        public const string DeleteMyProfileAttachment = "api/MyProfile/DeleteAttachment";
        public const string AddMemberProfileFamily = "api/MyProfileFamily/Add";
        public const string DeleteMemberProfileFamily = "api/MyProfileFamily/Delete";
        public const string DeleteMyProfileFamilyAttachment = "api/MyProfileFamily/DeleteAttachment";
        public const string AddAppointment = "api/MyAppointment/Add";
        public const string DeleteAppointment = "api/MyAppointment/Delete";
        public const string DeleteAppointmentDocument = "api/MyAppointment/DeleteDocument";

        public const string UploadAppointmentDocument = "api/Files/Upload";
        public const string UploadMyProfile = "api/Files/UploadMyProfile";
        public const string UploadMyProfileFamily = "api/Files/UploadMyProfileFamily";
    }
}
