/*
 * Drives the second step of a forgotten-password reset: the constructor receives the member
 * profile, prefills its NRIC/passport number, and the submit handler checks that all four entries
 * are filled before posting the profile with the typed reset code. Only an "OK" status starts
 * LoginAfterResetPassword, which registers the login account with the new password, updates the
 * member web password, requests a bearer token and, on success, stores the credentials and profile
 * values in Settings before replacing the main page. Both steps share the page's entries, the
 * _memberProfile and userAccount fields, and one activity overlay that each step shows and hides.
 */
using GALRERIO.Models;
using GALRERIO.Services;
using System;
using System.Net.Http;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using GALRERIO.Helpers;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GALRERIO.Views
{
    public partial class UserForgotPasswordReset : ContentPage
    {
        /// <summary>
        /// Replaced in the constructor by the caller's profile, which is later posted with the
        /// reset code filled in.
        /// </summary>
        MemberProfile _memberProfile = new MemberProfile();
        UserAccount userAccount = new UserAccount();
        readonly APIServices _apiServices = new APIServices();

        public UserForgotPasswordReset(MemberProfile memberProfile)
        {
            InitializeComponent();
            _memberProfile = memberProfile;
            // Prefills the username entry with the profile's NRIC/passport number, so the login
            // steps use whatever the user leaves in this field.
            Entry_Username.Text = _memberProfile.ICPassportNumber;
            InitFunction();
        }

        void InitFunction()
        {
            // Only the "BI" language setting changes the button caption; any other value keeps the
            // caption from the XAML.
            if(Settings.AppLanguage == "BI")
            {
                Btn_Submit.Text = "Menyerah";
            }
           
        }
        async void SubmitOnClickAsync(object sender, System.EventArgs e)
        {
            // IsNullOrWhiteSpace already rejects null, empty and blank input, so each check stops
            // at the first missing field with its own alert.
            if(string.IsNullOrWhiteSpace(Entry_Username.Text) || Entry_Username.Text == "" || Entry_Username.Text == null)
            {
                await Application.Current.MainPage.DisplayAlert("Submit denied", "Please enter your 'NRIC / Passport No' before you can Submit.", "OK");
                return;
            }
            if (string.IsNullOrWhiteSpace(Entry_PasswordResetCode.Text) || Entry_PasswordResetCode.Text == "" || Entry_PasswordResetCode.Text == null)
            {
                await Application.Current.MainPage.DisplayAlert("Submit denied", "Please enter your 'Password Reset Code' before you can Submit.", "OK");
                return;
            }

            if (string.IsNullOrWhiteSpace(Entry_Password.Text) || Entry_Password.Text == "" || Entry_Password.Text == null)
            {
                await Application.Current.MainPage.DisplayAlert("Submit denied", "Please enter your 'New Password' before you can Submit.", "OK");
                return;
            }
            if (string.IsNullOrWhiteSpace(Entry_ConfirmPassword.Text) || Entry_ConfirmPassword.Text == "" || Entry_ConfirmPassword.Text == null)
            {
                await Application.Current.MainPage.DisplayAlert("Submit denied", "Please enter your 'Confirm New Password' before you can Submit.", "OK");
                return;
            }

            ActIndicatorBackground.IsVisible = true;
            ActIndicator.IsRunning = true;
            ActIndicator.IsVisible = true;
            // The reset code travels on the shared profile object, so a later submit overwrites
            // the code sent before.
            _memberProfile.ActivateCode = Entry_PasswordResetCode.Text;

            APIServicesForgotPasswordReset<MemberProfile> s = new APIServicesForgotPasswordReset<MemberProfile>();
            var checkStatus = await s.PostAsync(_memberProfile);
            // Any status other than "InvalidCode" or "OK" only hides the overlay, with no message.
            if (checkStatus == "InvalidCode")
            {
                await Application.Current.MainPage.DisplayAlert("Invalid Password Reset Code", "Please enter the correct 'Password Reset Code' you received in SMS", "OK");
            }
            

            ActIndicatorBackground.IsVisible = false;
            ActIndicator.IsRunning = false;
            ActIndicator.IsVisible = false;

            if (checkStatus == "OK")
            {
                // Not awaited, so this handler returns while the login step keeps running and
                // manages the overlay itself.
                LoginAfterResetPassword();
            }
        }

        async void LoginAfterResetPassword()
        {
            ActIndicatorBackground.IsVisible = true;
            ActIndicator.IsRunning = true;
            ActIndicator.IsVisible = true;
            userAccount.email = Entry_Username.Text;
            userAccount.password = Entry_Password.Text;
            userAccount.confirmPassword = Entry_ConfirmPassword.Text;


            APIServicesRegisterNewLoginAccount<UserAccount> s = new APIServicesRegisterNewLoginAccount<UserAccount>();
            var checkStatus = await s.PostAsync(userAccount);
            // An empty status from the registration call counts as success; any other text is
            // treated as an error body and parsed below.
            if (checkStatus == "")
            {
                //update member web password

                GALRERIO.Models.MemberProfile m = new GALRERIO.Models.MemberProfile();
                m.ICPassportNumber = Entry_Username.Text;
                m.LoginPassword = Entry_Password.Text;
                APIServicesEditMemberWebPassword<MemberProfile> ss = new APIServicesEditMemberWebPassword<MemberProfile>();
                // The result of the web-password update is not checked, so the token request runs
                // either way.
                await ss.PostAsync(m);

                // Form fields for an OAuth-style password grant, posted to the "Token" path under
                // the configured API base address.
                var pairs = new List<KeyValuePair<string, string>>
                    {
                        new KeyValuePair<string, string>( "username", Entry_Username.Text ),
                        new KeyValuePair<string, string>( "password", Entry_Password.Text ),
                        new KeyValuePair<string, string>( "grant_type", "password" )
                    };

                var url = Settings.WebAPIURL + "Token";

                using var request = new HttpRequestMessage(HttpMethod.Post, url);
                request.Content = new FormUrlEncodedContent(pairs);
                using HttpClient httpClient = new HttpClient();
                string content;
                try
                {
                    // Only sending and reading are guarded; a failure hides the overlay, shows the
                    // exception message and leaves the method.
                    using var response = await httpClient.SendAsync(request);
                    content = await response.Content.ReadAsStringAsync();
                }
                catch (Exception ex)
                {
                    ActIndicatorBackground.IsVisible = false;
                    ActIndicator.IsRunning = false;
                    ActIndicator.IsVisible = false;
                    await DisplayAlert("Login denied", ex.Message, "OK");
                    return;
                }
                

                // The body is parsed as a JSON object; "access_token" and ".expires" are read from
                // it.
                JObject dynObj = JsonConvert.DeserializeObject<dynamic>(content);
                string accessToken = dynObj.Value<string>("access_token");
                DateTime expiredToken = dynObj.Value<DateTime>(".expires");

                ActIndicatorBackground.IsVisible = false;
                ActIndicator.IsRunning = false;
                ActIndicator.IsVisible = false;

                // A missing or empty token means the login failed, and the raw response body is
                // shown instead.
                if (!string.IsNullOrEmpty(accessToken))
                {
                    Settings.AccessToken = accessToken;
                    Settings.Username = Entry_Username.Text;
                    Settings.Password = Entry_Password.Text;
                    Settings.AccessTokenExpiration = expiredToken;
                    var memberprofile = new MemberProfile();
                    memberprofile = await _apiServices.GetMyProfileAsync(accessToken);
                    Settings.MemberName = memberprofile.MemberName;
                    Settings.MRNNo = memberprofile.MRNNo;
                    Settings.MemberSegment = memberprofile.MemberSegment;

                    // For the "GP" segment the stored MRN number is replaced: by Field3 when
                    // LockedUser is non-empty, otherwise by an empty string.
                    if (Settings.MemberSegment == "GP")
                    {
                        if (memberprofile.LockedUser != "")
                        {
                            Settings.MRNNo = memberprofile.Field3;
                        }
                        else
                        {
                            Settings.MRNNo = "";
                        }
                    }

                    // Replacing the main page discards this page and its navigation stack.
                    Application.Current.MainPage = new Menu.MasterDetail();
                   
                }
                else
                {
                    await DisplayAlert("Login denied", content, "OK");
                }
            }
            else
            {
                string sentence = "";
                sentence = getSentenceBetween(checkStatus, ":[", "]}}");
                await DisplayAlert("Login denied", sentence, "OK");
            }
            ActIndicatorBackground.IsVisible = false;
            ActIndicator.IsRunning = false;
            ActIndicator.IsVisible = false;
        }

        /// <summary>
        /// Returns the text between the two markers, dropping one extra character after the start
        /// marker and one before the end marker, or "" when either marker is absent. Example: for
        /// {"x":{"y":["Bad"]}} with ":[" and "]}}", ":[" sits at 9, so Start = 9 + 2 + 1 = 12, End
        /// = 16, and the length is 16 - 12 - 1 = 3, which gives "Bad".
        /// </summary>
        public static string getSentenceBetween(string strSource, string strStart, string strEnd)
        {
            if (strSource.Contains(strStart) && strSource.Contains(strEnd))
            {
                int Start, End;
                Start = strSource.IndexOf(strStart, 0) + strStart.Length + 1;
                End = strSource.IndexOf(strEnd, Start);
                return strSource.Substring(Start, End - Start - 1);
            }
            else
            {
                return "";
            }
        }

        async void CancelOnClickAsync(object sender, System.EventArgs e)
        {
            // Returns to the root page of the navigation stack without awaiting the pop.
            Navigation.PopToRootAsync();
        }
    }
}
