/*
 * Starts the app by registering the Syncfusion license, fetching the web API address from a config
 * host when it is unset and the device is online, clearing the access token when no member segment
 * is stored, and then choosing the first page from the saved token and its expiry. Settings is the
 * shared state each step reads and writes, so the token clearing must run before SetMainPage reads
 * it. Two static helpers report connectivity, one silently and one through an alert on the current
 * main page.
 */
using GALRERIO.Helpers;
using GALRERIO.Views;
using GALRERIO.Views.Menu;
using Newtonsoft.Json.Linq;
using Syncfusion.Licensing;
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static System.Net.WebRequestMethods;

[assembly: XamlCompilation(XamlCompilationOptions.Compile)]
namespace GALRERIO
{
    public partial class App : Application
    {
        public App()
        {
            // Registered before InitializeComponent and before any page is built, so Syncfusion
            // controls created by those pages find the license.
            SyncfusionLicenseProvider.RegisterLicense("SYNCFUSION_LICENSE_KEY_PLACEHOLDER");

            InitializeComponent();

            // CheckIfDataConnection contains no await, so its task is already complete and .Result
            // returns at once; the address is only fetched while the device reports a connection.
            if (CheckIfDataConnection().Result)
            {
                try
                {
                    // A null and an empty address each trigger the same fetch; reading .Result on
                    // the blocking download wraps network failures in the AggregateException
                    // caught below.
                    if (Settings.WebAPIURL == null)
                    {
                        var _client1 = new System.Net.Http.HttpClient();
                        Settings.WebAPIURL = _client1.GetStringAsync("http://config.example:7300/IP/WebAPIURL.txt").Result;
                    }
                    if (Settings.WebAPIURL == "")
                    {
                        var _client1 = new System.Net.Http.HttpClient();
                        Settings.WebAPIURL = _client1.GetStringAsync("http://config.example:7300/IP/WebAPIURL.txt").Result;
                    }
                }
                catch (AggregateException)
                {
                    // Config host unreachable: the address stays unset and the launch pages fetch it again.
                }
            }

            // A missing or empty member segment blanks the token, which sends SetMainPage down the
            // signed-out branch to LaunchPageIntro.
            if (Settings.MemberSegment == null) { Settings.AccessToken = ""; }

            if (Settings.MemberSegment == "") { Settings.AccessToken = ""; }

            SetMainPage();
        }
        private void SetMainPage()
        {
            if (!string.IsNullOrEmpty(Settings.AccessToken))
            {
                // A stored token is treated as expired once the current UTC time passes its
                // expiration, for example expiration 10:00 and now 10:01, and the intro page opens
                // again.
                if (DateTime.UtcNow.AddMinutes(0) > Settings.AccessTokenExpiration)
                {
                    MainPage = new NavigationPage(new LaunchPageIntro())
                    {
                        BarBackgroundColor = Color.FromHex("#01797d"),
                        BarTextColor = Color.White
                    };
                }
                else
                {
                    // With a valid token and a connection the main menu opens; offline, the menu
                    // opens with NoDataConnection as its detail page.
                    if (CheckIfDataConnection().Result)
                    {
                        if(Device.RuntimePlatform == "Android")
                        {
                            Application.Current.MainPage = new MasterDetail();
                        }
                        else if(Device.RuntimePlatform == "iOS")
                        {
                            Application.Current.MainPage = new MasterDetail();
                        }
                    }
                    else
                    {
                        Application.Current.MainPage = new MasterDetail() { Detail = new NavigationPage(new NoDataConnection()) };
                    }
                }
            }
            else
            {
                // Every signed-out path, with or without stored credentials, on Android or iOS,
                // lands on the same styled LaunchPageIntro.
                if (!string.IsNullOrEmpty(Settings.Username) && !string.IsNullOrEmpty(Settings.Password))
                {
                    if (Device.RuntimePlatform == "Android")
                    {
                        MainPage = new NavigationPage(new LaunchPageIntro())
                        {
                            BarBackgroundColor = Color.FromHex("#01797d"),
                            BarTextColor = Color.White
                        };
                    }
                    else if (Device.RuntimePlatform == "iOS")
                    {
                        MainPage = new NavigationPage(new LaunchPageIntro())
                        {
                            BarBackgroundColor = Color.FromHex("#01797d"),
                            BarTextColor = Color.White
                        };
                    }
                }
                else
                {
                    if (Device.RuntimePlatform == "Android")
                    {
                        MainPage = new NavigationPage(new LaunchPageIntro())
                        {
                            BarBackgroundColor = Color.FromHex("#01797d"),
                            BarTextColor = Color.White
                        };
                    }
                    else if (Device.RuntimePlatform == "iOS")
                    {
                        MainPage = new NavigationPage(new LaunchPageIntro())
                        {
                            BarBackgroundColor = Color.FromHex("#01797d"),
                            BarTextColor = Color.White
                        };
                    }
                }
            }
        }

        public static async Task<bool> CheckIfDataConnection()
        {
            // Reads the plugin's connection state once; any value other than true reports no
            // connection.
            if (Plugin.Connectivity.CrossConnectivity.Current.IsConnected != true)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        public static async Task CheckIfDataConnectionAlert()
        {
            if (Plugin.Connectivity.CrossConnectivity.Current.IsConnected != true)
            {
                // The alert is shown on the current main page, so that page must already be set;
                // when connected nothing is shown.
                await Application.Current.MainPage.DisplayAlert("No Internet Data", "Please enable data connection or connect to WiFi", "OK");
            }
            else
            {

            }
        }

        /// <summary>
        /// These lifecycle hooks do nothing, so all startup work runs in the constructor.
        /// </summary>
        protected override void OnStart()
        {
        }

        protected override void OnSleep()
        {
        }

        protected override void OnResume()
        {
        }
    }
}
