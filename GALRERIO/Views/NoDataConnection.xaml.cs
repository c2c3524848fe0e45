/*
 * Shown when there is no data connection, this page lets the user retry; on success it swaps the
 * app's root page for the main menu, otherwise it warns again.
 */
using GALRERIO.Views.Menu;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GALRERIO.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NoDataConnection : ContentPage
    {
        public NoDataConnection()
        {

            InitializeComponent();

            NavigationPage.SetHasBackButton(this, true);
            NavigationPage.SetBackButtonTitle(this, "");

          

            InitFunction();

            // Overrides the setting made above, so the page ends up with no back button.
            NavigationPage.SetHasBackButton(this, false);
            NavigationPage.SetBackButtonTitle(this, "");
        }

        private void InitFunction()
        {
           
        }

        void ReloadOnClick(object sender, EventArgs e)
        {
            // Blocks until the connectivity check finishes.
            if (App.CheckIfDataConnection().Result)
            {
                // Replacing MainPage drops this page as the app's root.
                Application.Current.MainPage = new MasterDetail();

                return;
            }

            DisplayAlert("Still no internet connection", "Please enable data connection or connect to WiFi first", "OK");
        }
    }
}
