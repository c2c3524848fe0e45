/*
 * A bottom navigation bar that replaces the app's whole main page when one of its three
 * label-and-image pairs is tapped. The constructor first loads the XAML elements, then attaches
 * one tap recognizer per pair, so tapping either the label or the icon runs the same handler. Each
 * handler checks for a data connection. If there is one, it installs a new MasterDetail whose
 * Detail is a NavigationPage rooted at the target page; if not, the Detail shows NoDataConnection.
 * Every tap builds fresh page instances, so no navigation stack from the previous MainPage carries
 * over.
 */
using System;
using Xamarin.Forms;

namespace GALRERIO.Views.Menu
{
    public partial class NavigationBottomBar : ContentView
    {
        public NavigationBottomBar()
        {
            // This must run before the gesture wiring below, because the Lbl_ and Img_ fields are
            // assigned by the XAML loading step.
            InitializeComponent();

            // The recognizer is shared by the label and the image, so both targets lead to the
            // same handler; the sender and event args are ignored.
            var doctorListTapGestureRecognizer = new TapGestureRecognizer();
            doctorListTapGestureRecognizer.Tapped += (s, e) => 
            {
                OnClickedDoctorList();
            };
            Lbl_DoctorList.GestureRecognizers.Add(doctorListTapGestureRecognizer);
            Img_DoctorList.GestureRecognizers.Add(doctorListTapGestureRecognizer);

            var myAppointmentGestureRecognizer = new TapGestureRecognizer();
            myAppointmentGestureRecognizer.Tapped += (s, e) =>
            {
                OnClickedMyAppointment();
            };
            Lbl_MyAppointment.GestureRecognizers.Add(myAppointmentGestureRecognizer);
            Img_MyAppointment.GestureRecognizers.Add(myAppointmentGestureRecognizer);

            var clinicQueueTapGestureRecognizer = new TapGestureRecognizer();
            clinicQueueTapGestureRecognizer.Tapped += (s, e) =>
            {
                OnClickedClinicQueue();
            };
            Lbl_CheckInQueue.GestureRecognizers.Add(clinicQueueTapGestureRecognizer);
            Img_CheckInQueue.GestureRecognizers.Add(clinicQueueTapGestureRecognizer);
        }

        void OnClickedDoctorList()
        {
            // Waits synchronously on the connection check through Result, so the page swap happens
            // inside the tap handler itself.
            if(App.CheckIfDataConnection().Result)
            {
                // Only the "Android" and "iOS" strings match here; on any other RuntimePlatform
                // with a connection, MainPage is left as it was.
                if (Device.RuntimePlatform == "Android")
                {
                    Application.Current.MainPage = new MasterDetail
                    {
                        Detail = new NavigationPage(new DoctorProfilePage())
                    };
                }
                else if (Device.RuntimePlatform == "iOS")
                {
                    Application.Current.MainPage = new MasterDetail
                    {
                        Detail = new NavigationPage(new DoctorProfilePage())
                    };
                }    
            }
            else
            {
                // Without a connection the user still gets the MasterDetail shell, but with
                // NoDataConnection as the detail page instead of DoctorProfilePage.
                Application.Current.MainPage = new MasterDetail
                {
                    Detail = new NavigationPage(new NoDataConnection())
                };
            }
        }

        void OnClickedMyAppointment()
        {
            // This follows the same connection-then-platform sequence as OnClickedDoctorList, with
            // MyAppointmentTabPage as the target.
            if(App.CheckIfDataConnection().Result)
            {
                if (Device.RuntimePlatform == "Android")
                {
                    Application.Current.MainPage = new MasterDetail
                    {
                        Detail = new NavigationPage(new MyAppointmentTabPage())
                    };
                }
                else if (Device.RuntimePlatform == "iOS")
                {
                    Application.Current.MainPage = new MasterDetail
                    {
                        Detail = new NavigationPage(new MyAppointmentTabPage())
                    };
                }
            }
            else
            {
                Application.Current.MainPage = new MasterDetail
                {
                    Detail = new NavigationPage(new NoDataConnection())
                };
            }
        }

        void OnClickedClinicQueue()
        {
            // This follows the same sequence again, with ClinicQueue as the target page.
            if(App.CheckIfDataConnection().Result)
            {
                if (Device.RuntimePlatform == "Android")
                {
                    Application.Current.MainPage = new MasterDetail
                    {
                        Detail = new NavigationPage(new ClinicQueue())
                    };
                }
                else if (Device.RuntimePlatform == "iOS")
                {
                    Application.Current.MainPage = new MasterDetail
                    {
                        Detail = new NavigationPage(new ClinicQueue())
                    };
                }    
            }
            else
            {
                Application.Current.MainPage = new MasterDetail
                {
                    Detail = new NavigationPage(new NoDataConnection())
                };
            }
        }
        // Action
        void MyAppointmentOnClick(object sender, EventArgs e)
        {
            // Unlike OnClickedMyAppointment, this event-handler-shaped method does not consult the
            // connection check, so it never falls back to NoDataConnection.
            if (Device.RuntimePlatform == "Android")
            {
                Application.Current.MainPage = new MasterDetail
                {
                    Detail = new NavigationPage(new MyAppointmentTabPage())
                };
            }
            else if (Device.RuntimePlatform == "iOS")
            {
                Application.Current.MainPage = new MasterDetail
                {
                    Detail = new NavigationPage(new MyAppointmentTabPage())
                };
            }
        }
    }
}
