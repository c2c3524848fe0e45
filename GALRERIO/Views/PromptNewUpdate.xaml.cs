/*
 * Tells the member that a newer app version is available, greeting them by the name stored in
 * Settings and pointing them to the store for the current platform. The close button removes the
 * page from the modal stack.
 */
using GALRERIO.Helpers;


using System;

using Xamarin.Forms;

namespace GALRERIO.Views
{
    public partial class PromptNewUpdate : ContentPage
    {
        public PromptNewUpdate()
        {
            InitializeComponent();
            // Must follow InitializeComponent, which creates Lbl_PageDesc from the XAML.
            InitFunction();
        }

        private void InitFunction()
        {
            // On any platform other than Android or iOS, the label keeps its XAML text.
            if (Device.RuntimePlatform == "Android")
            {
                Lbl_PageDesc.Text = "Hi " + Settings.MemberName + "," + Environment.NewLine +
                                    Environment.NewLine + "We have new GlenPlus App version for you." + Environment.NewLine +
                                    Environment.NewLine + "Please update in Google Play Store now to enjoy the latest features.";
            }
            else if (Device.RuntimePlatform == "iOS")
            {
                Lbl_PageDesc.Text = "Hi " + Settings.MemberName + "," + Environment.NewLine +
                                    Environment.NewLine + "We have new GlenPlus App version for you." + Environment.NewLine +
                                    Environment.NewLine + "Please update in Apple App Store now to enjoy the latest features.";
            }
        }

        void CloseButtonOnClickAsync(object sender, EventArgs e)
        {
            // Pops the top modal page, which assumes this page was pushed modally.
            Navigation.PopModalAsync();
        }

    }
}
