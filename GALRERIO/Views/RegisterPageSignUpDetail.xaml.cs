/*
 * Collects and checks a member's personal, address and employment details on a sign-up page, then
 * posts the completed profile to a registration service. The constructor keeps the profile handed
 * in from the previous step and, based on its MemberSegment, shows either pickers or free-text
 * entries for religion, race, state and country. When the confirm handler runs, it checks fields
 * one by one in a fixed order and stops at the first gap with an alert in Indonesian or English.
 * Only if every check passes does it copy the inputs into the same profile object, fill the
 * remaining fields with fixed defaults, and post it. The service's reply string decides whether to
 * open the login step or show a matching error alert.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using Newtonsoft.Json;
using GALRERIO.Helpers;
using GALRERIO.Services;
using GALRERIO.Models;

namespace GALRERIO.Views
{
    public partial class RegisterPageSignUpDetail : ContentPage
    {
        /// <summary>
        /// Profile received from the previous page. The confirm handler fills it in place, posts
        /// it, and passes the same object to RegisterPageSignUpLogin.
        /// </summary>
        private MemberProfile _memberProfile;

        /// <summary>
        /// memberProfile must already carry MemberSegment, because the constructor reads it at once
        /// to pick the input layout. It must also carry ICPassportNumber and IsExistingPatient,
        /// which the confirm handler reads later.
        /// </summary>
        public RegisterPageSignUpDetail(MemberProfile memberProfile)
        {
            InitializeComponent();

            // Stored before the visibility switch below, which reads MemberSegment from this
            // field.
            _memberProfile = memberProfile;

            // International members type religion, race, state and country; the others pick them.
            bool isInternational = _memberProfile.MemberSegment == "BP International" || _memberProfile.MemberSegment == "Int. Patient";
            // Each picker and its matching entry get opposite visibility, so only one of the pair
            // is ever shown. The validation and copy steps in ConfirmSignUpOnClickAsync use the
            // same segment test to decide which of the two to read.
            Picker_Religion.IsVisible = !isInternational;
            Entry_ReligionInt.IsVisible = isInternational;
            Picker_Race.IsVisible = !isInternational;
            Entry_RaceInt.IsVisible = isInternational;
            Picker_State.IsVisible = !isInternational;
            Entry_StateInt.IsVisible = isInternational;
            // For the other segments, country is a plain entry rather than a picker. It is copied
            // later without any emptiness check.
            Entry_Country.IsVisible = !isInternational;
            Entry_CountryInt.IsVisible = isInternational;
        }

        /// <summary>
        /// Click handler for the confirm button. Each check shows an alert and returns at the first
        /// missing field, so the user fixes one field per attempt, in the order the checks appear
        /// here. Passing the Salutation check, for example, leads straight to the Gender check.
        /// </summary>
        async void ConfirmSignUpOnClickAsync(object sender, EventArgs e)
        {
            // A null SelectedItem and an index of -1 both count as no choice. Every picker check
            // like this one guarantees that the later SelectedItem.ToString() calls cannot run on
            // null.
            if (Picker_Salutation.SelectedItem == null || Picker_Salutation.SelectedIndex == -1)
            {
                // "BI" selects the Indonesian wording. Any other AppLanguage value, including
                // null, falls through to the English message.
                if (Settings.AppLanguage == "BI")
                {
                    await DisplayAlert("Pesan Eror", "Silahkan pilih 'Judul'.", "OK");
                    return;
                }
                else
                {
                    await DisplayAlert("Save denied", "Please select 'Salutation' before you can proceed.", "OK");
                    return;
                }
            }

            // Gender follows Salutation. Its SelectedItem is later copied into
            // _memberProfile.Gender.
            if (Picker_Gender.SelectedItem == null || Picker_Gender.SelectedIndex == -1)
            {
                if (Settings.AppLanguage == "BI")
                {
                    await DisplayAlert("Pesan Eror", "Silahkan pilih 'Jenis Kelamin'.", "OK");
                    return;
                }
                else
                {
                    await DisplayAlert("Save denied", "Please select 'Gender' before you can proceed.", "OK");
                    return;
                }
            }

            // IsNullOrWhiteSpace rejects null, "" and input made only of spaces. A name of "   "
            // is therefore refused.
            if (string.IsNullOrWhiteSpace(Entry_MemberName.Text))
            {
                if (Settings.AppLanguage == "BI")
                {
                    await DisplayAlert("Pesan Eror", "Silahkan masukan 'Nama'.", "OK");
                    return;
                }
                else
                {
                    await DisplayAlert("Save denied", "Please enter your 'Name' before you can proceed.", "OK");
                    return;
                }
            }

            // Marital status is checked before the segment-dependent fields that follow.
            if (Picker_MaritalStatus.SelectedItem == null || Picker_MaritalStatus.SelectedIndex == -1)
            {
                if (Settings.AppLanguage == "BI")
                {
                    await DisplayAlert("Pesan Eror", "Silahkan pilih 'Status Pernikahan'.", "OK");
                    return;
                }
                else
                {
                    await DisplayAlert("Save denied", "Please select 'Marital Status' before you can proceed.", "OK");
                    return;
                }
            }

            // Same exact, case-sensitive segment test as in the constructor. International members
            // must type a religion, and everyone else must pick one, matching whichever control is
            // visible.
            if (_memberProfile.MemberSegment == "BP International" || _memberProfile.MemberSegment == "Int. Patient")
            {
                if (string.IsNullOrWhiteSpace(Entry_ReligionInt.Text))
                {
                    if (Settings.AppLanguage == "BI")
                    {
                        await DisplayAlert("Pesan Eror", "Silahkan masukan 'Agama'.", "OK");
                        return;
                    }
                    else
                    {
                        await DisplayAlert("Save denied", "Please enter 'Religion' before you can proceed.", "OK");
                        return;
                    }
                }
            }
            else
            {
                // Non-international path. The picker must have a selection because
                // Picker_Religion.SelectedItem is dereferenced when the profile is filled.
                if (Picker_Religion.SelectedItem == null || Picker_Religion.SelectedIndex == -1)
                {
                    if (Settings.AppLanguage == "BI")
                    {
                        await DisplayAlert("Pesan Eror", "Silahkan masukan 'Agama'.", "OK");
                        return;
                    }
                    else
                    {
                        await DisplayAlert("Save denied", "Please select 'Religion' before you can proceed.", "OK");
                        return;
                    }
                }
            }

            // Race uses the same split as religion: a text entry for the two international
            // segments and a picker otherwise.
            if (_memberProfile.MemberSegment == "BP International" || _memberProfile.MemberSegment == "Int. Patient")
            {
                if (string.IsNullOrWhiteSpace(Entry_RaceInt.Text))
                {
                    if (Settings.AppLanguage == "BI")
                    {
                        await DisplayAlert("Pesan Eror", "Silahkan masukan 'Bangsa'.", "OK");
                        return;
                    }
                    else
                    {
                        await DisplayAlert("Save denied", "Please enter 'Race' before you can proceed.", "OK");
                        return;
                    }
                }
            }
            else
            {
                if (Picker_Race.SelectedItem == null || Picker_Race.SelectedIndex == -1)
                {
                    if (Settings.AppLanguage == "BI")
                    {
                        await DisplayAlert("Pesan Eror", "Silahkan pilih 'Bangsa'.", "OK");
                        return;
                    }
                    else
                    {
                        await DisplayAlert("Save denied", "Please select 'Race' before you can proceed.", "OK");
                        return;
                    }
                }
            }

            // Nationality is a picker for every segment, with no international text alternative.
            if (Picker_Nationality.SelectedItem == null || Picker_Nationality.SelectedIndex == -1)
            {
                if (Settings.AppLanguage == "BI")
                {
                    await DisplayAlert("Pesan Eror", "Silahkan pilih 'Kebangsaan'.", "OK");
                    return;
                }
                else
                {
                    await DisplayAlert("Save denied", "Please select 'Nationality' before you can proceed.", "OK");
                    return;
                }
            }

            // Only the first address line is required. Address2 and Address3 are optional and are
            // normalised later.
            if (string.IsNullOrWhiteSpace(Entry_Address1.Text))
            {
                if (Settings.AppLanguage == "BI")
                {
                    await DisplayAlert("Pesan Eror", "Silahkan masukan 'Alamat'.", "OK");
                    return;
                }
                else
                {
                    await DisplayAlert("Save denied", "Please enter your 'Address' before you can proceed.", "OK");
                    return;
                }
            }

            // Postcode is checked only for presence, not for format or length.
            if (string.IsNullOrWhiteSpace(Entry_Postcode.Text))
            {
                if (Settings.AppLanguage == "BI")
                {
                    await DisplayAlert("Pesan Eror", "Silahkan masukan 'Kode Pos'.", "OK");
                    return;
                }
                else
                {
                    await DisplayAlert("Save denied", "Please enter your 'Postcode' before you can proceed.", "OK");
                    return;
                }
            }

            if (string.IsNullOrWhiteSpace(Entry_City.Text))
            {
                if (Settings.AppLanguage == "BI")
                {
                    await DisplayAlert("Pesan Eror", "Silahkan masukan 'Kota'.", "OK");
                    return;
                }
                else
                {
                    await DisplayAlert("Save denied", "Please enter your 'City' before you can proceed.", "OK");
                    return;
                }
            }

            // State follows the same entry-or-picker split as religion and race.
            if (_memberProfile.MemberSegment == "BP International" || _memberProfile.MemberSegment == "Int. Patient")
            {
                if (string.IsNullOrWhiteSpace(Entry_StateInt.Text))
                {
                    if (Settings.AppLanguage == "BI")
                    {
                        await DisplayAlert("Pesan Eror", "Silahkan masukan 'Negara Bagian'.", "OK");
                        return;
                    }
                    else
                    {
                        await DisplayAlert("Save denied", "Please enter 'State' before you can proceed.", "OK");
                        return;
                    }
                }
            }
            else
            {
                if (Picker_State.SelectedItem == null || Picker_State.SelectedIndex == -1)
                {
                    if (Settings.AppLanguage == "BI")
                    {
                        await DisplayAlert("Pesan Eror", "Silahkan pilih 'Negara Bagian'.", "OK");
                        return;
                    }
                    else
                    {
                        await DisplayAlert("Save denied", "Please select 'State' before you can proceed.", "OK");
                        return;
                    }
                }
            }

            // Only international members are checked here. For the other segments, Entry_Country
            // is neither validated nor required.
            if (_memberProfile.MemberSegment == "BP International" || _memberProfile.MemberSegment == "Int. Patient")
            {
                if (string.IsNullOrWhiteSpace(Entry_CountryInt.Text))
                {
                    if (Settings.AppLanguage == "BI")
                    {
                        await DisplayAlert("Pesan Eror", "Silahkan masukan 'Negara'.", "OK");
                        return;
                    }
                    else
                    {
                        await DisplayAlert("Save denied", "Please enter 'Country' before you can proceed.", "OK");
                        return;
                    }
                }
            }

            // The employment type picker is required for every segment.
            if (Picker_EmploymentOccupation.SelectedItem == null || Picker_EmploymentOccupation.SelectedIndex == -1)
            {
                if (Settings.AppLanguage == "BI")
                {
                    await DisplayAlert("Pesan Eror", "Silahkan masukan 'Jenis Pekerjaan'.", "OK");
                    return;
                }
                else
                {
                    await DisplayAlert("Save denied", "Please select 'Employment Type' before you can proceed.", "OK");
                    return;
                }
            }

            // Free-text occupation is required in addition to the employment type picker above.
            if (string.IsNullOrWhiteSpace(Entry_Occupation.Text))
            {
                if (Settings.AppLanguage == "BI")
                {
                    await DisplayAlert("Pesan Eror", "Silahkan masukan 'Pekerjaan'.", "OK");
                    return;
                }
                else
                {
                    await DisplayAlert("Save denied", "Please enter your 'Occupation' before you can save.", "OK");
                    return;
                }
            }

            // International members get "-" written into the company entry, so the emptiness check
            // below always passes for them and "-" is what gets saved.
            if (_memberProfile.MemberSegment == "BP International" || _memberProfile.MemberSegment == "Int. Patient")
            {
                Entry_OccupationCompany.Text = "-";
            }
            else
            {
                // For other segments, a picker selection fills the company entry only when the
                // user typed nothing. Typed text wins over the picker.
                if (Picker_CompanyList.SelectedItem != null && Picker_CompanyList.SelectedIndex != -1 && string.IsNullOrWhiteSpace(Entry_OccupationCompany.Text))
                {
                    Entry_OccupationCompany.Text = Picker_CompanyList.SelectedItem.ToString();
                }
            }


            // Runs after the defaulting above. A non-international member with neither a typed
            // company nor a picker selection is stopped here.
            if (string.IsNullOrWhiteSpace(Entry_OccupationCompany.Text))
            {
                if (Settings.AppLanguage == "BI")
                {
                    await DisplayAlert("Pesan Eror", "Silahkan masukan 'Nama Perusahaan'.", "OK");
                    return;
                }
                else
                {
                    await DisplayAlert("Save denied", "Please enter your 'Working Company' name before you can save.", "OK");
                    return;
                }
            }

            // Any date whose year is 1900 counts as "not chosen". 1900-06-15 is rejected, while
            // 1901-01-01 passes. Only the year string is compared.
            if (DatePicker_DOB.Date.Year.ToString() == "1900")
            {
                if (Settings.AppLanguage == "BI")
                {
                    await DisplayAlert("Pesan Eror", "Silahkan pilih 'Tanggal Lahir'.", "OK");
                    return;
                }
                else
                {
                    await DisplayAlert("Save denied", "Please select your 'Date of Birth' before you can save.", "OK");
                    return;
                }
            }

            // Saving happens only on Android and iOS. On any other RuntimePlatform the handler
            // ends here silently after validation passes.
            if (Device.RuntimePlatform == "Android" || Device.RuntimePlatform == "iOS")
            {
                // Shows the busy overlay and spinner while the network call below runs. They are
                // hidden again once PostAsync returns.
                ActIndicatorBackground.IsVisible = true;
                ActIndicator.IsRunning = true;
                ActIndicator.IsVisible = true;

                // Receives the platform name. This is the value stored in _memberProfile.IPAddress
                // further down.
                string ControlDevicePlatform = "";

                if (Device.RuntimePlatform == "Android")
                {
                    ControlDevicePlatform = "Android";
                }

                if (Device.RuntimePlatform == "iOS")
                {
                    ControlDevicePlatform = "iOS";
                }

                // Whitespace-only optional address lines are replaced with "", so the posted
                // profile carries an empty string instead of null or spaces.
                if (string.IsNullOrWhiteSpace(Entry_Address2.Text))
                {
                    Entry_Address2.Text = "";
                }

                if (string.IsNullOrWhiteSpace(Entry_Address3.Text))
                {
                    Entry_Address3.Text = "";
                }

                // Reads from the same controls the validation checked for this segment. The text
                // entries are used for international members and the picker selections otherwise.
                if (_memberProfile.MemberSegment == "BP International" || _memberProfile.MemberSegment == "Int. Patient")
                {
                    _memberProfile.Race = Entry_RaceInt.Text;
                    _memberProfile.Religion = Entry_ReligionInt.Text;
                    _memberProfile.State = Entry_StateInt.Text;
                    _memberProfile.Country = Entry_CountryInt.Text;
                }
                else
                {
                    // Safe to call ToString here because the earlier checks returned whenever any
                    // of these pickers had no selection.
                    _memberProfile.Race = Picker_Race.SelectedItem.ToString();
                    _memberProfile.Religion = Picker_Religion.SelectedItem.ToString();
                    _memberProfile.State = Picker_State.SelectedItem.ToString();
                    // For these segments, country is read from the plain entry, which may still be
                    // null or empty.
                    _memberProfile.Country = Entry_Country.Text;
                }

                // Fields common to every segment are copied from the controls validated above.
                _memberProfile.Salutation = Picker_Salutation.SelectedItem.ToString();
                _memberProfile.Gender = Picker_Gender.SelectedItem.ToString();
                _memberProfile.MemberName = Entry_MemberName.Text;
                // DOB is stored as picked. Its year is known to be other than 1900 because of the
                // earlier check.
                _memberProfile.DOB = DatePicker_DOB.Date;
                _memberProfile.Nationality = Picker_Nationality.SelectedItem.ToString();
                _memberProfile.MaritalStatus = Picker_MaritalStatus.SelectedItem.ToString();
                _memberProfile.Address1 = Entry_Address1.Text;
                _memberProfile.Address2 = Entry_Address2.Text;
                _memberProfile.Address3 = Entry_Address3.Text;
                _memberProfile.PostCode = Entry_Postcode.Text;
                _memberProfile.City = Entry_City.Text;
                _memberProfile.Occupation = Entry_Occupation.Text;
                _memberProfile.OccupationCompany = Entry_OccupationCompany.Text;
                _memberProfile.EmploymentOccupation = Picker_EmploymentOccupation.SelectedItem.ToString();
                // Fields this page does not collect are set to empty strings, zero, or the
                // 1900-01-01 date that this page also treats as "no date".
                _memberProfile.MRNNo = "";
                _memberProfile.RegisteredDate = new DateTime(1900, 1, 1);
                _memberProfile.LoginPassword = "defaultpassword";
                _memberProfile.PasswordHash = "";
                _memberProfile.PatientName = "";
                _memberProfile.Age = "";
                _memberProfile.EmploymentCompanyCode = "";
                _memberProfile.EmploymentCompanyName = "";
                _memberProfile.MonthlyIncome = "";
                _memberProfile.NoOfChildren = 0;
                _memberProfile.HowYouKnow = "";
                _memberProfile.HowYouKnowOtherEvent = "";
                _memberProfile.IsInsuranceAgent = "";
                _memberProfile.InsuranceCompanyCode = "";
                _memberProfile.InsuranceCompanyName = "";
                _memberProfile.AgencyName = "";
                _memberProfile.AgencyAddress1 = "";
                _memberProfile.AgencyAddress2 = "";
                _memberProfile.AgencyAddress3 = "";
                // Stores "Android" or "iOS". The platform check above means it is never left as ""
                // at this point.
                _memberProfile.IPAddress = ControlDevicePlatform;
                _memberProfile.ApproveRejectBy = "";
                _memberProfile.Remark = "";
                _memberProfile.ChildrenName1 = "";
                // Six child name and date slots are all cleared to "" and 1900-01-01, matching
                // NoOfChildren = 0.
                _memberProfile.ChildrenDOB1 = new DateTime(1900, 1, 1);
                _memberProfile.ChildrenName2 = "";
                _memberProfile.ChildrenDOB2 = new DateTime(1900, 1, 1);
                _memberProfile.ChildrenName3 = "";
                _memberProfile.ChildrenDOB3 = new DateTime(1900, 1, 1);
                _memberProfile.ChildrenName4 = "";
                _memberProfile.ChildrenDOB4 = new DateTime(1900, 1, 1);
                _memberProfile.ChildrenName5 = "";
                _memberProfile.ChildrenDOB5 = new DateTime(1900, 1, 1);
                _memberProfile.ChildrenName6 = "";
                _memberProfile.ChildrenDOB6 = new DateTime(1900, 1, 1);
                _memberProfile.ProfileImage = "";
                _memberProfile.RecordStatus = "";
                _memberProfile.GrantedNewRegOpnCredit = "";
                // The audit user fields take the member's ICPassportNumber, which must already be
                // set on the profile passed to the constructor.
                _memberProfile.UserUpdate = _memberProfile.ICPassportNumber;
                _memberProfile.LastUpdateDate = DateTime.Today;
                _memberProfile.CreatedDate = DateTime.Today;
                _memberProfile.CreatedUser = _memberProfile.ICPassportNumber;
                _memberProfile.LockedUser = "";

                // A new service instance is created on each click. The whole profile, including
                // the defaults above, is sent in a single post.
                APIServicesMemberRegistrationConfirmSignUp<MemberProfile> _apiServicesMemberRegistrationConfirmSignUp = new APIServicesMemberRegistrationConfirmSignUp<MemberProfile>();
                // The reply is a status string rather than an object. The if-blocks below compare
                // it against fixed codes.
                string response = await _apiServicesMemberRegistrationConfirmSignUp.PostAsync(_memberProfile);

                // The overlay is hidden before any alert or navigation, so it does not cover the
                // next page or the dialog.
                ActIndicatorBackground.IsVisible = false;
                ActIndicator.IsRunning = false;
                ActIndicator.IsVisible = false;


                // The checks below are separate ifs, not else-ifs. A reply matching none of these
                // codes ends the handler with no alert and the user stays on this page.
                if (response == "OK")
                {
                    // On success the same, now-filled profile is handed to the login step.
                    await Navigation.PushAsync(new RegisterPageSignUpLogin(_memberProfile));
                }

                // The account under this NRIC or passport number is already active. The user is
                // told to make contact if they suspect misuse.
                if (response == "RecActivated")
                {
                    if (Settings.AppLanguage == "BI")
                    {
                        await DisplayAlert("Pesan Eror", "'Nomor Paspor' sudah diaktifkan. Silahkan hubungi kami jika Anda mencurigai 'Nomor Paspor' Anda telah disalahgunakan.", "OK");
                    }
                    else
                    {
                        await DisplayAlert("Save denied", "The Member Account under the above 'NRIC No / Passport No' already activated. Please contact us if you suspect your 'NRIC No / Passport No' been misused.", "OK");
                    }
                }

                // Error 16: the server reported no invitation record. The English text points the
                // user back to amend activation code, ID and mobile number.
                if (response == "NoInviteRec")
                {
                    if (Settings.AppLanguage == "BI")
                    {
                        await DisplayAlert("Pesan Eror", "Eror 16: 'Kode Aktivasi', 'Nomor Paspor' dan 'Nomor Handphone' dimasukkan tidak valid.", "OK");
                    }
                    else
                    {
                        await DisplayAlert("Save denied", "Error 16: Invalid 'Activation Code', 'NRIC No / Passport No' and 'Mobile No' entered, click on 'Back' to amend.", "OK");
                    }
                }

                // Error 18 and Error 19 below show the same "already registered" text and differ
                // only in the code number shown.
                if (response == "IsExistPatient")
                {
                    if (Settings.AppLanguage == "BI")
                    {
                        await DisplayAlert("Pesan Eror", "Eror 18: 'Nomor Paspor' yang Anda masukkan sudah didaftar!", "OK");
                    }
                    else
                    {
                        await DisplayAlert("Save denied", "Error 18: The 'NRIC No / Passport No' you entered is already been registered, sign up process denied !", "OK");
                    }
                }

                // Error 19: same wording as Error 18, returned for the "RecExist" status.
                if (response == "RecExist")
                {
                    if (Settings.AppLanguage == "BI")
                    {
                        await DisplayAlert("Pesan Eror", "Eror 19: 'Nomor Paspor' yang Anda masukkan sudah didaftar!", "OK");
                    }
                    else
                    {
                        await DisplayAlert("Save denied", "Error 19: The 'NRIC No / Passport No' you entered is already been registered, sign up process denied !", "OK");
                    }
                }

                // Error 17: invalid activation details.
                if (response == "InvalidAVC")
                {
                    if (Settings.AppLanguage == "BI")
                    {
                        await DisplayAlert("Pesan Eror", "Eror 17: 'Kode Aktivasi', 'Nomor Paspor' dan 'Nomor Handphone' dimasukkan tidak valid.", "OK");
                    }
                    else
                    {
                        // Only the English branch varies the wording. Existing patients are told
                        // "Activation Code", everyone else "Membership Code". The Indonesian text
                        // always says activation code.
                        if (_memberProfile.IsExistingPatient == "Yes")
                        {
                            await DisplayAlert("Save denied", "Error 17: Invalid 'Activation Code', 'NRIC No / Passport No' and 'Mobile No' entered, sign up process denied !", "OK");
                        }
                        else
                        {
                            await DisplayAlert("Save denied", "Error 17: Invalid 'Membership Code', 'NRIC No / Passport No' and 'Mobile No' entered, sign up process denied !", "OK");
                        }
                    }
                }

                // A generic save failure. The user is asked to retry later and remains on this
                // page with all inputs intact.
                if (response == "Error")
                {
                    if (Settings.AppLanguage == "BI")
                    {
                        await DisplayAlert("Pesan Eror", "Kesalahan menyimpan catatan ... Silahkan coba lagi nanti.", "OK");
                    }
                    else
                    {
                        await DisplayAlert("Error Message", "Error while saving record... please try again later.", "OK");
                    }
                }
            }
        }
    }
}
