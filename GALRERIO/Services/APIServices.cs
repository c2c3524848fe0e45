/*
 * Client calls to the hospital Web API. GET helpers build the route, with any query values escaped
 * by Uri.EscapeDataString, and deserialize the JSON body into the model type; POST wrapper classes
 * each bind one route to the shared PostAsync, which serializes the item and returns the reply as
 * a string. Every call makes a new HttpClient and joins Settings.WebAPIURL to the route, and all
 * but the settings fetch and account registration send a bearer token. GET failures surface as
 * exceptions, which ListViewModel turns into empty lists.
 */
using GALRERIO.Helpers;
using GALRERIO.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace GALRERIO.Services
{
    public class APIServices
    {
        /// <summary>
        /// Adds an Authorization Bearer header only when a token is given; null or empty leaves the
        /// request anonymous, which GetAppSystemSetting relies on.
        /// </summary>
        private static HttpClient NewClient(string accessToken)
        {
            var httpClient = new HttpClient();
            if (!string.IsNullOrEmpty(accessToken))
            {
                httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", accessToken);
            }
            return httpClient;
        }

        /// <summary>
        /// GetStringAsync throws HttpRequestException on a non-success status, so a 401 for an
        /// expired token reaches the caller as an exception rather than as JSON. A body of null
        /// deserializes to null for reference types.
        /// </summary>
        private static async Task<T> GetAsync<T>(string route, string accessToken)
        {
            var httpClient = NewClient(accessToken);
            var json = await httpClient.GetStringAsync(Settings.WebAPIURL + route);
            return JsonConvert.DeserializeObject<T>(json);
        }

        public Task<AppSystemSetting> GetAppSystemSetting()
        {
            // Passes no token, so this call works before login.
            return GetAsync<AppSystemSetting>(APIRoutes.AppSystemSetting, null);
        }

        /// <summary>
        /// qrCode must not be null: Uri.EscapeDataString throws ArgumentNullException, and because
        /// this method is not async it throws at the call itself rather than in the returned task.
        /// </summary>
        public Task<AppScanFunction> GetAppScanFunctionAsync(string accessToken, string qrCode)
        {
            return GetAsync<AppScanFunction>(APIRoutes.AppScanFunction + "?QRCode=" + Uri.EscapeDataString(qrCode), accessToken);
        }

        /// <summary>
        /// The reply is a JSON string, so it comes back without its quotes.
        /// </summary>
        public Task<string> GetCreateIntegrationID(string accessToken)
        {
            return GetAsync<string>(APIRoutes.CreateIntegrationID, accessToken);
        }

        public Task<MemberProfile> GetMyProfileAsync(string accessToken)
        {
            return GetAsync<MemberProfile>(APIRoutes.MyProfile, accessToken);
        }

        public Task<MemberRewardPoint> GetMyRewardPointAsync(string accessToken)
        {
            return GetAsync<MemberRewardPoint>(APIRoutes.MyRewardPoint, accessToken);
        }

        /// <summary>
        /// Same null rule as the scan lookup: a null appointmentCode throws at the call.
        /// </summary>
        public Task<AppointmentTable> GetMyAppointmentAsync(string appointmentCode, string accessToken)
        {
            return GetAsync<AppointmentTable>(APIRoutes.MyAppointment + "?AppointmentCode=" + Uri.EscapeDataString(appointmentCode), accessToken);
        }

        /// <summary>
        /// Yields null if the server sends null; ListViewModel replaces that with an empty list.
        /// </summary>
        public Task<List<AppointmentTable>> GetMyAppointmentListAsync(string accessToken)
        {
            return GetAsync<List<AppointmentTable>>(APIRoutes.MyAppointmentList, accessToken);
        }

        public Task<List<AppointmentTable>> GetMyAppointmentHistoryAsync(string accessToken)
        {
            return GetAsync<List<AppointmentTable>>(APIRoutes.MyAppointmentHistory, accessToken);
        }

        public Task<List<AppointmentPatient>> GetAppointmentPatientAsync(string accessToken)
        {
            return GetAsync<List<AppointmentPatient>>(APIRoutes.AppointmentPatient, accessToken);
        }

        public Task<List<DoctorSpecialties>> GetDoctorSpecialtiesAsync(string accessToken)
        {
            return GetAsync<List<DoctorSpecialties>>(APIRoutes.DoctorSpecialties, accessToken);
        }

        /// <summary>
        /// Null filters become empty values, so the query always carries both keys; e.g.
        /// specialties "Heart Care" with no name gives
        /// "api/Doctor/Profile?DoctorName=&amp;Specialties=Heart%20Care".
        /// </summary>
        public Task<List<DoctorProfile>> GetDoctorProfileAsync(string accessToken, string doctorName = "", string specialties = "")
        {
            return GetAsync<List<DoctorProfile>>(APIRoutes.DoctorProfile + "?DoctorName=" + Uri.EscapeDataString(doctorName ?? "") + "&Specialties=" + Uri.EscapeDataString(specialties ?? ""), accessToken);
        }

        public Task<List<DoctorAvailableApptDate>> GetDoctorAvailableApptDateAsync(string accessToken, string doctorName)
        {
            return GetAsync<List<DoctorAvailableApptDate>>(APIRoutes.DoctorAvailableApptDate + "?DoctorName=" + Uri.EscapeDataString(doctorName ?? ""), accessToken);
        }

        public Task<List<DoctorCalendar>> GetDoctorAvailableApptTimeAsync(string accessToken, string doctorName, string calendarDateChar)
        {
            return GetAsync<List<DoctorCalendar>>(APIRoutes.DoctorAvailableApptTime + "?DoctorName=" + Uri.EscapeDataString(doctorName ?? "") + "&CalendarDateChar=" + Uri.EscapeDataString(calendarDateChar ?? ""), accessToken);
        }

        public Task<List<MemberProfileFamily>> GetMyProfileFamilyAsync(string accessToken)
        {
            return GetAsync<List<MemberProfileFamily>>(APIRoutes.MyProfileFamily, accessToken);
        }

        /// <summary>
        /// Posts the item as JSON with the member's bearer token and returns the answer: a JSON string
        /// answer without its quotes, any other body as it came.
        /// </summary>
        public static async Task<string> PostAsync<T>(string route, T item)
        {
            // Reads Settings.AccessToken at call time, so a post made after login uses the newest
            // token.
            var httpClient = NewClient(Settings.AccessToken);
            var content = new StringContent(JsonConvert.SerializeObject(item), Encoding.UTF8, "application/json");
            // Whatever the status code, the body is returned, so callers tell success from failure
            // by its content.
            var response = await httpClient.PostAsync(Settings.WebAPIURL + route, content);
            var body = await response.Content.ReadAsStringAsync();
            // Example: a body of "\"Success\"" returns Success, while {"Message":"x"} returns that
            // JSON text unchanged.
            if (body.StartsWith("\""))
            {
                // Deserializing rather than trimming quotes also resolves escapes inside the
                // string.
                return JsonConvert.DeserializeObject<string>(body);
            }
            return body;
        }
    }

    /// <summary>
    /// Each wrapper below fixes one route and forwards to APIServices.PostAsync, so T is only the
    /// body type.
    /// </summary>
    public class APIServicesMemberRegistration<T>
    {
        public Task<string> PostAsync(T item) => APIServices.PostAsync(APIRoutes.MemberRegistration, item);
    }

    public class APIServicesMemberRegistrationNonePatient<T>
    {
        public Task<string> PostAsync(T item) => APIServices.PostAsync(APIRoutes.MemberRegistrationNonePatient, item);
    }

    public class APIServicesCheckIsValidActivationCode<T>
    {
        public Task<string> PostAsync(T item) => APIServices.PostAsync(APIRoutes.CheckIsValidActivationCode, item);
    }

    public class APIServicesCheckIsValidMemberCode<T>
    {
        public Task<string> PostAsync(T item) => APIServices.PostAsync(APIRoutes.CheckIsValidMemberCode, item);
    }

    public class APIServicesMemberRegistrationConfirmSignUp<T>
    {
        public Task<string> PostAsync(T item) => APIServices.PostAsync(APIRoutes.MemberRegistrationConfirmSignUp, item);
    }

    public class APIServicesRegisterNewLoginAccount<T>
    {
        /// <summary>"" on success, else the server's ModelState JSON as it came.</summary>
        public async Task<string> PostAsync(T item)
        {
            // Plain HttpClient with no Authorization header, unlike the other posts.
            var httpClient = new HttpClient();
            var content = new StringContent(JsonConvert.SerializeObject(item), Encoding.UTF8, "application/json");
            var response = await httpClient.PostAsync(Settings.WebAPIURL + APIRoutes.RegisterNewLoginAccount, content);
            // The body is returned whatever the status, with no unwrapping of JSON strings.
            return await response.Content.ReadAsStringAsync();
        }
    }

    public class APIServicesEditMemberWebPassword<T>
    {
        public Task<string> PostAsync(T item) => APIServices.PostAsync(APIRoutes.EditMemberWebPassword, item);
    }

    public class APIServicesForgotPassword<T>
    {
        public Task<string> PostAsync(T item) => APIServices.PostAsync(APIRoutes.ForgotPassword, item);
    }

    public class APIServicesForgotPasswordReset<T>
    {
        public Task<string> PostAsync(T item) => APIServices.PostAsync(APIRoutes.ForgotPasswordReset, item);
    }

    public class APIServicesEditMyProfile<T>
    {
        public Task<string> PostAsync(T item) => APIServices.PostAsync(APIRoutes.EditMyProfile, item);
    }

    public class APIServicesDeleteMyProfileAttachment<T>
    {
        public Task<string> PostAsync(T item) => APIServices.PostAsync(APIRoutes.DeleteMyProfileAttachment, item);
    }

    public class APIServicesAddMemberProfileFamily<T>
    {
        public Task<string> PostAsync(T item) => APIServices.PostAsync(APIRoutes.AddMemberProfileFamily, item);
    }

    public class APIServicesDeleteMemberProfileFamily<T>
    {
        public Task<string> PostAsync(T item) => APIServices.PostAsync(APIRoutes.DeleteMemberProfileFamily, item);
    }

    public class APIServicesDeleteMyProfileFamilyAttachment<T>
    {
        public Task<string> PostAsync(T item) => APIServices.PostAsync(APIRoutes.DeleteMyProfileFamilyAttachment, item);
    }

    public class APIServicesAddAppointment<T>
    {
        public Task<string> PostAsync(T item) => APIServices.PostAsync(APIRoutes.AddAppointment, item);
    }

    public class APIServicesDeleteAppointment<T>
    {
        public Task<string> PostAsync(T item) => APIServices.PostAsync(APIRoutes.DeleteAppointment, item);
    }

    public class APIServicesDeleteAppointmentDocument<T>
    {
        public Task<string> PostAsync(T item) => APIServices.PostAsync(APIRoutes.DeleteAppointmentDocument, item);
    }
}
