/*
 * Lets a user start a password reset by entering an IC/passport number. The constructor loads the
 * XAML, then swaps the labels to alternate text when the app language setting is "BI". On submit,
 * the handler rejects blank input, shows a busy overlay, posts a member profile to the
 * forgot-password service and branches on the returned status string. "OK" moves on to the reset
 * page with that same profile, while "Inactive" and "NotFound" show an alert in the current
 * language.
 */
using System;
using GALRERIO.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GALRERIO.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UserForgotPassword : ContentPage
    {
        /// <summary>
        /// One instance lives as long as the page, so every submit refills and reposts this same
        /// object, and it is the object handed to the reset page.
        /// </summary>
        MemberProfile _memberProfile = new MemberProfile();
        public UserForgotPassword()
        {
            InitializeComponent();
            // Must run after InitializeComponent, because it writes to the named XAML labels and
            // button, which only exist once the XAML has loaded.
            InitFunction();
        }

        private void InitFunction()
        {
            NavigationPage.SetHasBackButton(this, true);
            NavigationPage.SetBackButtonTitle(this, "");
            // Only "BI" changes the text; any other language value keeps the text defined in the
            // XAML.
            if (Helpers.Settings.AppLanguage == "BI")
            {
                Lbl_PageTitle.Text = "Ubah kata sandi saya";
                Lbl_PageDesc.Text = "Silakan masukkan Nomor Paspor Anda, kemudian tekan Menyerah. 'Kode Merubah Kata Sandi' akan SMS ke handphone Anda";
                Lbl_Title01.Text = "Nomor paspor";
                Btn_Submit.Text = "Menyerah";
            }
        }

        async void SubmitOnClickAsync(object sender, EventArgs e)
        {
            // Whitespace-only input counts as empty, so "   " is rejected before any service call.
            if (string.IsNullOrWhiteSpace(Entry_Username.Text) || Entry_Username.Text == "" || Entry_Username.Text == null)
            {
                if(Helpers.Settings.AppLanguage == "BI")
                {
                    await Application.Current.MainPage.DisplayAlert("Pesan eror", "Silahkan masuk Nomor Paspor Anda.", "OK");
                }
                else
                {
                    await Application.Current.MainPage.DisplayAlert("Submit denied", "Please enter your 'NRIC / Passport No' before you can Submit.", "OK");
                }
            }
            else
            {
                ActIndicatorBackground.IsVisible = true;
                ActIndicator.IsRunning = true;
                ActIndicator.IsVisible = true;

                _memberProfile.ICPassportNumber = Entry_Username.Text;
                if (Helpers.Settings.AppLanguage == "BI")
                {
                    // This is set only for "BI" and never cleared, so once set it is still sent on
                    // later submits from this page.
                    _memberProfile.LockedUser = "BI";
                }

                var s = new Services.APIServicesForgotPassword<MemberProfile>();
                var checkStatus = await s.PostAsync(_memberProfile);
                // The status checks are independent ifs; a string other than the three handled
                // ones shows no message and just hides the overlay.
                if (checkStatus == "OK")
                {
                    await Navigation.PushAsync(new UserForgotPasswordReset(_memberProfile));
                }
                if (checkStatus == "Inactive")
                {
                    if (Helpers.Settings.AppLanguage == "BI")
                    {
                        await Application.Current.MainPage.DisplayAlert("Pesan eror", "Akun status Anda tidak aktif, ubah kata sandi gagal.", "OK");
                    }
                    else
                    {
                        await Application.Current.MainPage.DisplayAlert("Account Inactive", "Your account are in Inactive status, reset password denied.", "OK");
                    }
                }
                if (checkStatus == "NotFound")
                {
                    if (Helpers.Settings.AppLanguage == "BI")
                    {
                        await Application.Current.MainPage.DisplayAlert("Pesan eror", "Silahkan masuk nomor paspor Anda yang valid.", "OK");
                    }
                    else
                    {
                        await Application.Current.MainPage.DisplayAlert("Submit denied", "Please enter your valid NRIC / Passport No then try again.", "OK");
                    }
                }

                // This also runs after a successful push, so the overlay is cleared if the user
                // navigates back to this page.
                ActIndicatorBackground.IsVisible = false;
                ActIndicator.IsRunning = false;
                ActIndicator.IsVisible = false;
            }
        }
    }
}
