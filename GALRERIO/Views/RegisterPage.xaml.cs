/*
 * Runs the sign-up form for a member segment passed in by the caller. The segment and the app
 * language decide which fields show, which labels and picker items appear, and how the mobile
 * number is built. Next checks fields one at a time in a fixed order and copies them into the
 * single MemberProfile that is also the page's binding context. The profile is then posted to one
 * of two registration services, chosen by the existing-patient answer, and the returned code
 * string either opens the verification-code page with the same profile or shows a denial alert.
 * System settings are fetched during start-up and later supply the base address for the terms
 * link.
 */
using System;
using System.Net.Http;
using Xamarin.Forms;
using Newtonsoft.Json;
using System.Collections.Generic;

using GALRERIO.BottomBorderEntryEffect;
using GALRERIO.Models;
using GALRERIO.Services;
using GALRERIO.Views;
using Xamarin.Forms.Xaml;

namespace GALRERIO.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RegisterPage : ContentPage
    {
        /// <summary>
        /// Used only once, at the end of InitFunction, to fetch the system settings.
        /// </summary>
        APIServices _apiServices = new APIServices();
        /// <summary>
        /// One instance serves the whole page: it is the binding context, NextButtonOnClickAsync
        /// fills it on every tap, and the same object is posted and handed to
        /// RegisterPageGetVerificationCode when the post succeeds.
        /// </summary>
        MemberProfile memberProfile = new MemberProfile();
        /// <summary>
        /// Starts as an empty settings object and is replaced when the fetch in InitFunction
        /// completes; the terms link reads TnCURL from whichever instance is current when it is
        /// tapped.
        /// </summary>
        AppSystemSetting _appSystemSetting = new AppSystemSetting();

        /// <summary>
        /// The segment is not kept in a field; it lives in Entry_MemberSegment.Text, and every
        /// later visibility and validation check reads it from there.
        /// </summary>
        public RegisterPage(string memberSegment)
        {
            InitializeComponent();

            BindingContext = memberProfile;

            // Must come before InitFunction, which reads Entry_MemberSegment.Text to decide which
            // fields to show.
            Entry_MemberSegment.Text = memberSegment;

            // Not awaited: everything in InitFunction before its single await runs during this
            // call, so layout and label changes are in place when the constructor returns, and
            // only the settings fetch finishes later.
            InitFunction();

			NavigationPage.SetHasBackButton(this, true);
			NavigationPage.SetBackButtonTitle(this, "");

            // Tapping the terms label calls the same handler as a click would, passing placeholder
            // sender and args because the handler ignores both.
            var tapGestureRecognizer = new TapGestureRecognizer();
            tapGestureRecognizer.Tapped += (s, e) => {
                // handle the tap
                OnClickedTermsAndConditions(new object(), new EventArgs());
            };
            Lbl_TermsAndConditions.GestureRecognizers.Add(tapGestureRecognizer);
        }

        /// <summary>
        /// Sets visibility and texts from the segment and language, then loads system settings; the
        /// settings are replaced only after the awaited call returns.
        /// </summary>
        async void InitFunction()
        {
            // The GP number entry and GP type picker are only ever made visible here, never
            // hidden, so other segments keep whatever visibility the XAML gives them.
            if (Entry_MemberSegment.Text == "GP")
            {
                Lbl_Title08.IsVisible = true;
                Entry_GPMMCNo.IsVisible = true;
                Lbl_Title09.IsVisible = true;
                Picker_GPType.IsVisible = true;
            }

            // Besides relabelling, the BI branch replaces the picker items; NextButtonOnClickAsync
            // compares against these exact strings ("Iya", "Tidak", "Paspor", "Tidak Setuju"), so
            // any change here must be mirrored there. In other languages the items come from the
            // XAML.
            if (GALRERIO.Helpers.Settings.AppLanguage == "BI")
            {
                Title = "Daftar";
                Lbl_PageTitle.Text = "Detail Saya";
                Lbl_Title01.Text = "Apakah Anda pasien kami ?";

                Lbl_Title02.Text = "Identifikasi";
                Lbl_Title03.Text = "Nomor Paspor";
                Lbl_Title04.Text = "Nomor Handphone";
                Lbl_Title04_2.Text = "Kode Negara";
                Lbl_Title04_3.Text = "Nomor Handphone";
                Lbl_Title05.Text = "Alamat Email";
                Lbl_Title06.Text = "Saya telah menyetujui dan membaca syarat dan ketentuan";
                // The segment label and entry are hidden only under BI; they stay visible
                // otherwise.
                Lbl_Title07.IsVisible = false;
                Entry_MemberSegment.IsVisible = false;

                Picker_IsExistingPatient.ItemsSource = new List<string>
                {
                    "Iya",
                    "Tidak",
                };

                Picker_IdentificationType.ItemsSource = new List<string>
                {
                    "Paspor",
                };

                Picker_ReadAgreedTnC.ItemsSource = new List<string>
                {
                    "Setuju",
                    "Tidak Setuju",
                };

                Lbl_TermsAndConditions.Text = "Syarat dan Ketentuan";
                Lbl_Title04_4.IsVisible = true;

                Btn_Next.Text = "Seterusnya";                
            }

            // IF Member Segment BP International, Int. Patient, then popup Mobile No Int.
            if (Entry_MemberSegment.Text == "BP International" || Entry_MemberSegment.Text == "Int. Patient")
            {
                // These two segments use the country-code picker and separate number entry inside
                // SL_MobileNoInt instead of the single mobile entry; the same two segment strings
                // are checked again when validating and when building MobileNo.
                Lbl_Title04.IsVisible = false;
                Entry_MobileNo.IsVisible = false;

                SL_MobileNoInt.IsVisible = true;
            }
            else
            {
                Lbl_Title04.IsVisible = true;
                Entry_MobileNo.IsVisible = true;

                SL_MobileNoInt.IsVisible = false;
            }

            // Replaces the default settings object; if this call is slow, a tap on the terms label
            // before it returns uses the earlier instance.
            _appSystemSetting = await _apiServices.GetAppSystemSetting();
        }

        /// <summary>
        /// Each check shows an alert in the current language and returns, so a tap yields at most
        /// one message. For example, with everything filled except the email, only the email alert
        /// appears and nothing is posted.
        /// </summary>
        async void NextButtonOnClickAsync(object sender, EventArgs e)
        {
            // verify all fields no leave blank
            if (Picker_IsExistingPatient.SelectedItem == null)
            {
                if (GALRERIO.Helpers.Settings.AppLanguage == "BI")
                {
                    await DisplayAlert("Pesan Eror", "Silahkan pilih 'Apakah Anda pasien kami ?'.", "OK");
                }
                else
                {
                    await DisplayAlert("Save denied", "Please select 'Are you our existing Patient ?' before you can proceed.", "OK");
                }
                return;
            }

            if (Picker_IdentificationType.SelectedItem == null)
            {
                if (GALRERIO.Helpers.Settings.AppLanguage == "BI")
                {
                    await DisplayAlert("Pesan Eror", "Silahkan pilih 'Identifikasi'.", "OK");
                }
                else
                {
                    await DisplayAlert("Save denied", "Please select 'Identification Type' before you can proceed.", "OK");
                }
                return;
            }

            if (string.IsNullOrWhiteSpace(Entry_ICPassportNumber.Text))
            {
                if (GALRERIO.Helpers.Settings.AppLanguage == "BI")
                {
                    await DisplayAlert("Pesan Eror", "Silahkan masukan 'Nomor Paspor'.", "OK");
                }
                else
                {
                    await DisplayAlert("Save denied", "Please enter 'NRIC / Passport No' before you can proceed.", "OK");
                }
                return;
            }

            // The international segments require both a selected country code and a number; other
            // segments need only Entry_MobileNo.
            if (Entry_MemberSegment.Text == "BP International" || Entry_MemberSegment.Text == "Int. Patient")
            {
                if (Picker_CountryCode.SelectedItem == null)
                {
                    if (GALRERIO.Helpers.Settings.AppLanguage == "BI")
                    {
                        await DisplayAlert("Pesan Eror", "Silahkan pilih 'Kode Negara'.", "OK");
                    }
                    else
                    {
                        await DisplayAlert("Save denied", "Please select 'Country Code' before you can proceed.", "OK");
                    }
                    return;
                }

                if (string.IsNullOrWhiteSpace(Entry_MobileNoInt.Text))
                {
                    if (GALRERIO.Helpers.Settings.AppLanguage == "BI")
                    {
                        await DisplayAlert("Pesan Eror", "Silahkan masukan 'Nomor Handphone'.", "OK");
                    }
                    else
                    {
                        await DisplayAlert("Save denied", "Please enter 'Mobile Number' before you can proceed.", "OK");
                    }
                    return;
                }
            }
            else 
            {
                if (string.IsNullOrWhiteSpace(Entry_MobileNo.Text))
                {
                    if (GALRERIO.Helpers.Settings.AppLanguage == "BI")
                    {
                        await DisplayAlert("Pesan Eror", "Silahkan masukan 'Nomor Handphone'.", "OK");
                    }
                    else
                    {
                        await DisplayAlert("Save denied", "Please enter 'Mobile Number' before you can proceed.", "OK");
                    }
                    return;
                }
            }

            if (string.IsNullOrWhiteSpace(Entry_Email.Text))
            {
                if (GALRERIO.Helpers.Settings.AppLanguage == "BI")
                {
                    await DisplayAlert("Pesan Eror", "Silahkan masukan 'Alamat Email'.", "OK");
                }
                else
                {
                    await DisplayAlert("Save denied", "Please enter 'Email' before you can proceed.", "OK");
                }
                return;
            }
            
            // A non-null selection is required here; whether it is the refusing option is checked
            // next, per language.
            if (Picker_ReadAgreedTnC.SelectedItem == null)
            {
                if (GALRERIO.Helpers.Settings.AppLanguage == "BI")
                { 
                    await DisplayAlert("Pesan Eror", "Silahkan pilih 'Saya telah menyetujui dan membaca syarat dan ketentuan'.", "OK");
                }
                else
                {
                    await DisplayAlert("Save denied", "Please select 'I have read and agreed the Terms and Conditions' before you can proceed.", "OK");
                }
                return;
            }

            // Under BI the picker texts are mapped to "Yes", "No" and "Passport", so the later
            // check for IsExistingPatient == "Yes" works in both languages. The other branch
            // copies the picker text unchanged, so there the existing-patient route is taken only
            // if the selected item's text is exactly "Yes".
            if (GALRERIO.Helpers.Settings.AppLanguage == "BI")
            {
                if (Picker_ReadAgreedTnC.SelectedItem.ToString() == "Tidak Setuju")
                {
                    await DisplayAlert("Pesan eror", "Silahkan baca dan setujui Syarat dan Ketentuan sebelum Anda dapat melanjutkan", "OK");
                    return;
                }

                if (Picker_IsExistingPatient.SelectedItem.ToString() == "Iya") 
                {   
                    memberProfile.IsExistingPatient = "Yes";
                }
                if (Picker_IsExistingPatient.SelectedItem.ToString() == "Tidak")
                {   
                    memberProfile.IsExistingPatient = "No";
                }
                if (Picker_IdentificationType.SelectedItem.ToString() == "Paspor") 
                {   
                    memberProfile.IdentificationType = "Passport";
                }
                // LockedUser is assigned only in the BI branch; the other branch leaves its
                // current value.
                memberProfile.LockedUser = "BI";
            }
            else 
            {
                if (Picker_ReadAgreedTnC.SelectedItem.ToString() == "Disagree")
                {
                    await DisplayAlert("Save denied", "Please read and agree the Terms and Conditions before you can proceed", "OK");
                    return;
                }

                memberProfile.IsExistingPatient = Picker_IsExistingPatient.SelectedItem.ToString();
                memberProfile.IdentificationType = Picker_IdentificationType.SelectedItem.ToString();
            }

            if (Entry_MemberSegment.Text == "BP International" || Entry_MemberSegment.Text == "Int. Patient")
            {
                // Country code and number are joined with no separator: selected item "X" and
                // entry "123" give "X123".
                memberProfile.MobileNo = Picker_CountryCode.SelectedItem.ToString() + Entry_MobileNoInt.Text;
            }
            else
            {
                memberProfile.MobileNo = Entry_MobileNo.Text;
            }

            memberProfile.EmailAddress = Entry_Email.Text;
            memberProfile.MemberSegment = Entry_MemberSegment.Text;

            // This check runs after the profile fields above are assigned but before the spinner
            // and post, so returning here sends nothing. Its alert text is the same in both
            // languages.
            if (Entry_MemberSegment.Text == "GP")
            {
                if (string.IsNullOrWhiteSpace(Entry_GPMMCNo.Text) || Picker_GPType.SelectedItem == null)
                {
                    await DisplayAlert("Save denied", "Please enter 'GP MMC No' and select 'GP / GP Family Member' before you can proceed", "OK");
                    return;
                }

                // For GP the number goes in Field1 and the GP type in Field2; Field3 is always
                // sent empty.
                memberProfile.Field1 = Entry_GPMMCNo.Text;
                memberProfile.Field2 = Picker_GPType.SelectedItem.ToString();
                memberProfile.Field3 = "";
            }
            else
            {
                // Non-GP segments send all three extra fields as empty strings.
                memberProfile.Field1 = "";
                memberProfile.Field2 = "";
                memberProfile.Field3 = "";
            }
            // verify all fields no leave blank

            ActIndicatorBackground.IsVisible = true;
            // The spinner and its background stay up for the whole post; each branch hides them
            // before any alert or navigation.
            ActIndicator.IsRunning = true;
            ActIndicator.IsVisible = true;

            // if patient, using IC + MobileNo Match record
            if (memberProfile.IsExistingPatient == "Yes")
            {
                // The existing-patient route matches the identity number and mobile number against
                // existing records.
                APIServicesMemberRegistration<MemberProfile> s = new APIServicesMemberRegistration<MemberProfile>();
                // The service returns a status string; only the values tested below produce any
                // reaction.
                string response = await s.PostAsync(memberProfile);

                ActIndicatorBackground.IsVisible = false;
                ActIndicator.IsRunning = false;
                ActIndicator.IsVisible = false;

                // The checks are separate ifs on distinct values, so at most one fires; any other
                // response hides the spinner and shows nothing. "1" moves on with the same profile
                // object.
                if (response == "1")
                {
                    await Navigation.PushAsync(new RegisterPageGetVerificationCode(memberProfile));
                }
                // "2": the identity number exists but the mobile number differs from the record.
                if (response == "2")
                {
                    if (GALRERIO.Helpers.Settings.AppLanguage == "BI")
                    {
                        await DisplayAlert("Pesan eror", "'Nomor Paspor' dan 'Nomor Handphone' Anda tidak sama dengan catatan kami. Silahkan hubungi kami jika Anda telah mengubah nomor handphone Anda.", "OK");
                    }
                    else
                    {
                        await DisplayAlert("Signup denied", "Your 'NRIC/Passport No' and 'Mobile Number' not match with our record. Contact us if you have changed your mobile number.", "OK");
                    }
                }
                // "-1": the identity number is not found as an existing patient.
                if (response == "-1")
                {
                    if (GALRERIO.Helpers.Settings.AppLanguage == "BI")
                    {
                        await DisplayAlert("Pesan eror", "'Nomor Paspor' yang Anda masukkan, tidak diidentifikasi sebagai pasien kami.", "OK");
                    }
                    else
                    {
                        await DisplayAlert("Signup denied", "Invalid 'NRIC / Passport No' entered, not identify as existing Patient.", "OK");
                    }
                }
                // "-2": the identity number is already activated.
                if (response == "-2")
                {
                    if (GALRERIO.Helpers.Settings.AppLanguage == "BI")
                    {
                        await DisplayAlert("Pesan eror", "'Nomor Paspor' Anda telah diaktifkan!", "OK");
                    }
                    else
                    {
                        await DisplayAlert("Signup denied", "NRIC / Passport No' you entered already activated!", "OK");
                    }
                }
                // "-3": the attempt limit stated in the message has been passed.
                if (response == "-3")
                {
                    if (GALRERIO.Helpers.Settings.AppLanguage == "BI")
                    {
                        await DisplayAlert("Pesan eror", "'Anda telah mencoba lebih dari 5 kali, permintaan ditolak!", "OK");
                    }
                    else
                    {
                        await DisplayAlert("Signup denied", "You have tried more than 5 times, request denied!", "OK");
                    }
                }
                // "Error" covers a failed save.
                if (response == "Error")
                {   
                    if (GALRERIO.Helpers.Settings.AppLanguage == "BI")
                    {
                        await DisplayAlert("Pesan Eror", "Kesalahan menyimpan catatan ... Silahkan coba lagi nanti.", "OK");
                    }
                    else
                    {
                        await DisplayAlert("Error Message", "Error while saving record... please try again later.", "OK");
                    }
                }
            }
            else
            {
                // The non-patient route uses a different service, and its codes mean different
                // things: "-1" is a mobile number already used and "-2" an identity number already
                // registered or belonging to a patient.
                APIServicesMemberRegistrationNonePatient<MemberProfile> s = new APIServicesMemberRegistrationNonePatient<MemberProfile>();
                string response = await s.PostAsync(memberProfile);

                ActIndicatorBackground.IsVisible = false;
                ActIndicator.IsRunning = false;
                ActIndicator.IsVisible = false;

                // As above, "1" pushes the verification page and unlisted responses are silently
                // ignored.
                if (response == "1")
                {
                    await Navigation.PushAsync(new RegisterPageGetVerificationCode(memberProfile));
                }
                if (response == "-1")
                {
                    if (GALRERIO.Helpers.Settings.AppLanguage == "BI")
                    {
                        await DisplayAlert("Pesan eror", "'Nomor Handphone' tidak valid, nomor handphone telah digunakan dalam catatan kami.", "OK");
                    }
                    else
                    {
                        await DisplayAlert("Signup denied", "Invalid 'Mobile Number' entered, the mobile number had been used before.", "OK");
                    }
                }
                if (response == "-2")
                {
                    if (GALRERIO.Helpers.Settings.AppLanguage == "BI")
                    {
                        await DisplayAlert("Pesan eror", "'Nomor Paspor' yang Anda masukkan sudah terdaftar atau diidentifikasi sebagai Pasien kami.", "OK");
                    }
                    else
                    {
                        await DisplayAlert("Signup denied", "'NRIC / Passport No' you entered already registered, or try select 'Are you our existing Patient' = Yes.", "OK");
                    }
                }
                // "-3" and "Error" carry the same meaning and messages as in the existing-patient
                // route.
                if (response == "-3")
                {
                    if (GALRERIO.Helpers.Settings.AppLanguage == "BI")
                    {
                        await DisplayAlert("Pesan eror", "'Anda telah mencoba lebih dari 5 kali, permintaan ditolak!", "OK");
                    }
                    else
                    {
                        await DisplayAlert("Signup denied", "You have tried more than 5 times, request denied!", "OK");
                    }
                }
                if (response == "Error")
                {
                    if (GALRERIO.Helpers.Settings.AppLanguage == "BI")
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

        /// <summary>
        /// Builds the link by appending a fixed page name to TnCURL with no separator, so TnCURL
        /// must already end where that page name belongs. It opens through Device.OpenUri and
        /// ignores sender and e.
        /// </summary>
        private async void OnClickedTermsAndConditions(object sender, EventArgs e)
        {
            Device.OpenUri(new Uri(_appSystemSetting.TnCURL + "RalsaLioTnC.aspx"));
        }
    }
}
