/*
 * Checks the Me tab, the QR code and scan pages, the bottom bar and the about page, each from a
 * signed-in start. OpenMeTab taps the fourth tab and returns its content view, so rows and labels
 * are looked up inside it; Menu taps a side-menu entry and waits for its page. Links open in a
 * WebViewStack, in a WebViewApp or outside the app, and Url reads the link a web view holds,
 * giving null when its source is not a URL source.
 */
using System.Linq;
using FormsPlatform;
using GALRERIO.Helpers;
using GALRERIO.Views;
using GALRERIO.Views.DetailViews;
using GALRERIO.Views.Menu;
using Plugin.Connectivity;
using Syncfusion.SfBarcode.XForms;
using Syncfusion.XForms.TabView;
using Xamarin.Forms;
using Xunit;
using ZXing;
using ZXing.Net.Mobile.Forms;

namespace GALRERIO.Tests
{
    public class MeTests : AppTest
    {
        MasterDetailPage Md => (MasterDetailPage)App.MainPage;

        MyProfileCV OpenMeTab()
        {
            var tabs = Named<SfTabView>(WaitFor<HomeTabPage>(), "tabView");
            // Index 3 is the Me tab, and its content is a MyProfileCV.
            StandInPlatform.Run(() => tabs.TapTab(3));
            return (MyProfileCV)tabs.Items[3].Content;
        }

        void StartOnHome()
        {
            StartSignedIn();
            WaitFor<HomeTabPage>();
            WaitUntil(() => Settings.IntegrationID == Store.IntegrationIDs[MemberIC] && Settings.InvalidWebURL == Store.SystemSettings["InvalidWebURL"], "the values the home tab copies");
        }

        T Menu<T>(string name) where T : Page
        {
            StandInPlatform.Run(() => Tap(Named<View>(Md.Master, name)));
            return WaitFor<T>();
        }

        static string Url(Page page) => (Named<WebView>(page, "webView").Source as UrlWebViewSource)?.Url;

        [Fact]
        public void MeTabShowsTheMemberAndOpensItsRows()
        {
            StartSignedIn();
            var me = OpenMeTab();
            var member = Store.Members.First(m => m.ICPassportNumber == MemberIC);
            // Reward points load later, so the label is polled.
            WaitUntil(() => Named<Label>(me, "Lbl_FRCRewardsPoint").Text == "My Reward Points : " + Store.RewardPoints[MemberIC], "the reward points");
            Assert.Equal(member.MemberName, Named<Label>(me, "Lbl_MemberName").Text);
            // The IC and the MRN are joined by four spaces and "MRN:".
            Assert.Equal(MemberIC + "    MRN:" + member.MRNNo, Named<Label>(me, "Lbl_NRIC").Text);
            Assert.Equal(MemberIC, Named<SfBarcode>(me, "MemberQRCode").Text);

            // Opens a row's page, then pops back and waits for home, so the next row starts from
            // the same tab.
            void Row<T>(string name) where T : Page
            {
                StandInPlatform.Run(() => Tap(Named<View>(me, name)));
                WaitFor<T>();
                StandInPlatform.Run(() => Md.Detail.Navigation.PopAsync());
                WaitFor<HomeTabPage>();
            }
            Row<MyProfile>("SL_MyProfile");
            Row<MyProfileFamily>("SL_MyFamilyMembers");
            Row<MyProfileQRCode>("SL_MyQRCode");
            Row<UserForgotPassword>("SL_ChangePassword");

            StandInPlatform.Run(() => Tap(Named<View>(me, "SL_TermsAndConditions")));
            // This member's segment maps to TnC_01, which opens modally inside the app, so nothing
            // is opened outside.
            Assert.Equal(Store.SystemSettings["TnCURL"] + "TnC_01.aspx", Url(WaitFor<WebViewStack>()));
            Assert.IsType<WebViewStack>(Md.Navigation.ModalStack.Single());
            Assert.Empty(StandInPlatform.OpenedUris);
        }

        [Fact]
        public void MeTabWithoutMrnOrPointsOpensTermsOutsideAndGoesOfflineWithoutConnection()
        {
            // A passport member in the Int. Patient segment gets an NRIC label holding the IC
            // alone and zero points. With webviews off, the terms open outside as TnC_08.
            Store.Members.First(m => m.ICPassportNumber == "A12345678").MemberSegment = "Int. Patient";
            Store.SystemSettings["AllUserDontUseWebview"] = "Yes";
            StartSignedIn("A12345678");
            var me = OpenMeTab();
            WaitUntil(() => Named<Label>(me, "Lbl_FRCRewardsPoint").Text == "My Reward Points : 0", "no reward points");
            Assert.Equal("A12345678", Named<Label>(me, "Lbl_NRIC").Text);

            StandInPlatform.Run(() => Tap(Named<View>(me, "SL_TermsAndConditions")));
            WaitUntil(() => StandInPlatform.OpenedUris.Contains(Store.SystemSettings["TnCURL"] + "TnC_08.aspx"), "the terms outside the app");
            Assert.IsType<HomeTabPage>(Screen);
            // A segment without its own page falls back to the general terms page.
            Settings.MemberSegment = "Corporate";
            StandInPlatform.Run(() => Tap(Named<View>(me, "SL_TermsAndConditions")));
            WaitUntil(() => StandInPlatform.OpenedUris.Contains(Store.SystemSettings["TnCURL"] + "RalsaLioTnC.aspx"), "the general terms for a segment without its own");

            // Without a connection, the profile row opens NoDataConnection while the main page
            // stays a MasterDetail.
            CrossConnectivity.Current.IsConnected = false;
            StandInPlatform.Run(() => Tap(Named<View>(me, "SL_MyProfile")));
            WaitFor<NoDataConnection>();
            Assert.IsType<MasterDetail>(App.MainPage);
        }

        [Fact]
        public void MyQRCodeHoldsTheUsernameAsA300SquareQRCode()
        {
            StartSignedIn();
            WaitFor<HomeTabPage>();
            var qr = Named<ZXingBarcodeImageView>(Menu<MyProfileQRCode>("Lbl_MyQRCode"), "QRCodeView");
            Assert.Equal(MemberIC, qr.BarcodeValue);
            Assert.Equal(BarcodeFormat.QR_CODE, qr.BarcodeFormat);
            Assert.Equal((300, 300), (qr.BarcodeOptions.Width, qr.BarcodeOptions.Height));
        }

        [Fact]
        public void ScannedLinkOpensInTheWebView()
        {
            StartOnHome();
            var scanner = Menu<ZXingScannerPage>("Lbl_Scan");
            // The same link is scanned twice in one call, yet only one WebViewStack may end up on
            // the stack.
            StandInPlatform.Run(() => { scanner.Scan("https://visit.example/ward"); scanner.Scan("https://visit.example/ward"); });
            Assert.Equal("https://visit.example/ward", Url(WaitFor<WebViewStack>()));
            Settle();
            Assert.Single(Md.Detail.Navigation.NavigationStack.OfType<WebViewStack>());
        }

        [Fact]
        public void ScannedAppCodesOpenTheirFunctionOrTheInvalidPage()
        {
            StartOnHome();
            var scanner = Menu<ZXingScannerPage>("Lbl_Scan");
            var invalid = Store.SystemSettings["InvalidWebURL"];
            // A known $-code opens its function URL with iid and NRIC appended, while an unknown
            // $-code opens the invalid page.
            foreach (var (code, url) in new[] { ("$GALRERIO-FEEDBACK", Store.ScanFunctions["$GALRERIO-FEEDBACK"] + "?iid=" + Store.IntegrationIDs[MemberIC] + "&NRIC=" + MemberIC), ("$GALRERIO-UNKNOWN", invalid) })
            {
                StandInPlatform.Run(() => scanner.Scan(code));
                var app = WaitFor<WebViewApp>();
                WaitUntil(() => Url(app) == url, code + " opening " + url);
                // The page's single button returns to the scanner for the next code.
                StandInPlatform.Run(() => app.Descendants().OfType<Button>().Single().SendClicked());
                WaitFor<ZXingScannerPage>();
            }

            // Text that is neither a link nor a $-code also leads to the invalid page, but shown
            // in a WebViewStack.
            StandInPlatform.Run(() => scanner.Scan("HELLO-123"));
            Assert.Equal(invalid, Url(WaitFor<WebViewStack>()));
        }

        [Fact]
        public void BottomBarTabsOpenTheirPagesInANewMenu()
        {
            StartSignedIn();
            WaitFor<HomeTabPage>();
            void TapBar(string name)
            {
                // Each tap uses a new bar placed on a bare ContentPage, so the page that opens can
                // only come from the tap itself. Afterwards the main page must be a MasterDetail
                // again.
                StandInPlatform.Run(() =>
                {
                    var bar = new NavigationBottomBar();
                    App.MainPage = new ContentPage { Content = new StackLayout { Children = { bar } } };
                    Tap(Named<View>(bar, name));
                });
            }

            TapBar("Lbl_DoctorList");
            WaitFor<DoctorProfilePage>();
            TapBar("Img_MyAppointment");
            WaitFor<MyAppointmentTabPage>();
            TapBar("Lbl_CheckInQueue");
            WaitFor<ClinicQueue>();
            Assert.IsType<MasterDetail>(App.MainPage);

            CrossConnectivity.Current.IsConnected = false;
            // Offline, every bar item, whether tapped on its label or its image, opens
            // NoDataConnection.
            foreach (var name in new[] { "Img_DoctorList", "Lbl_MyAppointment", "Img_CheckInQueue" })
            {
                TapBar(name);
                WaitFor<NoDataConnection>();
            }
        }

        [Fact]
        public void AboutPageTitleAndButtonOpenTheHospitalPage()
        {
            StartOnHome();
            // The about page is pushed directly onto the detail navigation.
            StandInPlatform.Run(() => Md.Detail.Navigation.PushAsync(new AboutPage()));
            var about = WaitFor<AboutPage>();
            Assert.Equal("About", about.Title);

            StandInPlatform.Run(() => about.Descendants().OfType<Button>().Single().SendClicked());
            Assert.Equal(new[] { Store.SystemSettings["HospitalFacilitiesURL"] }, StandInPlatform.OpenedUris);
        }
    }
}
