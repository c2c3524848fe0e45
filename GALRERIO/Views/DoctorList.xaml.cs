/*
 * Shows the chosen specialties in a label and, when a doctor is tapped in the list, opens a new
 * appointment page for that doctor in the master-detail navigation stack.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using GALRERIO.Models;
using GALRERIO.ViewModels;

namespace GALRERIO.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DoctorList : ContentPage
    {
        public DoctorList()
        {
            InitializeComponent();

            // The SelectedSpecialties key must be set before this page is built, because the
            // dictionary indexer throws on a missing key.
            Lbl_Specialties.Text = Application.Current.Properties["SelectedSpecialties"].ToString();

            InitFunction();
        }

        private void InitFunction()
        {
            // Only the BI language setting changes the title; any other value leaves it as it is.
            if (Helpers.Settings.AppLanguage == "BI")
            {
                Title = "Buat Temu Janji";
            }
        }

        void OnItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Clearing the selection below raises this event again with a null item, which returns
            // here.
            if (e.SelectedItem == null)
            {
                return;
            }
            else
            {
                DoctorProfile mData = new DoctorProfile();

                // The cast assumes every list item is a DoctorProfile.
                mData = (DoctorProfile)e.SelectedItem;

                (Application.Current.MainPage as MasterDetailPage).Detail.Navigation.PushAsync(new NewAppointment(mData));

                ((ListView)sender).SelectedItem = null;
            }
        }
    }
}
