/*
 * Builds the home screen by placing a HomePageCV view in SL_HomeTab and reopening the tab last
 * stored in Settings.TabViewSelected. Each tab tap writes a key back to Settings, so the next
 * HomeTabPage opens on that tab.
 */
using GALRERIO.Helpers;
using Syncfusion.XForms.TabView;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GALRERIO.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HomeTabPage : ContentPage
    {
        public HomeTabPage()
        {
            InitializeComponent();

            HomePageCV page = new HomePageCV();
            SL_HomeTab.Children.Add(page);

            // Turns the stored key into a tab index. Any other value, including an unset one,
            // selects index 0.
            if (Settings.TabViewSelected == "MyAppointment")
            {
                tabView.SelectedIndex = 1;
            }
            else if (Settings.TabViewSelected == "ClinicQueue")
            {
                tabView.SelectedIndex = 2;
            }
            else if (Settings.TabViewSelected == "Me")
            {
                tabView.SelectedIndex = 3;
            }
            else
            {
                tabView.SelectedIndex = 0;
            }
        }

        private void TabView_TabItemTapped(object sender, TabItemTappedEventArgs e)
        {
            // Tab titles map to keys without spaces, and these keys must match the ones the
            // constructor reads. Any unmatched title stores "Home".
            if(e.TabItem.Title == "Home")
            {
                Settings.TabViewSelected = "Home";
            }
            else if(e.TabItem.Title == "My Appointment")
            {
                Settings.TabViewSelected = "MyAppointment";
            }
            else if (e.TabItem.Title == "Clinic Queue")
            {
                Settings.TabViewSelected = "ClinicQueue";
            }
            else if (e.TabItem.Title == "Me")
            {
                Settings.TabViewSelected = "Me";
            }
            else
            {
                Settings.TabViewSelected = "Home";
            }

        }
    }
}
