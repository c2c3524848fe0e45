/*
 * Sets up the appointment history page by binding a new view model and, when the app language
 * setting is "BI", swapping the page title text.
 */
using GALRERIO.Models;
using GALRERIO.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GALRERIO.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MyAppointmentHistory : ContentPage
    {
        public MyAppointmentHistory()
        {
            InitializeComponent();

            // Runs after InitializeComponent because it writes to Lbl_PageTitle, which exists only
            // once the XAML has loaded.
            InitFunction();
        }

        private async void InitFunction()
        {
            BindingContext = new AppointmentHistoryViewModel();

            // Any other language value leaves the title set in the XAML.
            if (Helpers.Settings.AppLanguage == "BI")
            {
                Lbl_PageTitle.Text = "Rekor Temu Janji Dokter";
            }
        }
 
    }
}
