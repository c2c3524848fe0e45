/*
 * Keeps the app's per-user and per-page values in the platform's persistent key-value store
 * through the Plugin.Settings library, so they survive restarts and are shared by every page. Each
 * static property reads or writes one key and does nothing else: it caches nothing, converts
 * nothing and checks nothing. The key strings are constants in the nested classes at the end of
 * the class, grouped by the screen that fills them. The Password setter is the one exception: it
 * turns a non-empty value into a salted PBKDF2 "salt:hash" string before storing it. Reads of
 * unset string keys return "", so callers test for empty rather than null.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Plugin.Settings;
using GALRERIO.Models;
using GALRERIO.Services;
using GALRERIO.Views;
using System.Net.Http;
using System.Net.Http.Headers;
using Plugin.Settings.Abstractions;
using Xamarin.Forms;

namespace GALRERIO.Helpers
{
    /// <summary>
    /// Every property goes straight to CrossSettings.Current on each get and set. A value written
    /// on one page is therefore visible to the next read anywhere, with no refresh step, and no
    /// call order is needed between pages.
    /// </summary>
    public static class Settings
    {
        //Global Variables/Constants
        static public string EmailAddress
        {
            // Falls back to "" when the key has never been written, so a fresh install reads as
            // empty, not null.
            get { return CrossSettings.Current.GetValueOrDefault<string>(globalComponents.strEmailAddress, ""); }
            // AddOrUpdateValue overwrites any earlier value under the same key, so one key holds
            // only one email at a time.
            set { CrossSettings.Current.AddOrUpdateValue<string>(globalComponents.strEmailAddress, value); }
        }

        static public string Username
        {
            // NewAppointment treats this value as the signed-in account's NRIC/passport number: it
            // preselects the patient whose ICPassportNumber equals it and posts it as
            // RegICPassportNumber.
            get { return CrossSettings.Current.GetValueOrDefault<string>(globalComponents.strUsername, ""); }
            // Overwriting this changes which patient NewAppointment preselects, and which
            // registrant it sends, the next time that page saves.
            set { CrossSettings.Current.AddOrUpdateValue<string>(globalComponents.strUsername, value); }
        }

        static public string Password
        {
            // Returns the stored "salt:hash" text written by the setter, not the password as
            // typed. To check a password, split on ':' and run the same derivation with the
            // decoded salt. The raw entry cannot be compared with this value.
            get { return CrossSettings.Current.GetValueOrDefault<string>(globalComponents.strPassword, ""); }
            // Only a salted hash is kept, so the preferences never hold the password itself.
            set { CrossSettings.Current.AddOrUpdateValue<string>(globalComponents.strPassword, string.IsNullOrEmpty(value) ? value : HashPassword(value)); }
        }

        static public string AccessToken
        {
            // Read by NewAppointment right after a successful save, to fetch the new appointment.
            // Whatever was stored last is sent as is, because nothing here checks its expiry.
            get { return CrossSettings.Current.GetValueOrDefault<string>(globalComponents.strAccessToken, ""); }
            set { CrossSettings.Current.AddOrUpdateValue<string>(globalComponents.strAccessToken, value); }
        }

        static public string AccessTokenExpireDate
        {
            // Stored as text under its own key. It is independent of the DateTime
            // AccessTokenExpiration property further down, so writing one leaves the other
            // unchanged.
            get { return CrossSettings.Current.GetValueOrDefault<string>(globalComponents.strAccessTokenExpireDate, ""); }
            set { CrossSettings.Current.AddOrUpdateValue<string>(globalComponents.strAccessTokenExpireDate, value); }
        }

        static public string AppLanguage
        {
            // NewAppointment checks this for the exact string "BI" to switch to Indonesian labels
            // and alerts. Any other value, including the "" default, leaves the English text in
            // place.
            get { return CrossSettings.Current.GetValueOrDefault<string>(globalComponents.strAppLanguage, ""); }
            set { CrossSettings.Current.AddOrUpdateValue<string>(globalComponents.strAppLanguage, value); }
        }

        static public string TabViewSelected
        {
            // NewAppointment writes "MyAppointment" here just before it rebuilds the main page
            // after a self-paying save, so the value is already stored when the new page is
            // created.
            get { return CrossSettings.Current.GetValueOrDefault<string>(globalComponents.strTabViewSelected, ""); }
            set { CrossSettings.Current.AddOrUpdateValue<string>(globalComponents.strTabViewSelected, value); }
        }

        static public string MyFirstLaunch
        {
            // A string flag, not a bool. Until something writes it, it reads as "", and a caller
            // cannot tell "never set" from "set to empty".
            get { return CrossSettings.Current.GetValueOrDefault<string>(globalComponents.strMyFirstLaunch, ""); }
            set { CrossSettings.Current.AddOrUpdateValue<string>(globalComponents.strMyFirstLaunch, value); }
        }

        static public string LoginFirstLaunch
        {
            // Same string-flag pattern as MyFirstLaunch, with a separate key, so the two flags
            // change independently.
            get { return CrossSettings.Current.GetValueOrDefault<string>(globalComponents.strLoginFirstLaunch, ""); }
            set { CrossSettings.Current.AddOrUpdateValue<string>(globalComponents.strLoginFirstLaunch, value); }
        }

        static public string DateWrap
        {
            // Held as text with no parsing or format check here. Any date format is whatever the
            // writer chose.
            get { return CrossSettings.Current.GetValueOrDefault<string>(globalComponents.strDateWrap, ""); }
            set { CrossSettings.Current.AddOrUpdateValue<string>(globalComponents.strDateWrap, value); }
        }

        //My Profile Page
        static public string Member_ICPassportNumber
        {
            // The properties from here to Member_MailingAddress use MyProfile keys, so their
            // stored names all begin with "MyProfile.".
            get { return CrossSettings.Current.GetValueOrDefault<string>(MyProfile.strMember_ICPassportNumber, ""); }
            set { CrossSettings.Current.AddOrUpdateValue<string>(MyProfile.strMember_ICPassportNumber, value); }
        }

        static public DateTime Member_DOB
        {
            // No default argument is passed, so an unset key yields the library's default for
            // DateTime, not "" as with the string properties.
            get { return CrossSettings.Current.GetValueOrDefault<DateTime>(MyProfile.strMember_DOB); }
            // Uses the plugin's DateTime overload. A reader must use the DateTime getter above,
            // not the string overload, to get the value back under this key.
            set { CrossSettings.Current.AddOrUpdateValue<DateTime>(MyProfile.strMember_DOB, value); }
        }

        static public string Member_Gender
        {
            get { return CrossSettings.Current.GetValueOrDefault<string>(MyProfile.strMember_Gender, ""); }
            set { CrossSettings.Current.AddOrUpdateValue<string>(MyProfile.strMember_Gender, value); }
        }

        static public string Member_Title
        {
            // Free text; nothing here limits the value to a set list of titles.
            get { return CrossSettings.Current.GetValueOrDefault<string>(MyProfile.strMember_Title, ""); }
            set { CrossSettings.Current.AddOrUpdateValue<string>(MyProfile.strMember_Title, value); }
        }

        static public string Member_Nationality
        {
            get { return CrossSettings.Current.GetValueOrDefault<string>(MyProfile.strMember_Nationality, ""); }
            set { CrossSettings.Current.AddOrUpdateValue<string>(MyProfile.strMember_Nationality, value); }
        }

        static public string Member_ICName
        {
            // Stored separately from Username and MemberName; writing one of them never updates
            // the others.
            get { return CrossSettings.Current.GetValueOrDefault<string>(MyProfile.strMember_ICName, ""); }
            set { CrossSettings.Current.AddOrUpdateValue<string>(MyProfile.strMember_ICName, value); }
        }

        static public string Member_Race
        {
            get { return CrossSettings.Current.GetValueOrDefault<string>(MyProfile.strMember_Race, ""); }
            set { CrossSettings.Current.AddOrUpdateValue<string>(MyProfile.strMember_Race, value); }
        }

        static public string Member_MaritalStatus
        {
            get { return CrossSettings.Current.GetValueOrDefault<string>(MyProfile.strMember_MaritalStatus, ""); }
            set { CrossSettings.Current.AddOrUpdateValue<string>(MyProfile.strMember_MaritalStatus, value); }
        }

        static public string Member_Religion
        {
            get { return CrossSettings.Current.GetValueOrDefault<string>(MyProfile.strMember_Religion, ""); }
            set { CrossSettings.Current.AddOrUpdateValue<string>(MyProfile.strMember_Religion, value); }
        }

        static public string Member_Occupation
        {
            get { return CrossSettings.Current.GetValueOrDefault<string>(MyProfile.strMember_Occupation, ""); }
            set { CrossSettings.Current.AddOrUpdateValue<string>(MyProfile.strMember_Occupation, value); }
        }

        static public string Member_OccupationCompany
        {
            // Read and written with the same key pair as every other property; no relation to
            // Member_Occupation is enforced here.
            get { return CrossSettings.Current.GetValueOrDefault<string>(MyProfile.strMember_OccupationCompany, ""); }
            set { CrossSettings.Current.AddOrUpdateValue<string>(MyProfile.strMember_OccupationCompany, value); }
        }

        static public string Member_Height
        {
            // Height and weight are stored as strings. No numeric parsing or unit handling happens
            // here, so "170" and "170 cm" are both kept as given.
            get { return CrossSettings.Current.GetValueOrDefault<string>(MyProfile.strMember_Height, ""); }
            set { CrossSettings.Current.AddOrUpdateValue<string>(MyProfile.strMember_Height, value); }
        }

        static public string Member_Weight
        {
            get { return CrossSettings.Current.GetValueOrDefault<string>(MyProfile.strMember_Weight, ""); }
            set { CrossSettings.Current.AddOrUpdateValue<string>(MyProfile.strMember_Weight, value); }
        }

        static public string Member_ICFrontImage
        {
            // Each image property stores a single string under its own key. Front, back and
            // passport images never share a key, so replacing one leaves the others as they were.
            get { return CrossSettings.Current.GetValueOrDefault<string>(MyProfile.strMember_ICFrontImage, ""); }
            set { CrossSettings.Current.AddOrUpdateValue<string>(MyProfile.strMember_ICFrontImage, value); }
        }

        static public string Member_ICBackImage
        {
            get { return CrossSettings.Current.GetValueOrDefault<string>(MyProfile.strMember_ICBackImage, ""); }
            set { CrossSettings.Current.AddOrUpdateValue<string>(MyProfile.strMember_ICBackImage, value); }
        }

        static public string Member_PassportFrontImage
        {
            get { return CrossSettings.Current.GetValueOrDefault<string>(MyProfile.strMember_PassportFrontImage, ""); }
            set { CrossSettings.Current.AddOrUpdateValue<string>(MyProfile.strMember_PassportFrontImage, value); }
        }

        static public string Member_Phone
        {
            // No phone format is checked on write. The value comes back exactly as it was stored.
            get { return CrossSettings.Current.GetValueOrDefault<string>(MyProfile.strMember_Phone, ""); }
            set { CrossSettings.Current.AddOrUpdateValue<string>(MyProfile.strMember_Phone, value); }
        }

        static public string Member_MailingAddress
        {
            // Last of the MyProfile group. Any new profile field needs both a property here and a
            // constant in MyProfile.
            get { return CrossSettings.Current.GetValueOrDefault<string>(MyProfile.strMember_MailingAddress, ""); }
            set { CrossSettings.Current.AddOrUpdateValue<string>(MyProfile.strMember_MailingAddress, value); }
        }

        //My Family Members Page
        static public string ParentICPassportNumber
        {
            // The properties from here to Member_FamilyStatus use FamilyProfile keys. The parent
            // number is kept apart from the family member's own number, which mirrors the
            // ParentICPassportNumber/ICPassportNumber pair that NewAppointment compares.
            get { return CrossSettings.Current.GetValueOrDefault<string>(FamilyProfile.strParentICPassportNumber, ""); }
            set { CrossSettings.Current.AddOrUpdateValue<string>(FamilyProfile.strParentICPassportNumber, value); }
        }

        static public string Family_ICPassportNumber
        {
            // Separate from Member_ICPassportNumber, so editing a family member's number never
            // touches the account holder's stored profile.
            get { return CrossSettings.Current.GetValueOrDefault<string>(FamilyProfile.strFamily_ICPassportNumber, ""); }
            set { CrossSettings.Current.AddOrUpdateValue<string>(FamilyProfile.strFamily_ICPassportNumber, value); }
        }

        static public DateTime Family_DOB
        {
            // Like Member_DOB, this has no default argument; an unset value comes back as the
            // library's DateTime default.
            get { return CrossSettings.Current.GetValueOrDefault<DateTime>(FamilyProfile.strFamily_DOB); }
            set { CrossSettings.Current.AddOrUpdateValue<DateTime>(FamilyProfile.strFamily_DOB, value); }
        }

        static public string Family_Gender
        {
            get { return CrossSettings.Current.GetValueOrDefault<string>(FamilyProfile.strFamily_Gender, ""); }
            set { CrossSettings.Current.AddOrUpdateValue<string>(FamilyProfile.strFamily_Gender, value); }
        }

        static public string Family_Title
        {
            get { return CrossSettings.Current.GetValueOrDefault<string>(FamilyProfile.strFamily_Title, ""); }
            set { CrossSettings.Current.AddOrUpdateValue<string>(FamilyProfile.strFamily_Title, value); }
        }

        static public string Family_Nationality
        {
            get { return CrossSettings.Current.GetValueOrDefault<string>(FamilyProfile.strFamily_Nationality, ""); }
            set { CrossSettings.Current.AddOrUpdateValue<string>(FamilyProfile.strFamily_Nationality, value); }
        }

        static public string Family_ICName
        {
            get { return CrossSettings.Current.GetValueOrDefault<string>(FamilyProfile.strFamily_ICName, ""); }
            set { CrossSettings.Current.AddOrUpdateValue<string>(FamilyProfile.strFamily_ICName, value); }
        }

        static public string Family_Race
        {
            get { return CrossSettings.Current.GetValueOrDefault<string>(FamilyProfile.strFamily_Race, ""); }
            set { CrossSettings.Current.AddOrUpdateValue<string>(FamilyProfile.strFamily_Race, value); }
        }

        static public string Family_MaritalStatus
        {
            get { return CrossSettings.Current.GetValueOrDefault<string>(FamilyProfile.strFamily_MaritalStatus, ""); }
            set { CrossSettings.Current.AddOrUpdateValue<string>(FamilyProfile.strFamily_MaritalStatus, value); }
        }

        static public string Family_Relationship
        {
            // Free-text relationship; no fixed set of values is enforced on write.
            get { return CrossSettings.Current.GetValueOrDefault<string>(FamilyProfile.strFamily_Relationship, ""); }
            set { CrossSettings.Current.AddOrUpdateValue<string>(FamilyProfile.strFamily_Relationship, value); }
        }

        static public string Family_Religion
        {
            get { return CrossSettings.Current.GetValueOrDefault<string>(FamilyProfile.strFamily_Religion, ""); }
            set { CrossSettings.Current.AddOrUpdateValue<string>(FamilyProfile.strFamily_Religion, value); }
        }

        static public string Family_Occupation
        {
            get { return CrossSettings.Current.GetValueOrDefault<string>(FamilyProfile.strFamily_Occupation, ""); }
            set { CrossSettings.Current.AddOrUpdateValue<string>(FamilyProfile.strFamily_Occupation, value); }
        }

        static public string Family_OccupationCompany
        {
            get { return CrossSettings.Current.GetValueOrDefault<string>(FamilyProfile.strFamily_OccupationCompany, ""); }
            set { CrossSettings.Current.AddOrUpdateValue<string>(FamilyProfile.strFamily_OccupationCompany, value); }
        }

        static public string Family_ICFrontImage
        {
            get { return CrossSettings.Current.GetValueOrDefault<string>(FamilyProfile.strFamily_ICFrontImage, ""); }
            set { CrossSettings.Current.AddOrUpdateValue<string>(FamilyProfile.strFamily_ICFrontImage, value); }
        }

        static public string Family_ICBackImage
        {
            get { return CrossSettings.Current.GetValueOrDefault<string>(FamilyProfile.strFamily_ICBackImage, ""); }
            set { CrossSettings.Current.AddOrUpdateValue<string>(FamilyProfile.strFamily_ICBackImage, value); }
        }

        static public string Family_PassportFrontImage
        {
            get { return CrossSettings.Current.GetValueOrDefault<string>(FamilyProfile.strFamily_PassportFrontImage, ""); }
            set { CrossSettings.Current.AddOrUpdateValue<string>(FamilyProfile.strFamily_PassportFrontImage, value); }
        }

        static public string Family_BabyFrontIC
        {
            // The baby IC images use their own keys, apart from the adult IC and passport image
            // keys above.
            get { return CrossSettings.Current.GetValueOrDefault<string>(FamilyProfile.strFamily_BabyFrontIC, ""); }
            set { CrossSettings.Current.AddOrUpdateValue<string>(FamilyProfile.strFamily_BabyFrontIC, value); }
        }

        static public string Family_BabyBackIC
        {
            get { return CrossSettings.Current.GetValueOrDefault<string>(FamilyProfile.strFamily_BabyBackIC, ""); }
            set { CrossSettings.Current.AddOrUpdateValue<string>(FamilyProfile.strFamily_BabyBackIC, value); }
        }

        static public string Family_Height
        {
            // Stored as text like the member's height. Family and member values never share a key.
            get { return CrossSettings.Current.GetValueOrDefault<string>(FamilyProfile.strFamily_Height, ""); }
            set { CrossSettings.Current.AddOrUpdateValue<string>(FamilyProfile.strFamily_Height, value); }
        }

        static public string Family_Weight
        {
            get { return CrossSettings.Current.GetValueOrDefault<string>(FamilyProfile.strFamily_Weight, ""); }
            set { CrossSettings.Current.AddOrUpdateValue<string>(FamilyProfile.strFamily_Weight, value); }
        }

        static public string IsFamilyFormActive
        {
            // A string flag whose meaning comes only from the values callers write. When unset it
            // reads as "".
            get { return CrossSettings.Current.GetValueOrDefault<string>(FamilyProfile.strIsFamilyFormActive, ""); }
            set { CrossSettings.Current.AddOrUpdateValue<string>(FamilyProfile.strIsFamilyFormActive, value); }
        }

        static public string Member_FamilyStatus
        {
            // Despite the Member_ prefix, the key lives in FamilyProfile
            // ("FamilyProfile.Member_FamilyStatus"), so it is a separate entry from every
            // MyProfile key.
            get { return CrossSettings.Current.GetValueOrDefault<string>(FamilyProfile.strMember_FamilyStatus, ""); }
            set { CrossSettings.Current.AddOrUpdateValue<string>(FamilyProfile.strMember_FamilyStatus, value); }
        }

        //My Next Of Kin Profile Page
        static public string Nok_ICPassportNumber
        {
            // The properties from here to IsNokFormActive keep the next-of-kin form under
            // NokProfile keys.
            get { return CrossSettings.Current.GetValueOrDefault<string>(NokProfile.strNok_ICPassportNumber, ""); }
            set { CrossSettings.Current.AddOrUpdateValue<string>(NokProfile.strNok_ICPassportNumber, value); }
        }

        static public string Nok_Nationality
        {
            get { return CrossSettings.Current.GetValueOrDefault<string>(NokProfile.strNok_Nationality, ""); }
            set { CrossSettings.Current.AddOrUpdateValue<string>(NokProfile.strNok_Nationality, value); }
        }

        static public string Nok_ICName
        {
            get { return CrossSettings.Current.GetValueOrDefault<string>(NokProfile.strNok_ICName, ""); }
            set { CrossSettings.Current.AddOrUpdateValue<string>(NokProfile.strNok_ICName, value); }
        }

        static public string Nok_Relationship
        {
            get { return CrossSettings.Current.GetValueOrDefault<string>(NokProfile.strNok_Relationship, ""); }
            set { CrossSettings.Current.AddOrUpdateValue<string>(NokProfile.strNok_Relationship, value); }
        }

        static public string Nok_MemberType
        {
            get { return CrossSettings.Current.GetValueOrDefault<string>(NokProfile.strNok_MemberType, ""); }
            set { CrossSettings.Current.AddOrUpdateValue<string>(NokProfile.strNok_MemberType, value); }
        }

        static public string Nok_Phone
        {
            get { return CrossSettings.Current.GetValueOrDefault<string>(NokProfile.strNok_Phone, ""); }
            set { CrossSettings.Current.AddOrUpdateValue<string>(NokProfile.strNok_Phone, value); }
        }

        static public string Nok_Home
        {
            // Home and Phone are separate keys, so a form can store one without clearing the
            // other.
            get { return CrossSettings.Current.GetValueOrDefault<string>(NokProfile.strNok_Home, ""); }
            set { CrossSettings.Current.AddOrUpdateValue<string>(NokProfile.strNok_Home, value); }
        }

        static public string Nok_MailingAddress
        {
            get { return CrossSettings.Current.GetValueOrDefault<string>(NokProfile.strNok_MailingAddress, ""); }
            set { CrossSettings.Current.AddOrUpdateValue<string>(NokProfile.strNok_MailingAddress, value); }
        }

        static public string Nok_Followup
        {
            get { return CrossSettings.Current.GetValueOrDefault<string>(NokProfile.strNok_Followup, ""); }
            set { CrossSettings.Current.AddOrUpdateValue<string>(NokProfile.strNok_Followup, value); }
        }

        static public string IsNokFormActive
        {
            // String flag for the next-of-kin form, "" until written. It is independent of
            // IsFamilyFormActive.
            get { return CrossSettings.Current.GetValueOrDefault<string>(NokProfile.strIsNokFormActive, ""); }
            set { CrossSettings.Current.AddOrUpdateValue<string>(NokProfile.strIsNokFormActive, value); }
        }

        //New Patient Profile Page
        static public string NewPatient_ICPassportNumber
        {
            // The properties from here to NewPatient_Phone hold the new-patient form under
            // NewPatientProfile keys. They are separate from both the member and family values.
            get { return CrossSettings.Current.GetValueOrDefault<string>(NewPatientProfile.strNewPatient_ICPassportNumber, ""); }
            set { CrossSettings.Current.AddOrUpdateValue<string>(NewPatientProfile.strNewPatient_ICPassportNumber, value); }
        }

        static public DateTime NewPatient_DOB
        {
            // DateTime read with no default argument, as with the other date-of-birth properties.
            get { return CrossSettings.Current.GetValueOrDefault<DateTime>(NewPatientProfile.strNewPatient_DOB); }
            set { CrossSettings.Current.AddOrUpdateValue<DateTime>(NewPatientProfile.strNewPatient_DOB, value); }
        }

        static public string NewPatient_Gender
        {
            get { return CrossSettings.Current.GetValueOrDefault<string>(NewPatientProfile.strNewPatient_Gender, ""); }
            set { CrossSettings.Current.AddOrUpdateValue<string>(NewPatientProfile.strNewPatient_Gender, value); }
        }

        static public string NewPatient_Title
        {
            get { return CrossSettings.Current.GetValueOrDefault<string>(NewPatientProfile.strNewPatient_Title, ""); }
            set { CrossSettings.Current.AddOrUpdateValue<string>(NewPatientProfile.strNewPatient_Title, value); }
        }

        static public string NewPatient_Nationality
        {
            get { return CrossSettings.Current.GetValueOrDefault<string>(NewPatientProfile.strNewPatient_Nationality, ""); }
            set { CrossSettings.Current.AddOrUpdateValue<string>(NewPatientProfile.strNewPatient_Nationality, value); }
        }

        static public string NewPatient_ICName
        {
            get { return CrossSettings.Current.GetValueOrDefault<string>(NewPatientProfile.strNewPatient_ICName, ""); }
            set { CrossSettings.Current.AddOrUpdateValue<string>(NewPatientProfile.strNewPatient_ICName, value); }
        }

        static public string NewPatient_Race
        {
            get { return CrossSettings.Current.GetValueOrDefault<string>(NewPatientProfile.strNewPatient_Race, ""); }
            set { CrossSettings.Current.AddOrUpdateValue<string>(NewPatientProfile.strNewPatient_Race, value); }
        }

        static public string NewPatient_Relationship
        {
            get { return CrossSettings.Current.GetValueOrDefault<string>(NewPatientProfile.strNewPatient_Relationship, ""); }
            set { CrossSettings.Current.AddOrUpdateValue<string>(NewPatientProfile.strNewPatient_Relationship, value); }
        }

        static public string NewPatient_MaritalStatus
        {
            get { return CrossSettings.Current.GetValueOrDefault<string>(NewPatientProfile.strNewPatient_MaritalStatus, ""); }
            set { CrossSettings.Current.AddOrUpdateValue<string>(NewPatientProfile.strNewPatient_MaritalStatus, value); }
        }

        static public string NewPatient_Religion
        {
            get { return CrossSettings.Current.GetValueOrDefault<string>(NewPatientProfile.strNewPatient_Religion, ""); }
            set { CrossSettings.Current.AddOrUpdateValue<string>(NewPatientProfile.strNewPatient_Religion, value); }
        }

        static public string NewPatient_Occupation
        {
            get { return CrossSettings.Current.GetValueOrDefault<string>(NewPatientProfile.strNewPatient_Occupation, ""); }
            set { CrossSettings.Current.AddOrUpdateValue<string>(NewPatientProfile.strNewPatient_Occupation, value); }
        }

        static public string NewPatient_OccupationCompany
        {
            get { return CrossSettings.Current.GetValueOrDefault<string>(NewPatientProfile.strNewPatient_OccupationCompany, ""); }
            set { CrossSettings.Current.AddOrUpdateValue<string>(NewPatientProfile.strNewPatient_OccupationCompany, value); }
        }

        static public string NewPatient_Height
        {
            get { return CrossSettings.Current.GetValueOrDefault<string>(NewPatientProfile.strNewPatient_Height, ""); }
            set { CrossSettings.Current.AddOrUpdateValue<string>(NewPatientProfile.strNewPatient_Height, value); }
        }

        static public string NewPatient_Weight
        {
            get { return CrossSettings.Current.GetValueOrDefault<string>(NewPatientProfile.strNewPatient_Weight, ""); }
            set { CrossSettings.Current.AddOrUpdateValue<string>(NewPatientProfile.strNewPatient_Weight, value); }
        }

        static public string NewPatient_FrontIC
        {
            // The front and back IC images use separate keys, matching the pairs kept for member
            // and family.
            get { return CrossSettings.Current.GetValueOrDefault<string>(NewPatientProfile.strNewPatient_FrontIC, ""); }
            set { CrossSettings.Current.AddOrUpdateValue<string>(NewPatientProfile.strNewPatient_FrontIC, value); }
        }

        static public string NewPatient_BackIC
        {
            get { return CrossSettings.Current.GetValueOrDefault<string>(NewPatientProfile.strNewPatient_BackIC, ""); }
            set { CrossSettings.Current.AddOrUpdateValue<string>(NewPatientProfile.strNewPatient_BackIC, value); }
        }

        static public string NewPatient_Phone
        {
            get { return CrossSettings.Current.GetValueOrDefault<string>(NewPatientProfile.strNewPatient_Phone, ""); }
            set { CrossSettings.Current.AddOrUpdateValue<string>(NewPatientProfile.strNewPatient_Phone, value); }
        }

        //My Referral Page
        static public string Referral_Doctor
        {
            // The referral pair uses MyReferral keys. Doctor and specialist are stored
            // independently.
            get { return CrossSettings.Current.GetValueOrDefault<string>(MyReferral.strReferral_Doctor, ""); }
            set { CrossSettings.Current.AddOrUpdateValue<string>(MyReferral.strReferral_Doctor, value); }
        }

        static public string Referral_Specialist
        {
            get { return CrossSettings.Current.GetValueOrDefault<string>(MyReferral.strReferral_Specialist, ""); }
            set { CrossSettings.Current.AddOrUpdateValue<string>(MyReferral.strReferral_Specialist, value); }
        }

        //Doctor Profile Page
        static public string Doctor_Name
        {
            // A single doctor name under DoctorProfile keys. It is unrelated to the DoctorProfile
            // object that NewAppointment's constructor receives.
            get { return CrossSettings.Current.GetValueOrDefault<string>(DoctorProfile.strDoctor_Name, ""); }
            set { CrossSettings.Current.AddOrUpdateValue<string>(DoctorProfile.strDoctor_Name, value); }
        }

        //New Appointment Page
        static public string Appointment_ICPassportNumber
        {
            // The properties from here to Appointment_PaymentType store appointment fields under
            // Appointment keys. NewAppointment builds its request from picker selections, not from
            // these.
            get { return CrossSettings.Current.GetValueOrDefault<string>(Appointment.strAppointment_ICPassportNumber, ""); }
            set { CrossSettings.Current.AddOrUpdateValue<string>(Appointment.strAppointment_ICPassportNumber, value); }
        }

        static public string Appointment_DoctorName
        {
            get { return CrossSettings.Current.GetValueOrDefault<string>(Appointment.strAppointment_DoctorName, ""); }
            set { CrossSettings.Current.AddOrUpdateValue<string>(Appointment.strAppointment_DoctorName, value); }
        }

        static public string Appointment_Specialties
        {
            get { return CrossSettings.Current.GetValueOrDefault<string>(Appointment.strAppointment_Specialties, ""); }
            set { CrossSettings.Current.AddOrUpdateValue<string>(Appointment.strAppointment_Specialties, value); }
        }

        static public DateTime Appointment_Date
        {
            // The appointment date is stored as a DateTime; the other appointment fields here are
            // strings.
            get { return CrossSettings.Current.GetValueOrDefault<DateTime>(Appointment.strAppointment_Date); }
            set { CrossSettings.Current.AddOrUpdateValue<DateTime>(Appointment.strAppointment_Date, value); }
        }

        static public string Appointment_Session
        {
            get { return CrossSettings.Current.GetValueOrDefault<string>(Appointment.strAppointment_Session, ""); }
            set { CrossSettings.Current.AddOrUpdateValue<string>(Appointment.strAppointment_Session, value); }
        }

        static public string Appointment_PaymentType
        {
            get { return CrossSettings.Current.GetValueOrDefault<string>(Appointment.strAppointment_PaymentType, ""); }
            // Plain string. Nothing here limits it to the "Self-paying"/"Insurance" values used by
            // NewAppointment.
            set { CrossSettings.Current.AddOrUpdateValue<string>(Appointment.strAppointment_PaymentType, value); }
        }

        //Plain Text Statement Page
        static public string PatientType_Adult
        {
            // One string under the PlainTextStatement group. Nothing here ties it to any other
            // key.
            get { return CrossSettings.Current.GetValueOrDefault<string>(PlainTextStatement.strPatientType_Adult, ""); }
            set { CrossSettings.Current.AddOrUpdateValue<string>(PlainTextStatement.strPatientType_Adult, value); }
        }

        //App Start, Member and Web Links
        static public string WebAPIURL
        {
            // The properties from here to the end are app-wide values under globalComponents keys.
            // The base URL is stored as plain text and reads as "" until written.
            get { return CrossSettings.Current.GetValueOrDefault<string>(globalComponents.strWebAPIURL, ""); }
            set { CrossSettings.Current.AddOrUpdateValue<string>(globalComponents.strWebAPIURL, value); }
        }

        static public string AccessOnOff
        {
            // A string switch, not a bool. Its meaning depends on the strings callers write; ""
            // means never set.
            get { return CrossSettings.Current.GetValueOrDefault<string>(globalComponents.strAccessOnOff, ""); }
            set { CrossSettings.Current.AddOrUpdateValue<string>(globalComponents.strAccessOnOff, value); }
        }

        static public DateTime AccessTokenExpiration
        {
            // DateTime counterpart to the AccessTokenExpireDate string. The two use different keys
            // and are never kept in step here.
            get { return CrossSettings.Current.GetValueOrDefault<DateTime>(globalComponents.strAccessTokenExpiration); }
            set { CrossSettings.Current.AddOrUpdateValue<DateTime>(globalComponents.strAccessTokenExpiration, value); }
        }

        static public string MemberName
        {
            get { return CrossSettings.Current.GetValueOrDefault<string>(globalComponents.strMemberName, ""); }
            set { CrossSettings.Current.AddOrUpdateValue<string>(globalComponents.strMemberName, value); }
        }

        static public string MRNNo
        {
            // Stored under its own key, separate from the NRIC/passport values.
            get { return CrossSettings.Current.GetValueOrDefault<string>(globalComponents.strMRNNo, ""); }
            set { CrossSettings.Current.AddOrUpdateValue<string>(globalComponents.strMRNNo, value); }
        }

        static public string MemberSegment
        {
            get { return CrossSettings.Current.GetValueOrDefault<string>(globalComponents.strMemberSegment, ""); }
            set { CrossSettings.Current.AddOrUpdateValue<string>(globalComponents.strMemberSegment, value); }
        }

        static public string IntegrationID
        {
            get { return CrossSettings.Current.GetValueOrDefault<string>(globalComponents.strIntegrationID, ""); }
            set { CrossSettings.Current.AddOrUpdateValue<string>(globalComponents.strIntegrationID, value); }
        }

        static public string DontUseWebview
        {
            // A string flag like AccessOnOff; "" when unset.
            get { return CrossSettings.Current.GetValueOrDefault<string>(globalComponents.strDontUseWebview, ""); }
            set { CrossSettings.Current.AddOrUpdateValue<string>(globalComponents.strDontUseWebview, value); }
        }

        static public string EMOSURL
        {
            // Another URL held as plain text, with no format check on write.
            get { return CrossSettings.Current.GetValueOrDefault<string>(globalComponents.strEMOSURL, ""); }
            set { CrossSettings.Current.AddOrUpdateValue<string>(globalComponents.strEMOSURL, value); }
        }

        static public string MedicalReportRequest
        {
            get { return CrossSettings.Current.GetValueOrDefault<string>(globalComponents.strMedicalReportRequest, ""); }
            set { CrossSettings.Current.AddOrUpdateValue<string>(globalComponents.strMedicalReportRequest, value); }
        }

        static public string HospitalFacilitiesURL
        {
            get { return CrossSettings.Current.GetValueOrDefault<string>(globalComponents.strHospitalFacilitiesURL, ""); }
            set { CrossSettings.Current.AddOrUpdateValue<string>(globalComponents.strHospitalFacilitiesURL, value); }
        }

        static public string InvalidWebURL
        {
            get { return CrossSettings.Current.GetValueOrDefault<string>(globalComponents.strInvalidWebURL, ""); }
            set { CrossSettings.Current.AddOrUpdateValue<string>(globalComponents.strInvalidWebURL, value); }
        }

        static public string NewAnnouncementID
        {
            // Holds one ID at a time. Each write replaces the previous one.
            get { return CrossSettings.Current.GetValueOrDefault<string>(globalComponents.strNewAnnouncementID, ""); }
            set { CrossSettings.Current.AddOrUpdateValue<string>(globalComponents.strNewAnnouncementID, value); }
        }

        // PBKDF2 with a random salt, stored as "salt:hash".
        static string HashPassword(string password)
        {
            // Rfc2898DeriveBytes with a salt size of 16 makes a fresh random 16-byte salt each
            // call and runs 10000 iterations. Storing the same password twice therefore gives two
            // different strings.
            using (var pbkdf2 = new System.Security.Cryptography.Rfc2898DeriveBytes(password, 16, 10000))
            {
                // 16 salt bytes become 24 Base64 characters and the 32 derived bytes become 44, so
                // the stored value is 24 + 1 + 44 = 69 characters. Base64 never uses ':', so the
                // first ':' always separates salt from hash.
                return Convert.ToBase64String(pbkdf2.Salt) + ":" + Convert.ToBase64String(pbkdf2.GetBytes(32));
            }
        }

        //Settings keys
        public static class globalComponents
        {
            /// <summary>
            /// These strings are the stored keys themselves. Renaming a constant's value makes
            /// anything saved under the old key unreachable, even though the property name stays
            /// the same.
            /// </summary>
            public const string strEmailAddress = "globalComponents.EmailAddress";
            public const string strUsername = "globalComponents.Username";
            /// <summary>
            /// The value under this key is the "salt:hash" output of HashPassword, never the
            /// password as typed.
            /// </summary>
            public const string strPassword = "globalComponents.Password";
            public const string strAccessToken = "globalComponents.AccessToken";
            /// <summary>
            /// This key and strAccessTokenExpiration below are different strings, so the two expiry
            /// properties never overwrite each other.
            /// </summary>
            public const string strAccessTokenExpireDate = "globalComponents.AccessTokenExpireDate";
            public const string strAppLanguage = "globalComponents.AppLanguage";
            public const string strTabViewSelected = "globalComponents.TabViewSelected";
            public const string strMyFirstLaunch = "globalComponents.MyFirstLaunch";
            public const string strLoginFirstLaunch = "globalComponents.LoginFirstLaunch";
            public const string strDateWrap = "globalComponents.DateWrap";
            /// <summary>
            /// Every key carries its group name as a prefix, so the same field name used in two
            /// groups still maps to two separate stored entries.
            /// </summary>
            public const string strWebAPIURL = "globalComponents.WebAPIURL";
            public const string strAccessOnOff = "globalComponents.AccessOnOff";
            public const string strAccessTokenExpiration = "globalComponents.AccessTokenExpiration";
            public const string strMemberName = "globalComponents.MemberName";
            public const string strMRNNo = "globalComponents.MRNNo";
            public const string strMemberSegment = "globalComponents.MemberSegment";
            public const string strIntegrationID = "globalComponents.IntegrationID";
            public const string strDontUseWebview = "globalComponents.DontUseWebview";
            public const string strEMOSURL = "globalComponents.EMOSURL";
            public const string strMedicalReportRequest = "globalComponents.MedicalReportRequest";
            public const string strHospitalFacilitiesURL = "globalComponents.HospitalFacilitiesURL";
            public const string strInvalidWebURL = "globalComponents.InvalidWebURL";
            public const string strNewAnnouncementID = "globalComponents.NewAnnouncementID";
        }

        /// <summary>
        /// Keys for the member's own profile fields. Each constant must stay unique among all keys
        /// in the store.
        /// </summary>
        public static class MyProfile
        {
            public const string strMember_ICPassportNumber = "MyProfile.Member_ICPassportNumber";
            public const string strMember_DOB = "MyProfile.Member_DOB";
            public const string strMember_Gender = "MyProfile.Member_Gender";
            public const string strMember_Title = "MyProfile.Member_Title";
            public const string strMember_Nationality = "MyProfile.Member_Nationality";
            public const string strMember_ICName = "MyProfile.Member_ICName";
            public const string strMember_Race = "MyProfile.Member_Race";
            public const string strMember_MaritalStatus = "MyProfile.Member_MaritalStatus";
            public const string strMember_Religion = "MyProfile.Member_Religion";
            public const string strMember_Occupation = "MyProfile.Member_Occupation";
            public const string strMember_OccupationCompany = "MyProfile.Member_OccupationCompany";
            public const string strMember_Height = "MyProfile.Member_Height";
            public const string strMember_Weight = "MyProfile.Member_Weight";
            public const string strMember_ICFrontImage = "MyProfile.Member_ICFrontImage";
            public const string strMember_ICBackImage = "MyProfile.Member_ICBackImage";
            public const string strMember_PassportFrontImage = "MyProfile.Member_PassportFrontImage";
            public const string strMember_Phone = "MyProfile.Member_Phone";
            public const string strMember_MailingAddress = "MyProfile.Member_MailingAddress";
        }

        /// <summary>
        /// Keys for the family-member form. Member_FamilyStatus is included here, so it is stored
        /// under the FamilyProfile prefix.
        /// </summary>
        public static class FamilyProfile
        {
            public const string strParentICPassportNumber = "FamilyProfile.ParentICPassportNumber";
            public const string strFamily_ICPassportNumber = "FamilyProfile.Family_ICPassportNumber";
            public const string strFamily_DOB = "FamilyProfile.Family_DOB";
            public const string strFamily_Gender = "FamilyProfile.Family_Gender";
            public const string strFamily_Title = "FamilyProfile.Family_Title";
            public const string strFamily_Nationality = "FamilyProfile.Family_Nationality";
            public const string strFamily_ICName = "FamilyProfile.Family_ICName";
            public const string strFamily_Race = "FamilyProfile.Family_Race";
            public const string strFamily_MaritalStatus = "FamilyProfile.Family_MaritalStatus";
            public const string strFamily_Relationship = "FamilyProfile.Family_Relationship";
            public const string strFamily_Religion = "FamilyProfile.Family_Religion";
            public const string strFamily_Occupation = "FamilyProfile.Family_Occupation";
            public const string strFamily_OccupationCompany = "FamilyProfile.Family_OccupationCompany";
            public const string strFamily_ICFrontImage = "FamilyProfile.Family_ICFrontImage";
            public const string strFamily_ICBackImage = "FamilyProfile.Family_ICBackImage";
            public const string strFamily_PassportFrontImage = "FamilyProfile.Family_PassportFrontImage";
            public const string strFamily_BabyFrontIC = "FamilyProfile.Family_BabyFrontIC";
            public const string strFamily_BabyBackIC = "FamilyProfile.Family_BabyBackIC";
            public const string strFamily_Height = "FamilyProfile.Family_Height";
            public const string strFamily_Weight = "FamilyProfile.Family_Weight";
            public const string strIsFamilyFormActive = "FamilyProfile.IsFamilyFormActive";
            public const string strMember_FamilyStatus = "FamilyProfile.Member_FamilyStatus";
        }

        /// <summary>
        /// Keys for the next-of-kin form, all prefixed "NokProfile.".
        /// </summary>
        public static class NokProfile
        {
            public const string strNok_ICPassportNumber = "NokProfile.Nok_ICPassportNumber";
            public const string strNok_Nationality = "NokProfile.Nok_Nationality";
            public const string strNok_ICName = "NokProfile.Nok_ICName";
            public const string strNok_Relationship = "NokProfile.Nok_Relationship";
            public const string strNok_MemberType = "NokProfile.Nok_MemberType";
            public const string strNok_Phone = "NokProfile.Nok_Phone";
            public const string strNok_Home = "NokProfile.Nok_Home";
            public const string strNok_MailingAddress = "NokProfile.Nok_MailingAddress";
            public const string strNok_Followup = "NokProfile.Nok_Followup";
            public const string strIsNokFormActive = "NokProfile.IsNokFormActive";
        }

        /// <summary>
        /// Keys for the new-patient form, all prefixed "NewPatientProfile.".
        /// </summary>
        public static class NewPatientProfile
        {
            public const string strNewPatient_ICPassportNumber = "NewPatientProfile.NewPatient_ICPassportNumber";
            public const string strNewPatient_DOB = "NewPatientProfile.NewPatient_DOB";
            public const string strNewPatient_Gender = "NewPatientProfile.NewPatient_Gender";
            public const string strNewPatient_Title = "NewPatientProfile.NewPatient_Title";
            public const string strNewPatient_Nationality = "NewPatientProfile.NewPatient_Nationality";
            public const string strNewPatient_ICName = "NewPatientProfile.NewPatient_ICName";
            public const string strNewPatient_Race = "NewPatientProfile.NewPatient_Race";
            public const string strNewPatient_Relationship = "NewPatientProfile.NewPatient_Relationship";
            public const string strNewPatient_MaritalStatus = "NewPatientProfile.NewPatient_MaritalStatus";
            public const string strNewPatient_Religion = "NewPatientProfile.NewPatient_Religion";
            public const string strNewPatient_Occupation = "NewPatientProfile.NewPatient_Occupation";
            public const string strNewPatient_OccupationCompany = "NewPatientProfile.NewPatient_OccupationCompany";
            public const string strNewPatient_Height = "NewPatientProfile.NewPatient_Height";
            public const string strNewPatient_Weight = "NewPatientProfile.NewPatient_Weight";
            public const string strNewPatient_FrontIC = "NewPatientProfile.NewPatient_FrontIC";
            public const string strNewPatient_BackIC = "NewPatientProfile.NewPatient_BackIC";
            public const string strNewPatient_Phone = "NewPatientProfile.NewPatient_Phone";
        }

        /// <summary>
        /// Referral keys. This group has only two entries.
        /// </summary>
        public static class MyReferral
        {
            public const string strReferral_Doctor = "MyReferral.Referral_Doctor";
            public const string strReferral_Specialist = "MyReferral.Referral_Specialist";
        }

        /// <summary>
        /// The key group for the stored doctor name. This nested class is separate from the
        /// DoctorProfile type that NewAppointment takes.
        /// </summary>
        public static class DoctorProfile
        {
            public const string strDoctor_Name = "DoctorProfile.Doctor_Name";
        }

        /// <summary>
        /// Appointment keys. strAppointment_Date is read and written with the DateTime overload,
        /// and the rest as strings.
        /// </summary>
        public static class Appointment
        {
            public const string strAppointment_ICPassportNumber = "Appointment.Appointment_ICPassportNumber";
            public const string strAppointment_DoctorName = "Appointment.Appointment_DoctorName";
            public const string strAppointment_Specialties = "Appointment.Appointment_Specialties";
            public const string strAppointment_Date = "Appointment.Appointment_Date";
            public const string strAppointment_Session = "Appointment.Appointment_Session";
            public const string strAppointment_PaymentType = "Appointment.Appointment_PaymentType";
        }

        /// <summary>
        /// A single key for the plain-text statement value.
        /// </summary>
        public static class PlainTextStatement
        {
            public const string strPatientType_Adult = "PlainTextStatement.PatientType_Adult";
        }
    }
}
