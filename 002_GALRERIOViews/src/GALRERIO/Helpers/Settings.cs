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
    public static class Settings
    {
        //Global Variables/Constants
        static public string EmailAddress
        {
            get { return CrossSettings.Current.GetValueOrDefault<string>(globalComponents.strEmailAddress, ""); }
            set { CrossSettings.Current.AddOrUpdateValue<string>(globalComponents.strEmailAddress, value); }
        }

        static public string Username
        {
            get { return CrossSettings.Current.GetValueOrDefault<string>(globalComponents.strUsername, ""); }
            set { CrossSettings.Current.AddOrUpdateValue<string>(globalComponents.strUsername, value); }
        }

        static public string Password
        {
            get { return CrossSettings.Current.GetValueOrDefault<string>(globalComponents.strPassword, ""); }
            set { CrossSettings.Current.AddOrUpdateValue<string>(globalComponents.strPassword, value); }
        }

        static public string AccessToken
        {
            get { return CrossSettings.Current.GetValueOrDefault<string>(globalComponents.strAccessToken, ""); }
            set { CrossSettings.Current.AddOrUpdateValue<string>(globalComponents.strAccessToken, value); }
        }

        static public string AccessTokenExpireDate
        {
            get { return CrossSettings.Current.GetValueOrDefault<string>(globalComponents.strAccessTokenExpireDate, ""); }
            set { CrossSettings.Current.AddOrUpdateValue<string>(globalComponents.strAccessTokenExpireDate, value); }
        }

        static public string AppLanguage
        {
            get { return CrossSettings.Current.GetValueOrDefault<string>(globalComponents.strAppLanguage, ""); }
            set { CrossSettings.Current.AddOrUpdateValue<string>(globalComponents.strAppLanguage, value); }
        }

        static public string TabViewSelected
        {
            get { return CrossSettings.Current.GetValueOrDefault<string>(globalComponents.strTabViewSelected, ""); }
            set { CrossSettings.Current.AddOrUpdateValue<string>(globalComponents.strTabViewSelected, value); }
        }

        static public string MyFirstLaunch
        {
            get { return CrossSettings.Current.GetValueOrDefault<string>(globalComponents.strMyFirstLaunch, ""); }
            set { CrossSettings.Current.AddOrUpdateValue<string>(globalComponents.strMyFirstLaunch, value); }
        }

        static public string LoginFirstLaunch
        {
            get { return CrossSettings.Current.GetValueOrDefault<string>(globalComponents.strLoginFirstLaunch, ""); }
            set { CrossSettings.Current.AddOrUpdateValue<string>(globalComponents.strLoginFirstLaunch, value); }
        }

        static public string DateWrap
        {
            get { return CrossSettings.Current.GetValueOrDefault<string>(globalComponents.strDateWrap, ""); }
            set { CrossSettings.Current.AddOrUpdateValue<string>(globalComponents.strDateWrap, value); }
        }

        //My Profile Page
        static public string Member_ICPassportNumber
        {
            get { return CrossSettings.Current.GetValueOrDefault<string>(MyProfile.strMember_ICPassportNumber, ""); }
            set { CrossSettings.Current.AddOrUpdateValue<string>(MyProfile.strMember_ICPassportNumber, value); }
        }

        static public DateTime Member_DOB
        {
            get { return CrossSettings.Current.GetValueOrDefault<DateTime>(MyProfile.strMember_DOB); }
            set { CrossSettings.Current.AddOrUpdateValue<DateTime>(MyProfile.strMember_DOB, value); }
        }

        static public string Member_Gender
        {
            get { return CrossSettings.Current.GetValueOrDefault<string>(MyProfile.strMember_Gender, ""); }
            set { CrossSettings.Current.AddOrUpdateValue<string>(MyProfile.strMember_Gender, value); }
        }

        static public string Member_Title
        {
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
            get { return CrossSettings.Current.GetValueOrDefault<string>(MyProfile.strMember_OccupationCompany, ""); }
            set { CrossSettings.Current.AddOrUpdateValue<string>(MyProfile.strMember_OccupationCompany, value); }
        }

        static public string Member_Height
        {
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
            get { return CrossSettings.Current.GetValueOrDefault<string>(MyProfile.strMember_Phone, ""); }
            set { CrossSettings.Current.AddOrUpdateValue<string>(MyProfile.strMember_Phone, value); }
        }

        static public string Member_MailingAddress
        {
            get { return CrossSettings.Current.GetValueOrDefault<string>(MyProfile.strMember_MailingAddress, ""); }
            set { CrossSettings.Current.AddOrUpdateValue<string>(MyProfile.strMember_MailingAddress, value); }
        }

        //My Family Members Page
        static public string ParentICPassportNumber
        {
            get { return CrossSettings.Current.GetValueOrDefault<string>(FamilyProfile.strParentICPassportNumber, ""); }
            set { CrossSettings.Current.AddOrUpdateValue<string>(FamilyProfile.strParentICPassportNumber, value); }
        }

        static public string Family_ICPassportNumber
        {
            get { return CrossSettings.Current.GetValueOrDefault<string>(FamilyProfile.strFamily_ICPassportNumber, ""); }
            set { CrossSettings.Current.AddOrUpdateValue<string>(FamilyProfile.strFamily_ICPassportNumber, value); }
        }

        static public DateTime Family_DOB
        {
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
            get { return CrossSettings.Current.GetValueOrDefault<string>(FamilyProfile.strFamily_Gender, ""); }
            set { CrossSettings.Current.AddOrUpdateValue<string>(FamilyProfile.strFamily_Gender, value); }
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
            get { return CrossSettings.Current.GetValueOrDefault<string>(FamilyProfile.strIsFamilyFormActive, ""); }
            set { CrossSettings.Current.AddOrUpdateValue<string>(FamilyProfile.strIsFamilyFormActive, value); }
        }

        static public string Member_FamilyStatus
        {
            get { return CrossSettings.Current.GetValueOrDefault<string>(FamilyProfile.strMember_FamilyStatus, ""); }
            set { CrossSettings.Current.AddOrUpdateValue<string>(FamilyProfile.strMember_FamilyStatus, value); }
        }

        //My Next Of Kin Profile Page
        static public string Nok_ICPassportNumber
        {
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
            get { return CrossSettings.Current.GetValueOrDefault<string>(NokProfile.strIsNokFormActive, ""); }
            set { CrossSettings.Current.AddOrUpdateValue<string>(NokProfile.strIsNokFormActive, value); }
        }

        //New Patient Profile Page
        static public string NewPatient_ICPassportNumber
        {
            get { return CrossSettings.Current.GetValueOrDefault<string>(NewPatientProfile.strNewPatient_ICPassportNumber, ""); }
            set { CrossSettings.Current.AddOrUpdateValue<string>(NewPatientProfile.strNewPatient_ICPassportNumber, value); }
        }

        static public DateTime NewPatient_DOB
        {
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
            get { return CrossSettings.Current.GetValueOrDefault<string>(DoctorProfile.strDoctor_Name, ""); }
            set { CrossSettings.Current.AddOrUpdateValue<string>(DoctorProfile.strDoctor_Name, value); }
        }

        //New Appointment Page
        static public string Appointment_ICPassportNumber
        {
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
            set { CrossSettings.Current.AddOrUpdateValue<string>(Appointment.strAppointment_PaymentType, value); }
        }

        //Plain Text Statement Page
        static public string PatientType_Adult
        {
            get { return CrossSettings.Current.GetValueOrDefault<string>(PlainTextStatement.strPatientType_Adult, ""); }
            set { CrossSettings.Current.AddOrUpdateValue<string>(PlainTextStatement.strPatientType_Adult, value); }
        }
    }
}
