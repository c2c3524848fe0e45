/*
 * Shows a doctor list whose binding context the search label swaps between all doctors and a
 * name-filtered view model. Selecting a row pushes a new appointment page for that doctor onto the
 * master-detail page's detail navigation, then clears the selection.
 */
using Syncfusion.XForms.TextInputLayout;
using Xamarin.Forms;

namespace GALRERIO.Views
{
    public partial class DoctorListAll : ContentPage
    {
        public DoctorListAll()
        {
			InitializeComponent();

			var tapSearch = new TapGestureRecognizer();
            tapSearch.Tapped += (s, e) =>
            {
                SearchDoctorName();
            };
            Lbl_SearchDoctorName.GestureRecognizers.Add(tapSearch);

			InitFunction();
        }

        void InitFunction()
        {
		}

        void OnItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Clearing the selection below raises this event again with null, so this return keeps
            // that from navigating twice.
            if (e.SelectedItem == null)
            {
                return;
            }
            
            Models.DoctorProfile selectedDoctor = new Models.DoctorProfile();
            selectedDoctor = (Models.DoctorProfile)e.SelectedItem;

            (Application.Current.MainPage as MasterDetailPage).Detail.Navigation.PushAsync(new NewAppointment(selectedDoctor));

            //Deselect Item
            ((ListView)sender).SelectedItem = null;
        }

        private async void SearchDoctorName() {
            // Blank or whitespace-only text shows the unfiltered list.
            if (string.IsNullOrWhiteSpace(Entry_DoctorName.Text))
            {
                ListView.BindingContext = new ViewModels.DoctorProfileViewModel();
            }
            else
            {
                ListView.BindingContext = new ViewModels.DoctorProfileByDoctorNameViewModel(Entry_DoctorName.Text);  
            }
        }
    }
}
