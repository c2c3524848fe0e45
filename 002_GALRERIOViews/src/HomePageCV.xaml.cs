using System;
using System.Net.Http;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using GALRERIO.Views.Menu;
using System.Threading.Tasks;
using GALRERIO.Models;
using GALRERIO.Helpers;
using GALRERIO.Services;

namespace GALRERIO.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HomePageCV : ContentView
    {
        APIServices _apiServices = new APIServices();
        String mAnECallNo = "";
        String mTerraceURL = "";
        String mContactUsCallNo = "";

        public HomePageCV()
        {
            InitializeComponent();
            if (App.CheckIfDataConnection().Result == false)
            {
                Navigation.PushAsync(new NoDataConnection());
            }
            else
            {
                InitFunction();
            }

            // View all specialties
            TapGestureRecognizer tgr_ViewAllSpecialties = new TapGestureRecognizer();
            tgr_ViewAllSpecialties.Tapped += (s, e) => {
                OnClickedViewAllSpecialties();
            };
            SLDoctorAppointment.GestureRecognizers.Add(tgr_ViewAllSpecialties);

            // Emergency Call
            TapGestureRecognizer tgr_EmergencyCall = new TapGestureRecognizer();
            tgr_EmergencyCall.Tapped += (s, e) => {
                OnClickedEmergencyCall();
            };
            SLEmergencyCall.GestureRecognizers.Add(tgr_EmergencyCall);

            // EMOS
            TapGestureRecognizer tgr_EMOS = new TapGestureRecognizer();
            tgr_EMOS.Tapped += (s, e) => {
                OnClickedEMOS();
            };
            SLEMOS.GestureRecognizers.Add(tgr_EMOS);

            // Terrace
            TapGestureRecognizer tgr_Terrace = new TapGestureRecognizer();
            tgr_Terrace.Tapped += (s, e) => {
                OnClickedTerrace();
            };
            SLTerrace.GestureRecognizers.Add(tgr_Terrace);

            // Medical Bills Request
            TapGestureRecognizer tgr_MRR = new TapGestureRecognizer();
            tgr_MRR.Tapped += (s, e) => {
                OnClickedMRR();
            };
            SLMRR.GestureRecognizers.Add(tgr_MRR);

            // Contact Us
            TapGestureRecognizer tgr_ContactUs = new TapGestureRecognizer();
            tgr_ContactUs.Tapped += (s, e) => {
                OnClickedContactUs();
            };
            SLContactUs.GestureRecognizers.Add(tgr_ContactUs);

            // About Us
            TapGestureRecognizer tgr_AboutUs = new TapGestureRecognizer();
            tgr_AboutUs.Tapped += (s, e) => {
                OnClickedAboutUs();
            };
            SLAboutUs.GestureRecognizers.Add(tgr_AboutUs);
        }
        #region Specialties 
        private async void InitFunction()
        {
            var httpClient = new HttpClient();
            Task<String> contentDownTimeCheck = httpClient.GetStringAsync("http://hospital.example:7300/IP/WebAPIAnECallNo.txt");
            mAnECallNo = contentDownTimeCheck.Result;

            contentDownTimeCheck = httpClient.GetStringAsync("http://hospital.example:7300/IP/WebAPITerraceURL.txt");
            mTerraceURL = contentDownTimeCheck.Result;

            contentDownTimeCheck = httpClient.GetStringAsync("http://hospital.example:7300/IP/WebAPIContactUsCallNo.txt");
            mContactUsCallNo = contentDownTimeCheck.Result;

            var AccessToken = Settings.AccessToken;
            Settings.IntegrationID = await _apiServices.GetCreateIntegrationID(AccessToken);
            var SetupInfo = new AppSystemSetting();
            SetupInfo = await _apiServices.GetAppSystemSetting();
            Settings.DontUseWebview = SetupInfo.AllUserDontUseWebview;
            Settings.EMOSURL = SetupInfo.EMOSURL;
            Settings.MedicalReportRequest = SetupInfo.MedicalBillURL;
            Settings.HospitalFacilitiesURL = SetupInfo.HospitalFacilitiesURL;
            Settings.InvalidWebURL = SetupInfo.InvalidWebURL;
        }

        void OnClickedViewAllSpecialties()
        {
            if (App.CheckIfDataConnection().Result == true)
            {
                ((MasterDetailPage)Application.Current.MainPage).Detail.Navigation.PushAsync(new DoctorListSpecialties());
            }
            else
            {
                Application.Current.MainPage = new MasterDetail()
                {
                    Detail = new NavigationPage(new NoDataConnection())
                };
            }
        }

        void OnClickedEmergencyCall()
        {
            String mUrl = "tel:+60000000001";
            if (mAnECallNo != "")
            {
                mUrl = "tel:" + mAnECallNo;
            }
            Device.OpenUri(new Uri(mUrl));
        }

        void OnClickedEMOS()
        {
            String mURL = Settings.EMOSURL + "?iid=" + Settings.IntegrationID;
            AccessURL(mURL, Settings.DontUseWebview);
        }

        void OnClickedMRR()
        {
            String mURL = Settings.MedicalReportRequest + "?iid=" + Settings.IntegrationID;
            AccessURL(mURL, Settings.DontUseWebview);
        }

        void OnClickedAboutUs()
        {
            String mURL = Settings.HospitalFacilitiesURL;
            AccessURL(mURL, "Yes");
        }

        void OnClickedTerrace()
        {
            String mUrl = "https://www.dining.example";
            if (mTerraceURL != "")
            {
                mUrl = mTerraceURL;
            }
            Device.OpenUri(new Uri(mUrl));
        }

        void OnClickedContactUs()
        {
            String mUrl = "tel:+60000000002";
            if (mContactUsCallNo != "")
            {
                mUrl = "tel:" + mContactUsCallNo;
            }
            Device.OpenUri(new Uri(mUrl));
        }

        void AccessURL(String mURL, String mDontUseWebview)
        {
            if (mDontUseWebview == "Yes")
            {
                Device.OpenUri(new Uri(mURL));
            }
            else
            {
                // Navigate to webview
                var mp = Application.Current.MainPage as MasterDetailPage;
                mp.Detail.Navigation.PushAsync(new WebViewStack(mURL), true);
                mp.IsPresented = false;
            }
        }

        void OnClickedViewAllDoctors()
        {
            if (App.CheckIfDataConnection().Result == true)
            {
                ((MasterDetailPage)Application.Current.MainPage).Detail.Navigation.PushAsync(new DoctorListAll());
            }
            else
            {
                Application.Current.MainPage = new MasterDetail()
                {
                    Detail = new NavigationPage(new NoDataConnection())
                };
            }
        }
        // Redirect to doctor list according to selected specialty
        private void OnSpecialtiesItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            if (e.SelectedItem == null)
            {
                return;
            }

            DoctorSpecialties selectedObj = new DoctorSpecialties();
            selectedObj = (DoctorSpecialties)e.SelectedItem;

            Application.Current.Properties["SelectedSpecialties"] = selectedObj.Specialties;
            ((MasterDetailPage)Application.Current.MainPage).Detail.Navigation.PushAsync(new DoctorList());

            ((ListView)sender).SelectedItem = null;
        }
        #endregion
        }
}
