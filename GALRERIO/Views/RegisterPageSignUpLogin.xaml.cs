/*
 * Runs a sign-up screen that creates a login account for a member whose IC/passport number is
 * filled in already. The sequence is: register the account, copy the password onto the member
 * profile, request a bearer token with the same credentials, store the token and profile details
 * in Settings, then swap the app's main page. A busy overlay stays up throughout and is hidden on
 * every path that leaves the flow. Registration errors are shown from text pulled out of the
 * response body by getSentenceBetween.
 */
using GALRERIO.Helpers;
using GALRERIO.Models;
using GALRERIO.Services;
using System;
using System.Collections.Generic;
using System.Net.Http;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Runtime.CompilerServices;
using Microsoft.CSharp.RuntimeBinder;
using System.Linq;
using System.Runtime.Serialization.Json;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xamarin.Forms.StyleSheets;
using static System.Net.WebRequestMethods;
using GALRERIO.Views.Menu;

using Xamarin.Essentials;

namespace GALRERIO.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RegisterPageSignUpLogin : ContentPage
    {
        /// <summary>
        /// Reused across button presses; its email, password and confirmPassword are overwritten on
        /// each attempt before posting.
        /// </summary>
        UserAccount userAccount = new UserAccount();

        private readonly APIServices _apiServices = new APIServices();
        /// <summary>
        /// The username entry starts with the member's ICPassportNumber, which is later sent as
        /// both the account email and the token username.
        /// </summary>
        public RegisterPageSignUpLogin(MemberProfile _memberProfile)
        {
            InitializeComponent();
            Entry_Username.Text = _memberProfile.ICPassportNumber;
            InitFunction();
        }

        /// <summary>
        /// Relabels the page only when AppLanguage is "BI"; for any other value the texts defined
        /// in XAML stay as they are.
        /// </summary>
        private async void InitFunction()
        {
            if (Helpers.Settings.AppLanguage == "BI")
            {
                Title = "Daftar";
                Lbl_PageTitle.Text = "Buat Kata Sandi Aplikasi";
                Lbl_PageDesc.Text = "";
                TL_UserName.Hint = "Nomor Paspor";
                TL_Password.Hint = "Kata Sandi Masuk";
                TL_ConfirmPassword.Hint = "Konfirmasi Kata Sandi Masuk";
                Lbl_Remark.Text = "(Minimum 6 karakter, dengan satu huruf besar, satu digit (0-9), satu karakter bukan huruf atau digit)";
                Btn_Signin.Text = "Masuk Sekarang";
            }
        }

        /// <summary>
        /// Nothing goes to the server until all three entries hold non-whitespace text.
        /// </summary>
        private async void LoginOnClick(object sender, EventArgs e)
        {
            if (string.IsNullOrWhiteSpace(Entry_Username.Text) || string.IsNullOrWhiteSpace(Entry_Password.Text) || string.IsNullOrWhiteSpace(Entry_ConfirmPassword.Text))
            {
                if (Helpers.Settings.AppLanguage == "BI")
                {
                    await DisplayAlert("Pesan Eror", "Silahkan masuk 'Nomor Paspor', 'Kata Sandi Masuk' dan 'Konfirmasi Kata Sandi Masuk'.", "OK");
                }
                else
                {
                    await Application.Current.MainPage.DisplayAlert("Login denied", "Please enter your 'NRIC / Passport No', 'Login Password' and 'Confirm Login Password' before you can Login.", "OK");
                }
            }
            else
            {
                // Shows the busy overlay. The catch below, the line after token parsing, and the
                // end of this branch each hide it again.
                ActIndicatorBackground.IsVisible = ActIndicator.IsRunning = ActIndicator.IsVisible = true;

                userAccount.email = Entry_Username.Text;
                userAccount.password = Entry_Password.Text;
                userAccount.confirmPassword = Entry_ConfirmPassword.Text;

                APIServicesRegisterNewLoginAccount<UserAccount> _APIServicesUserAccount = new APIServicesRegisterNewLoginAccount<UserAccount>();
                string response = await _APIServicesUserAccount.PostAsync(userAccount);

                // An empty registration response is the success path. Any other text is treated as
                // an error body and parsed for a message.
                if (response == "")
                {
                    MemberProfile memberProfile = new MemberProfile();
                    memberProfile.ICPassportNumber = Entry_Username.Text;
                    memberProfile.LoginPassword = Entry_Password.Text;


                    APIServicesEditMemberWebPassword<MemberProfile> _APIServicesEditMemberWebPassword = new APIServicesEditMemberWebPassword<MemberProfile>();
                    // Awaited so the profile password is posted before the token request starts;
                    // its return value is not inspected.
                    await _APIServicesEditMemberWebPassword.PostAsync(memberProfile);


                    #region Get Token Login

                    // Form fields for an OAuth-style password grant, sent as
                    // application/x-www-form-urlencoded to WebAPIURL + "Token".
                    var postData = new List<KeyValuePair<string, string>>();
                    postData.Add(new KeyValuePair<string, string>("username", Entry_Username.Text));
                    postData.Add(new KeyValuePair<string, string>("password", Entry_Password.Text));
                    postData.Add(new KeyValuePair<string, string>("grant_type", "password"));

                    var url = Helpers.Settings.WebAPIURL + "Token";

                    using var request = new HttpRequestMessage(HttpMethod.Post, url);
                    request.Content = new FormUrlEncodedContent(postData);

                    using var httpClient = new HttpClient();
                    string jsonResult;
                    try
                    {
                        using var response_ = await httpClient.SendAsync(request);

                        jsonResult = await response_.Content.ReadAsStringAsync();
                    }
                    catch (Exception ex)
                    {
                        ActIndicatorBackground.IsVisible = ActIndicator.IsRunning = ActIndicator.IsVisible = false;
                        // Network or send failures end the handler here with the exception
                        // message, so nothing is stored in Settings.
                        await DisplayAlert("Login denied", ex.Message, "OK");
                        return;
                    }

                    // With Newtonsoft, a JSON object body deserialized as dynamic is a JObject, so
                    // the Value<T> lookups below can read its fields by name.
                    JObject jsonResponse = JsonConvert.DeserializeObject<dynamic>(jsonResult);

                    // Retrieve access token
                    var accessToken = jsonResponse.Value<string>("access_token");
                    var expires = jsonResponse.Value<DateTime>(".expires");

                    // The overlay is hidden before the profile fetch, so that fetch runs with no
                    // busy indicator.
                    ActIndicatorBackground.IsVisible = ActIndicator.IsRunning = ActIndicator.IsVisible = false;

                    #endregion

                    // A body without access_token, such as an error reply, is shown raw in the
                    // alert instead.
                    if (!string.IsNullOrEmpty(accessToken))
                    {
                        Helpers.Settings.AccessToken = accessToken;
                        Helpers.Settings.Username = Entry_Username.Text;
                        Helpers.Settings.Password = Entry_Password.Text;
                        Helpers.Settings.AccessTokenExpiration = expires;

                        #region Get Member Info
                        var memberProfile_ = new MemberProfile(); //Declare empty variable referring to GALRERIO.Models Reference
                        memberProfile_ = await _apiServices.GetMyProfileAsync(accessToken);
                        Helpers.Settings.MemberName = memberProfile_.MemberName;
                        Helpers.Settings.MRNNo = memberProfile_.MRNNo;
                        Helpers.Settings.MemberSegment = memberProfile_.MemberSegment;
                        // Only for segment "GP" is MRNNo replaced: by Field3 when LockedUser is
                        // non-empty, otherwise by blank. Other segments keep the profile's MRNNo.
                        if (Helpers.Settings.MemberSegment == "GP")
                        {
                            if (memberProfile_.LockedUser != "")
                            {
                                Helpers.Settings.MRNNo = memberProfile_.Field3;
                            }
                            else
                            {
                                Helpers.Settings.MRNNo = "";
                            }
                        }
                        #endregion

                        // Detaches the current page before a new MasterDetail becomes the app's
                        // root, so this sign-up page is no longer reachable.
                        App.Current.MainPage.Parent = null;
                        App.Current.MainPage = new MasterDetail();
                    }
                    else
                    {
                        await DisplayAlert("Login denied", jsonResult, "OK");
                    }
                }
                else
                {
                    string message = "";

                    message = getSentenceBetween(response, ":[", "]}}");

                    await DisplayAlert("Login denied", message, "OK");
                }

                ActIndicatorBackground.IsVisible = ActIndicator.IsRunning = ActIndicator.IsVisible = false;
            }
        }

        /// <summary>
        /// Returns the text after the first strStart and before the next strEnd, dropping one extra
        /// character at each side. For {"a":{"b":["msg"]}}, ":[" is found at 9, so Start = 9+2+1 =
        /// 12, End = 16 and Substring(12, 3) gives msg without its quotes. If either marker is
        /// absent, the result is an empty string.
        /// </summary>
        public static string getSentenceBetween(string strSource, string strStart, string strEnd)
        {
            if (strSource.Contains(strStart) && strSource.Contains(strEnd))
            {
                int Start, End;


                Start = (strSource.IndexOf(strStart, 0) + strStart.Length) + 1;
                End = strSource.IndexOf(strEnd, Start);
                return strSource.Substring(Start, End - Start - 1);

            }
            else
            {
                return "";
            }
        }
    }
}
