/*
 * Runs the launch screen: on construction it checks for a data connection, fetches the web API
 * address into Settings when none is stored, fixes the language to English and sets up the
 * navigation bar. Its buttons open the login or registration pages or dial a careline number.
 */
using System;
using Xamarin.Forms;
using System.Net.Http;
using GALRERIO.Helpers;

namespace GALRERIO.Views
{
    public partial class LaunchPage : ContentPage
    { 
            public LaunchPage()
            {
                InitializeComponent();

            //Check Data Connection
            if(!App.CheckIfDataConnection().Result)
            {
                Navigation.PushAsync(new NoDataConnection());
            }else
            {
                try
                {
                    if (Settings.WebAPIURL == null)
                    {
                        HttpClient webClient = new HttpClient();
                        // Result blocks until the download ends, and a failed request surfaces as
                        // the AggregateException caught below.
                        Settings.WebAPIURL = webClient.GetStringAsync("http://assets.example:7300/IP/WebAPIURL_GALRERIO.txt").Result;
                    }

                    // Repeats the fetch when the stored address is an empty string, including when
                    // the fetch just above returned empty text.
                    if (Settings.WebAPIURL == "")
                    {
                        HttpClient webClient = new HttpClient();
                        Settings.WebAPIURL = webClient.GetStringAsync("http://assets.example:7300/IP/WebAPIURL_GALRERIO.txt").Result;
                    }
                }
                catch (AggregateException)
                {
                    // Address host unreachable: the address stays unset until a later fetch succeeds.
                }
            }

          // Runs whether or not a connection was found.
          Settings.AppLanguage = "EN";
          InitFunction();

        }

        private async void InitFunction()
        {
            NavigationPage.SetHasBackButton(this, true);
            NavigationPage.SetBackButtonTitle(this, "");
        }

        private void LoginButtonOnClickAsync(object sender, EventArgs e)
        {
            Navigation.PushAsync(new LoginPage());
        }

        private void SignUpButtonOnClickAsync(object sender, EventArgs e)
        {
            
            Navigation.PushAsync(new RegisterPage("FRC Member"));
        }

    private void OnClickedCareline01(object sender, EventArgs e)
    {
            // Prefixing the label text with tel: lets the device open its dialer.
            Device.OpenUri(new Uri("tel:" + lblCareline01.Text));
    }

    private void OnClickedCareline02(object sender, EventArgs e)
    {
            Device.OpenUri(new Uri("tel:" + lblCareline02.Text));
    }


    }
}
