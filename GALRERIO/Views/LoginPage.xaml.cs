/*
 * Runs a login screen that checks for a data connection, validates the typed username and password
 * through User, and on success replaces the app's main page with the MasterDetail menu. The
 * constructor wires a forgot-password tap and moves focus from the username field to the password
 * field. LoginOnClick shows the activity indicator around the check and hides it when the check
 * ends.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using GALRERIO.ViewModels;
using GALRERIO.Models;
using GALRERIO.Views.Menu;
namespace GALRERIO.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class LoginPage : ContentPage
	{
        public LoginPage()
        {
            InitializeComponent();
            // InitFunction uses the named entries, so it must run after InitializeComponent has
            // created them.
            InitFunction();
            var tap = new TapGestureRecognizer();
            tap.Tapped += (s, e) =>
            {
                this.OnClickedForgotPassword();
            };
            // A Label has no click event, so a tap recognizer makes it act as a link.
            Lbl_ForgotPassword.GestureRecognizers.Add(tap);
        }
        /// <summary>
        /// To set fields on LoginPage
        /// </summary>
        private void InitFunction()
        {
            BackgroundColor = Constants.Backgroundcolor;
            Entry_Username.Completed += (s, e) => {
                Entry_Password.Focus();
            };
            Xamarin.Forms.NavigationPage.SetHasBackButton(this, true);
            // An empty title leaves only the arrow on the back button of pages pushed from here.
            Xamarin.Forms.NavigationPage.SetBackButtonTitle(this, "");
        }

        /// <summary>
        /// To navigate to the forgot password page
        /// </summary>
        void OnClickedForgotPassword()
        {
            Navigation.PushAsync(new UserForgotPassword());
        }

        ///    <summary>
        ///  Sign In Methods
        ///     </summary>
        private void LoginOnClick(object sender, EventArgs e)
        {
            // Reading .Result blocks the UI thread until the connection check finishes.
            if (!App.CheckIfDataConnection().Result)
            {
                DisplayAlert("No internet connection", "Please enable data connection or connect to WiFi before you can login", "OK");
                return;
            }
            ActIndicatorBackground.IsVisible = true;
            ActIndicator.IsRunning = true;
            ActIndicator.IsVisible = true;
            User user = new User(Entry_Username.Text, Entry_Password.Text);

            // Only CheckInformation decides success; on failure the alert blames an empty username
            // or password.
            if (user.CheckInformation())
            {

                if (Device.RuntimePlatform == "Android")
                {

                    // Both platform branches set the same page; on any other platform the login
                    // page stays.
                    Application.Current.MainPage = new MasterDetail();

                }
                else if (Device.RuntimePlatform == "iOS")
                {
                    Application.Current.MainPage = new MasterDetail();
                }
            }
            else
            {
                DisplayAlert("Login", "Login Failed, empty Username or Password", "Ok");
            }

            // The indicator is hidden on both outcomes, including after the main page has been
            // swapped.
            ActIndicatorBackground.IsVisible = false;
            ActIndicator.IsRunning = false;
            ActIndicator.IsVisible = false;
        }
    }
}
