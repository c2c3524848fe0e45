/*
 * Builds the intro page shown at launch: the constructor checks connectivity, then synchronously
 * downloads the API address, the introduction text and an access flag into Settings and the label.
 * The Next button reads that flag to either show a notice or move on to LaunchPage.
 */
using GALRERIO.Helpers;
using System;

using Xamarin.Forms;
using System.Net.Http;
using Newtonsoft.Json;
using System.Threading.Tasks;

namespace GALRERIO.Views
{
    public partial class LaunchPageIntro : ContentPage
    {
        public LaunchPageIntro()
        {
            InitializeComponent();

            // This blocks until the check finishes; when it is false, only NoDataConnection is
            // pushed, and the language and navigation setup below still run.
            var res = App.CheckIfDataConnection().Result;
            if (res == false)
            {
                Navigation.PushAsync(new NoDataConnection());
            }
            else
            {
                try
                {
                    if (Settings.WebAPIURL == null)
                    {
                        using HttpClient httpClientAPI_URL = new HttpClient();
                        Settings.WebAPIURL = httpClientAPI_URL.GetStringAsync("http://content-server.example:7300/IP/WebAPIURL_GALRERIO.txt").Result;
                    }

                    // This catches a blank value stored earlier as well as a null one, so an empty
                    // address is downloaded again on the next launch.
                    if (Settings.WebAPIURL == "")
                    {
                            using HttpClient httpClientAPI_URL = new HttpClient();
                            Settings.WebAPIURL = httpClientAPI_URL.GetStringAsync("http://content-server.example:7300/IP/WebAPIURL_GALRERIO.txt").Result;
                    }

                        using HttpClient httpClient = new HttpClient();
                        // The text and the flag are fetched one after the other, so a failure on
                        // the first leaves AccessOnOff unchanged.
                        Task<string> contents = httpClient.GetStringAsync("http://content-server.example:7300/IP/RalsaLioIntroductionDesc.txt");
                        lblIntroduction.Text = contents.Result;
                
                 
                        contents = httpClient.GetStringAsync("http://content-server.example:7300/IP/RalsaLioAccessSetting.txt");
                        Settings.AccessOnOff = contents.Result;
                }
                catch (AggregateException)
                {
                    // Content host unreachable: the page stays without the text and the address is fetched again later.
                }
            }
            Settings.AppLanguage = "EN";
            InitFunction();
        }



        async void InitFunction()
        {
            NavigationPage.SetHasBackButton(this, true);
            NavigationPage.SetBackButtonTitle(this, "");
            
        }


        private void NextButtonOnClickAsync(object sender, EventArgs e)
        {
            // Only the exact text "OFF" blocks the user, so any other value, including null after
            // a failed download, opens LaunchPage.
            if(Settings.AccessOnOff == "OFF")
         {
                DisplayAlert("Notification", "RalsaLio App will be available soon, please stay tuned with us.", "OK");
            }
            else
            {
                Navigation.PushAsync(new LaunchPage());
            }
            
        }
    }
}
