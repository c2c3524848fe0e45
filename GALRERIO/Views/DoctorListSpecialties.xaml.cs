/*
 * Lists doctor specialties and sends the user onward from them. The constructor wires tap handlers
 * onto two layout elements after the XAML loads. A selected specialty's name goes into the
 * application-wide properties before a DoctorList page is pushed. A "view all" tap pushes
 * DoctorListAll when a data connection exists, and otherwise shows a no-connection screen.
 * Navigation casts MainPage to MasterDetailPage, so it throws if the main page is another type.
 */
using GALRERIO.ViewModels;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Shapes;
using Xamarin.Forms.Xaml;
using ZXing.Net.Mobile.Forms;

namespace GALRERIO.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class DoctorListSpecialties : ContentPage
    {
        #region Variables
        /// <summary>
        /// When non-empty, this shows the title label and is the address the tutorial tap opens.
        /// </summary>
        string mTutorialURL = "http://tutorial.example:7300/IP/tAppTutorialDoctorAppt.aspx";
        #endregion

        #region Contructor
        public DoctorListSpecialties ()
		{
            // Must run first because it creates SL_ViewAllDoctors, SL_Tutorial and
            // Lbl_PageTitleRight, which the following lines and InitFunction use.
            InitializeComponent ();

            /*BEGIN : All doctor*/
            var All_DoctorClick = new TapGestureRecognizer();
            All_DoctorClick.Tapped += (s, e) =>
            {
                OnClickedViewAllDoctors();
            };

            SL_ViewAllDoctors.GestureRecognizers.Add(All_DoctorClick);
            /*END : All doctor*/

            /*BEGIN : TutorialClick*/
            var TutorialClick = new TapGestureRecognizer();
            TutorialClick.Tapped += (s, e) =>
            {
                OnClickedTutorial();
            };
            SL_Tutorial.GestureRecognizers.Add(TutorialClick);
            /*END : TutorialClick*/

            InitFunction();
        }
        #endregion

        #region Method

        private void InitFunction()
        {
            if (mTutorialURL != "")
            {
                Lbl_PageTitleRight.IsVisible = true;
            }
        }

        /// <summary>
        /// Called when [clicked view all doctors].
        /// </summary>
        private void OnClickedViewAllDoctors()
        {        
            // Reading .Result blocks the UI thread until the connectivity check finishes.
            if (App.CheckIfDataConnection().Result== true)
            {
                ((MasterDetailPage)Application.Current.MainPage).Detail.Navigation.PushAsync(new DoctorListAll());
            }
            else
            {
                // Replacing MainPage discards the current navigation stack instead of pushing onto
                // it.
                Application.Current.MainPage = new GALRERIO.Views.Menu.MasterDetail
                {
                    Detail = new NavigationPage(new NoDataConnection())
                };
            }
        }

        /// <summary>
        /// Called when [specialties item selected].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="SelectedItemChangedEventArgs"/> instance containing the event data.</param>
        private void OnSpecialtiesItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Setting SelectedItem to null at the end raises this handler again with null, and
            // this return ends that second call.
            if (e.SelectedItem == null)
            {
                return;
            }

            GALRERIO.Models.DoctorSpecialties selectedSpecialties = new Models.DoctorSpecialties();
            selectedSpecialties = (GALRERIO.Models.DoctorSpecialties)e.SelectedItem;

            // Stores only the specialty name, under this key, and overwrites any earlier choice.
            Application.Current.Properties["SelectedSpecialties"] = selectedSpecialties.Specialties;
            ((MasterDetailPage)Application.Current.MainPage).Detail.Navigation.PushAsync(new DoctorList());
            ((ListView)sender).SelectedItem = null;
        }

        /// <summary>
        /// Called when [clicked tutorial].
        /// </summary>
        private void OnClickedTutorial()
        {
            // The Uri constructor throws if the URL is malformed.
            Device.OpenUri(new Uri(mTutorialURL));
        }

        #endregion
    }
}
