/*
 * Drives the login page: checks for a data connection and non-blank credentials, posts them to the
 * Token endpoint, and on success stores the token, its expiry, the credentials and profile details
 * in Settings before swapping the main page for MasterDetail. The button is disabled and the
 * activity indicator shown while the request runs; any failure ends in a "Login denied" alert with
 * the server's error_description, the raw reply, or the exception message.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows.Input;
using GALRERIO.Helpers;
using GALRERIO.Models;
using GALRERIO.Services;
using GALRERIO.Views.Menu;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;

namespace GALRERIO.ViewModels
{
    public class LoginViewModel : BaseViewModel
    {
        string _username;
        public string Username
        {
            get { return _username; }
            set { SetProperty(ref _username, value); }
        }

        string _password;
        public string Password
        {
            get { return _password; }
            set { SetProperty(ref _password, value); }
        }

        bool _isEnableButton = true;
        public bool isEnableButton
        {
            get { return _isEnableButton; }
            set { SetProperty(ref _isEnableButton, value); }
        }

        bool _isEnableActIndicator;
        public bool isEnableActIndicator
        {
            get { return _isEnableActIndicator; }
            set { SetProperty(ref _isEnableActIndicator, value); }
        }

        public ICommand LoginCommand { get; }

        public LoginViewModel()
        {
            LoginCommand = new Command(async () => await LoginAsync());
        }

        async Task LoginAsync()
        {
            // Captured before the request, so alerts go to the login page even if the main page
            // changes.
            var page = Application.Current.MainPage;
            if (!await App.CheckIfDataConnection())
            {
                await page.DisplayAlert("No internet connection", "Please enable data connection or connect to WiFi before you can login", "OK");
                return;
            }
            if (!new User(Username, Password).CheckInformation())
            {
                await page.DisplayAlert("Login", "Login Failed, empty Username or Password", "Ok");
                return;
            }

            isEnableButton = false;
            isEnableActIndicator = true;
            string message;
            try
            {
                var postData = new List<KeyValuePair<string, string>>();
                postData.Add(new KeyValuePair<string, string>("username", Username));
                postData.Add(new KeyValuePair<string, string>("password", Password));
                postData.Add(new KeyValuePair<string, string>("grant_type", "password"));

                // Form-encoded grant_type=password request, not JSON; no bearer token is sent.
                var request = new HttpRequestMessage(HttpMethod.Post, Settings.WebAPIURL + "Token");
                request.Content = new FormUrlEncodedContent(postData);
                var response = await new HttpClient().SendAsync(request);
                var jsonResult = await response.Content.ReadAsStringAsync();

                JObject jsonResponse = null;
                // A non-JSON reply, such as an HTML error page, leaves jsonResponse null so the
                // raw text becomes the message.
                try { jsonResponse = JObject.Parse(jsonResult); } catch (Newtonsoft.Json.JsonReaderException) { }
                var accessToken = jsonResponse?.Value<string>("access_token");

                if (!string.IsNullOrEmpty(accessToken))
                {
                    Settings.AccessToken = accessToken;
                    Settings.AccessTokenExpiration = jsonResponse.Value<DateTime>(".expires");
                    Settings.Username = Username;
                    Settings.Password = Password;

                    // If this profile request fails, the exception lands in the catch below and
                    // login is denied even though the token was already saved.
                    var memberProfile = await new APIServices().GetMyProfileAsync(accessToken);
                    Settings.MemberName = memberProfile.MemberName;
                    Settings.MRNNo = memberProfile.MRNNo;
                    Settings.MemberSegment = memberProfile.MemberSegment;
                    // Example: segment "GP" with LockedUser "" gives an empty MRNNo; with any
                    // other LockedUser value, null included, MRNNo takes Field3.
                    if (Settings.MemberSegment == "GP")
                    {
                        Settings.MRNNo = memberProfile.LockedUser != "" ? memberProfile.Field3 : "";
                    }

                    Application.Current.MainPage = new MasterDetail();
                    // Returning skips the alert, while finally still re-enables the button.
                    return;
                }
                // Prefers the server's error_description; otherwise the whole reply text is shown.
                message = jsonResponse?.Value<string>("error_description") ?? jsonResult;
            }
            catch (Exception ex)
            {
                message = ex.Message;
            }
            finally
            {
                isEnableButton = true;
                isEnableActIndicator = false;
            }
            await page.DisplayAlert("Login denied", message, "OK");
        }
    }
}
