/*
 * Builds the side menu of the app's master-detail shell: it shows the member's name and username
 * from Settings, wires a tap recognizer on each menu element to its handler, and may prompt for an
 * app update when built. Most handlers push a page onto the Detail navigation stack of the current
 * MasterDetailPage and then close the drawer through IsPresented. Home and sign-out instead
 * replace Application.Current.MainPage outright, which discards the existing navigation history.
 * URL entries go through AccessURL, which uses a setting to choose between the system browser and
 * an in-app web view. The scan entry opens a ZXing scanner and routes each decoded text by its
 * prefix.
 */
using GALRERIO.Helpers;
using GALRERIO.Models;
using GALRERIO.Services;
using GALRERIO.Views.DetailViews;
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ZXing.Net.Mobile.Forms;

namespace GALRERIO.Views.Menu
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MasterPage : ContentPage
    {
        /// <summary>
        /// One APIServices instance per menu page; in this code only the update check uses it.
        /// </summary>
        readonly APIServices _apiServices = new GALRERIO.Services.APIServices();
        public MasterPage()
        {
            InitializeComponent();
            // Must run after InitializeComponent, since it reads and attaches to the named XAML
            // elements such as Lbl_MemberName and Menu_Home.
            InitFunction();
        }

        void InitFunction()
        {
            Lbl_MemberName.Text = Settings.MemberName;
            Lbl_MemberNRIC.Text = Settings.Username;

            // Each menu element gets its own TapGestureRecognizer, and its lambda ignores sender
            // and arguments and just calls the matching handler.
            var HomeOnClick = new TapGestureRecognizer();
            HomeOnClick.Tapped += (s, e) =>
            {
                HomeOnClicked();
            };
            Menu_Home.GestureRecognizers.Add(HomeOnClick);

            var MyProfileOnClick = new TapGestureRecognizer();
            MyProfileOnClick.Tapped += (s, e) =>
            {
                MyProfileOnClicked();
            };
            Menu_MyProfile.GestureRecognizers.Add(MyProfileOnClick);

            var MyFamilyMemberOnClick = new TapGestureRecognizer();
            MyFamilyMemberOnClick.Tapped += (s, e) =>
            {
                MyFamilyMemberOnClicked();
            };
            Menu_MyFamilyMember.GestureRecognizers.Add(MyFamilyMemberOnClick);

            var ScanOnClick = new TapGestureRecognizer();
            ScanOnClick.Tapped += (s, e) =>
            {
                ScanOnClicked();
            };
            Lbl_Scan.GestureRecognizers.Add(ScanOnClick);

            var MyQRCodeOnClick = new TapGestureRecognizer();
            MyQRCodeOnClick.Tapped += (s, e) =>
            {
                MyQRCodeOnClicked();
            };
            Lbl_MyQRCode.GestureRecognizers.Add(MyQRCodeOnClick);

            var AboutUsOnClick = new TapGestureRecognizer();
            AboutUsOnClick.Tapped += (s, e) =>
            {
                AboutUsOnClicked();
            };
            Lbl_AboutUs.GestureRecognizers.Add(AboutUsOnClick);

            var ChangePasswordOnClick = new TapGestureRecognizer();
            ChangePasswordOnClick.Tapped += (s, e) =>
            {
                ChangePasswordOnClicked();
            };
            Menu_ChangePassword.GestureRecognizers.Add(ChangePasswordOnClick);

            var SignOutOnClick = new TapGestureRecognizer();
            SignOutOnClick.Tapped += (s, e) =>
            {
                SignOutSLOnClick();
            };
            Menu_Logout.GestureRecognizers.Add(SignOutOnClick);

            // Called once the handlers are wired; being async void, the constructor returns before
            // the settings request completes.
            CheckNewUpdate();
        }

        async void CheckNewUpdate()
        {
            // The update check runs only while the selected tab is exactly "Home".
            if (Settings.TabViewSelected == "Home")
            {
                var AppSystemSetting = new AppSystemSetting();
                // The object created on the previous line is replaced by the awaited result.
                AppSystemSetting = await _apiServices.GetAppSystemSetting();

                if (AppSystemSetting.AppCurrentVersion != null && AppSystemSetting.AppCurrentVersion != "")
                {
                    double myDouble;
                    // The version text is floored to a whole number, for example "3.7" gives 3 and
                    // "1.9" gives 1. Text that does not parse, such as "abc", gives 0.
                    long AppCurrentVer = double.TryParse(AppSystemSetting.AppCurrentVersion, out myDouble) ? Convert.ToInt64(Math.Floor(Convert.ToDouble(AppSystemSetting.AppCurrentVersion))) : 0;

                    // Only a whole part above 1 prompts, so "3.7" shows the prompt and "1.9" does
                    // not.
                    if (AppCurrentVer > 1)
                    {
                        // Shown modally over the Detail page of the root MasterDetailPage.
                        await ((MasterDetailPage)Application.Current.MainPage).Detail.Navigation.PushModalAsync(new PromptNewUpdate());
                    }
                }
            }
        }

        void HomeOnClicked()
        {
            // Set before the new root is built, so anything reading TabViewSelected from then on
            // sees "Home".
            Settings.TabViewSelected = "Home";
            // Detaches the old root before it is replaced by a fresh MasterDetail.
            Application.Current.MainPage.Parent = null;
            Application.Current.MainPage = new MasterDetail();
        }

        void MyProfileOnClicked()
        {
            // Requires the root to be a MasterDetailPage; the push is not awaited, and hiding the
            // drawer afterwards leaves the pushed page in view.
            MasterDetailPage MDPage = Application.Current.MainPage as MasterDetailPage;
            MDPage.Detail.Navigation.PushAsync(new MyProfile());
            MDPage.IsPresented = false;
        }

        void MyFamilyMemberOnClicked()
        {
            MasterDetailPage MDPage = Application.Current.MainPage as MasterDetailPage;
            MDPage.Detail.Navigation.PushAsync(new MyProfileFamily());
            MDPage.IsPresented = false;
        }

        void DailyMealOrderOnClicked()
        {
            // Appends the integration ID as the iid query parameter to the EMOS base URL.
            var mMealOrderURL = Settings.EMOSURL + "?iid=" + Settings.IntegrationID;
            AccessURL(mMealOrderURL, Settings.DontUseWebview);
        }

        void AboutUsOnClicked()
        {
            var mAboutUsURL = Settings.HospitalFacilitiesURL;
            AccessURL(mAboutUsURL, Settings.DontUseWebview);
        }

        void ScanOnClicked()
        {
            MasterDetailPage MDPage = Application.Current.MainPage as MasterDetailPage;
            MDPage.IsPresented = false;
            // A new scanner page is created for every tap.
            var scanner = new ZXingScannerPage();
            MDPage.Detail.Navigation.PushAsync(scanner);

            // The handler is attached after the push, and every scan result reaches it; a result
            // opens a page only while the scanner is on screen, so a camera that keeps reporting
            // the same code opens one page.
            scanner.OnScanResult += (result) =>
                Device.BeginInvokeOnMainThread(async () =>
                {
                    // Also drops the result while the root page has a modal page open.
                    if (MDPage.Detail.Navigation.NavigationStack.LastOrDefault() != scanner || MDPage.Navigation.ModalStack.Count > 0)
                        return;

                    if (result.Text.StartsWith("http", StringComparison.Ordinal) || result.Text.StartsWith("www", StringComparison.Ordinal))
                    {
                        await MDPage.Detail.Navigation.PushAsync(new WebViewStack(result.Text));
                    }
                    else if (result.Text.StartsWith("$GALRERIO", StringComparison.Ordinal))
                    {
                        // Full scanned text, prefix included, is handed to WebViewApp on a modal
                        // page.
                        await MDPage.Detail.Navigation.PushModalAsync(new WebViewApp(result.Text));
                    }
                    else
                    {
                        // Any other text shows the page at Settings.InvalidWebURL.
                        await MDPage.Detail.Navigation.PushAsync(new WebViewStack(Settings.InvalidWebURL));
                    }

                });
        }

        void MyQRCodeOnClicked()
        {
            MasterDetailPage MDPage = Application.Current.MainPage as MasterDetailPage;
            MDPage.Detail.Navigation.PushAsync(new MyProfileQRCode());
            MDPage.IsPresented = false;
        }

        void AccessURL(string mURL, string mDontUseWebview)
        {
            // Only the exact string "Yes" opens the system browser; any other value, including
            // empty, uses the in-app WebViewStack.
            if (mDontUseWebview == "Yes")
            {
                // new Uri throws if mURL is not an absolute URI.
                Device.OpenUri(new Uri(mURL));
            }
            else
            {
                MasterDetailPage MDPage = Application.Current.MainPage as MasterDetailPage;
                MDPage.Detail.Navigation.PushAsync(new WebViewStack(mURL), true);
                MDPage.IsPresented = false;
            }
        }

        void ChangePasswordOnClicked()
        {
            MasterDetailPage MDPage = Application.Current.MainPage as MasterDetailPage;
            MDPage.Detail.Navigation.PushAsync(new UserForgotPassword());
            MDPage.IsPresented = false;
        }

        void SignOutSLOnClick()
        {
            // Clears six session values to empty strings; Username is not among them.
            Settings.AccessToken = "";
            Settings.MemberName = "";
            Settings.MRNNo = "";
            Settings.MemberSegment = "";
            Settings.WebAPIURL = "";
            Settings.NewAnnouncementID = "";

            // Android and iOS do the same thing; on any other platform the settings are cleared
            // but the current page stays.
            if (Device.RuntimePlatform == Device.Android)
            {
                Application.Current.MainPage.Parent = null;
                Application.Current.MainPage = new NavigationPage(new LaunchPage());
            }
            else
            {
                if (Device.RuntimePlatform == Device.iOS)
                {
                    Application.Current.MainPage.Parent = null;
                    Application.Current.MainPage = new NavigationPage(new LaunchPage());
                }
            }
        }

        void SignOutOnClick(object sender, EventArgs e)
        {
            // Event-handler signature that only forwards to the parameterless sign-out.
            SignOutSLOnClick();
        }
    }
}
