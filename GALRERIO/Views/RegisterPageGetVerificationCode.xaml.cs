/*
 * A registration step that takes the code a user received by SMS, checks it with one of two remote
 * validation services, and opens the sign-up detail page when the service answers "OK". The
 * service is chosen by whether the member profile marks an existing patient. The profile passed to
 * the constructor is kept in a field and receives the entered code. That same object is then
 * handed to the next page. Texts are Indonesian when the app language setting is "BI", otherwise
 * English, worded for either activation or membership codes.
 */
using GALRERIO.Helpers;
using GALRERIO.Models;
using GALRERIO.Services;
using System;
using Xamarin.Forms;
using GALRERIO;
using Xamarin.Forms.PlatformConfiguration;
using Plugin.Connectivity;
using ZXing.Net.Mobile.Forms;
using Xamarin.Forms.Xaml;
using ZXing;
using ZXing.Common;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Newtonsoft.Json;
using Xamarin;
using System.Net.Http;
using System.Net.Http.Headers;
using Plugin.Settings;
using Plugin.Settings.Abstractions;
using Syncfusion.SfBarcode.XForms;

namespace GALRERIO.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RegisterPageGetVerificationCode : ContentPage
    {
        /// <summary>
        /// The constructor replaces this default instance with the caller's profile, so later reads
        /// and writes act on the object the previous page supplied.
        /// </summary>
        MemberProfile _memberProfile = new MemberProfile();
        public RegisterPageGetVerificationCode(MemberProfile memberProfile)
        {
            InitializeComponent();
            _memberProfile = memberProfile;
            // Runs after InitializeComponent because it sets named XAML controls, and after the
            // field assignment because the English wording reads IsExistingPatient.
            InitFunction();
            NavigationPage.SetHasBackButton(this, true);
            NavigationPage.SetBackButtonTitle(this, "");
        }

        /// <summary>
        /// Declared async but awaits nothing, so it completes synchronously inside the constructor.
        /// Only the BI branch sets Title, and that branch uses activation-code wording for both
        /// kinds of member.
        /// </summary>
        private async void InitFunction()
        {
            if (Settings.AppLanguage == "BI")
            {
                Title = "Daftar";
                Lbl_PageTitle.Text = "Verifikasi Kode Aktivasi";
                VerificationCodeInputLayout.Hint = "Kode Aktivasi";
                VerificationCodeInputLayout.HelperText = "Masukkan 'Kode Aktivasi' Anda yang diterima dalam SMS";
                Btn_NextVerifyCode.Text = "Seterusnya";
            }
            else
            {
                // Only the exact string "Yes" counts as an existing patient; any other value,
                // including null, gets the membership-code wording.
                if (_memberProfile.IsExistingPatient == "Yes")
                {
                    Lbl_PageTitle.Text = "Activation Code Verification";
                    VerificationCodeInputLayout.Hint = "Activation Code";
                    VerificationCodeInputLayout.HelperText = "Enter your 'Activation Code' received in SMS";

                }
                else
                {
                    Lbl_PageTitle.Text = "Membership Code Verification";
                    VerificationCodeInputLayout.Hint = "Membership Code";
                    VerificationCodeInputLayout.HelperText = "Enter your 'Membership Code' received in SMS";
                }
            }
        }

        

        /// <summary>
        /// Validation runs only on Android and iOS; on other platforms a click does nothing. Empty
        /// or whitespace input shows an alert and sends no request.
        /// </summary>
        async void NextButtonVerifyCodeOnClickAsync(object sender, EventArgs e)
        {
                if (Device.RuntimePlatform == Device.Android || Device.RuntimePlatform == Device.iOS)
                {
                    if (string.IsNullOrWhiteSpace(Entry_VerificationCode.Text))
                    {
                        if (Settings.AppLanguage == "BI")
                        {
                            await DisplayAlert("Pesan eror", "Silakan masukkan 'Kode Aktivasi' Anda.", "OK");
                        }
                        else
                        {
                            if (_memberProfile.IsExistingPatient == "Yes")
                            {
                                await DisplayAlert("Save denied", "Please enter your 'Activation Code' before you can proceed.", "OK");
                            }
                            else
                            {
                                await DisplayAlert("Save denied", "Please enter your 'Membership Code' before you can proceed.", "OK");
                            }
                        }
                    }
                    else
                    {
                        // The overlay is shown before the request and hidden only after the alert
                        // is dismissed or the pushed page's navigation completes.
                        ActIndicatorBackground.IsVisible = true;
                        ActIndicator.IsRunning = true;
                        ActIndicator.IsVisible = true;

                        // Stored on the profile before posting so the service receives the code
                        // and the next page carries it.
                        _memberProfile.ActivateCode = Entry_VerificationCode.Text;

                        if (_memberProfile.IsExistingPatient == "Yes")
                        {
                            APIServicesCheckIsValidActivationCode<MemberProfile> aPIServicesCheckIsValidActivationCode = new APIServicesCheckIsValidActivationCode<MemberProfile>();
                            var isValidMemberCode = await aPIServicesCheckIsValidActivationCode.PostAsync(_memberProfile);
                            // Any reply other than the exact string "OK" is treated as an invalid
                            // code.
                            if (isValidMemberCode == "OK")
                            {
                                await Navigation.PushAsync(new RegisterPageSignUpDetail(_memberProfile));
                            }
                            else
                            {
                                if (Settings.AppLanguage == "BI")
                                {
                                    await DisplayAlert("Kode Aktivasi tidak valid", "Masukkan 'Kode Aktivasi' yang benar yang Anda terima dalam SMS.", "OK");
                                }
                                else
                                {
                                    // The English failure alert is raised through the
                                    // application's main page rather than this page.
                                    await Application.Current.MainPage.DisplayAlert("Invalid Activation Code", "Please enter the correct 'Activation Code' you received in SMS", "OK");
                                }
                            }
                        }
                        else
                        {
                            // Members who are not existing patients are checked by the
                            // membership-code service with the same profile.
                            APIServicesCheckIsValidMemberCode<MemberProfile> aPIServicesCheckIsValidMemberCode = new APIServicesCheckIsValidMemberCode<MemberProfile>();
                            var isValidMemberCode = await aPIServicesCheckIsValidMemberCode.PostAsync(_memberProfile);
                            if (isValidMemberCode == "OK")
                            {
                                await Navigation.PushAsync(new RegisterPageSignUpDetail(_memberProfile));
                            }
                            else
                            {
                                if (Settings.AppLanguage == "BI")
                                {
                                    // The Indonesian message refers to the activation code even on
                                    // this membership-code path.
                                    await DisplayAlert("Kode Aktivasi tidak valid", "Masukkan 'Kode Aktivasi' yang benar yang Anda terima dalam SMS.", "OK");
                                }
                                else
                                {
                                    await Application.Current.MainPage.DisplayAlert("Invalid Membership Code", "Please enter the correct 'Membership Code' you received in SMS", "OK");
                                }
                            }
                        }

                        // Reached after both success and failure, so returning to this page from
                        // the detail page finds the overlay already hidden.
                        ActIndicatorBackground.IsVisible = false;
                        ActIndicator.IsRunning = false;
                        ActIndicator.IsVisible = false;
                    }
                }
        }
    }
}
