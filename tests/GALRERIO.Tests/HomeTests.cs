/*
 * Checks the home tab's tiles, the stored tab selection, the side-menu entries and the new-version
 * prompt against settings served by Store. StartOnHome signs in and waits until the home tab has
 * copied the integration ID and the invalid-page URL into Settings, because expected links are
 * built from them. Open taps a view, waits for the pushed page, pops it and waits for home again,
 * so successive calls each start from the home tab. Links the app opens outside itself are read
 * back in order from StandInPlatform.OpenedUris.
 */
using System.Collections;
using System.Linq;
using FormsPlatform;
using GALRERIO.Helpers;
using GALRERIO.Views;
using GALRERIO.Views.DetailViews;
using GALRERIO.Views.Menu;
using Plugin.Connectivity;
using Syncfusion.XForms.TabView;
using Xamarin.Forms;
using Xunit;

namespace GALRERIO.Tests
{
    public class HomeTests : AppTest
    {
        MasterDetailPage Md => (MasterDetailPage)App.MainPage;

        HomePageCV StartOnHome()
        {
            StartSignedIn();
            // The home content view is the first child of SL_HomeTab.
            var cv = (HomePageCV)Named<StackLayout>(WaitFor<HomeTabPage>(), "SL_HomeTab").Children[0];
            WaitUntil(() => Settings.IntegrationID == Store.IntegrationIDs[MemberIC] && Settings.InvalidWebURL == Store.SystemSettings["InvalidWebURL"], "the values the home tab copies");
            return cv;
        }

        T Open<T>(View view) where T : Page
        {
            StandInPlatform.Run(() => Tap(view));
            var page = WaitFor<T>();
            // Pops the detail navigation so the next tap starts from the home tab again.
            StandInPlatform.Run(() => Md.Detail.Navigation.PopAsync());
            WaitFor<HomeTabPage>();
            return page;
        }

        /// <summary>
        /// The cast throws if the web view's source is not a URL source, which fails the test.
        /// </summary>
        static string Url(Page page) => ((UrlWebViewSource)Named<WebView>(page, "webView").Source).Url;

        /// <summary>
        /// Tiles that navigate are opened and closed one at a time. Tiles that open outside are
        /// tapped in a row, and their links are compared in tap order.
        /// </summary>
        [Fact]
        public void HomeTilesOpenTheirPagesAndLinksWithTheServedValues()
        {
            var cv = StartOnHome();
            var sys = Store.SystemSettings;
            // The integration ID is appended as an iid query parameter to the EMOS and medical
            // bill URLs.
            var iid = "?iid=" + Store.IntegrationIDs[MemberIC];
            var list = cv.Descendants().OfType<ListView>().Single();
            WaitUntil(() => (list.ItemsSource as IList)?.Count == Store.Specialties.Count, "the specialties");

            Open<DoctorListSpecialties>(Named<View>(cv, "SLDoctorAppointment"));
            Open<DoctorListAll>(Named<View>(cv, "SL_ViewAllDoctors"));
            Assert.Equal(sys["EMOSURL"] + iid, Url(Open<WebViewStack>(Named<View>(cv, "SLEMOS"))));
            Assert.Equal(sys["MedicalBillURL"] + iid, Url(Open<WebViewStack>(Named<View>(cv, "SLMRR"))));
            // Selecting the second specialty opens its doctor list and stores the specialty name
            // in Application.Current.Properties.
            StandInPlatform.Run(() => list.SelectedItem = ((IList)list.ItemsSource)[1]);
            WaitFor<DoctorList>();
            Assert.Equal(Store.Specialties[1].Specialties, Application.Current.Properties["SelectedSpecialties"]);

            StandInPlatform.Run(() => Md.Detail.Navigation.PopAsync());
            WaitFor<HomeTabPage>();
            foreach (var tile in new[] { "SLEmergencyCall", "SLContactUs", "SLTerrace", "SLAboutUs" })
                StandInPlatform.Run(() => Tap(Named<View>(cv, tile)));
            // Phone tiles give tel: links, and the list order must match the tap order.
            Assert.Equal(new[] { "tel:" + Store.Content["WebAPIAnECallNo"], "tel:" + Store.Content["WebAPIContactUsCallNo"], Store.Content["WebAPITerraceURL"], sys["HospitalFacilitiesURL"] }, StandInPlatform.OpenedUris);
            Assert.IsType<HomeTabPage>(Screen);
        }

        /// <summary>
        /// With AllUserDontUseWebview set to Yes, the EMOS and bill tiles open outside instead of
        /// in a WebViewStack. An empty emergency number, and later an unreachable server, make the
        /// phone and link tiles use fixed values the app holds itself.
        /// </summary>
        [Fact]
        public void HomeTilesOpenOutsideWithoutWebviewFallBackWithoutANumberAndGoOfflineWithoutConnection()
        {
            Store.SystemSettings["AllUserDontUseWebview"] = "Yes";
            Store.Content["WebAPIAnECallNo"] = "";
            var cv = StartOnHome();
            var iid = "?iid=" + Store.IntegrationIDs[MemberIC];

            foreach (var tile in new[] { "SLEMOS", "SLMRR", "SLEmergencyCall" })
                StandInPlatform.Run(() => Tap(Named<View>(cv, tile)));
            Assert.Equal(new[] { Store.SystemSettings["EMOSURL"] + iid, Store.SystemSettings["MedicalBillURL"] + iid, "tel:+60000000001" }, StandInPlatform.OpenedUris);

            // The server is made unreachable before a fresh start, so the contact and dining
            // values cannot be fetched. Skip(3) passes over the three links from the first round.
            Unreachable(u => u.Host == "hospital.example");
            cv = StartOnHome();
            foreach (var tile in new[] { "SLContactUs", "SLTerrace" })
                StandInPlatform.Run(() => Tap(Named<View>(cv, tile)));
            Assert.Equal(new[] { "tel:+60000000002", "https://www.dining.example/" }, StandInPlatform.OpenedUris.Skip(3));
            Assert.IsType<HomeTabPage>(Screen);

            // Without a connection, the appointment tile opens NoDataConnection while the main
            // page stays a MasterDetail.
            CrossConnectivity.Current.IsConnected = false;
            StandInPlatform.Run(() => Tap(Named<View>(cv, "SLDoctorAppointment")));
            WaitFor<NoDataConnection>();
            Assert.IsType<MasterDetail>(App.MainPage);
        }

        /// <summary>
        /// For each tab tapped, its key must be stored in Settings.TabViewSelected, and a restart
        /// must open the menu on that same tab.
        /// </summary>
        [Fact]
        public void TappedTabIsStoredAndTheNextMenuOpensOnIt()
        {
            StartSignedIn();
            var keys = new[] { "Home", "MyAppointment", "ClinicQueue", "Me" };
            foreach (var index in new[] { 1, 2, 3, 0 })
            {
                var tabs = Named<SfTabView>(WaitFor<HomeTabPage>(), "tabView");
                StandInPlatform.Run(() => tabs.TapTab(index));
                Assert.Equal(keys[index], Settings.TabViewSelected);

                Start();
                WaitUntil(() => App.MainPage is MasterDetail && Screen is HomeTabPage home && Named<SfTabView>(home, "tabView").SelectedIndex == index, "the menu on tab " + keys[index]);
            }
        }

        [Fact]
        public void MenuEntriesOpenTheirPagesAndCloseTheMenu()
        {
            StartOnHome();
            var md = Md;
            var menu = (MasterPage)md.Master;
            // Opens the menu before each entry, then checks that the entry closed it again.
            T Entry<T>(string name) where T : Page
            {
                StandInPlatform.Run(() => md.IsPresented = true);
                var page = Open<T>(Named<View>(menu, name));
                Assert.False(md.IsPresented, name + " left the menu open");
                return page;
            }

            Entry<MyProfile>("Menu_MyProfile");
            Entry<MyProfileFamily>("Menu_MyFamilyMember");
            Entry<MyProfileQRCode>("Lbl_MyQRCode");
            Entry<UserForgotPassword>("Menu_ChangePassword");
            Assert.Equal(Store.SystemSettings["HospitalFacilitiesURL"], Url(Entry<WebViewStack>("Lbl_AboutUs")));

            // Menu_Home must build a new MasterDetail instead of reusing md, and must reset the
            // stored tab to Home even though it was set to Me.
            Settings.TabViewSelected = "Me";
            StandInPlatform.Run(() => { md.IsPresented = true; Tap(Named<View>(menu, "Menu_Home")); });
            WaitUntil(() => App.MainPage is MasterDetail fresh && fresh != md && Screen is HomeTabPage, "a new MasterDetail on Home");
            Assert.Equal("Home", Settings.TabViewSelected);
            Assert.Equal(0, Named<SfTabView>(Screen, "tabView").SelectedIndex);
        }

        [Fact]
        public void HomeFromTheMenuPromptsForANewVersionGreetingTheMember()
        {
            // A served version of 2.7 makes Menu_Home show the update prompt, which greets the
            // member by name.
            Store.SystemSettings["AppCurrentVersion"] = "2.7";
            StartSignedIn();
            WaitFor<HomeTabPage>();

            StandInPlatform.Run(() => Tap(Named<View>(Md.Master, "Menu_Home")));
            var prompt = WaitFor<PromptNewUpdate>();
            Assert.StartsWith("Hi Tan Mei Ling,", Named<Label>(prompt, "Lbl_PageDesc").Text);

            Click(prompt, "Btn_Close");
            WaitFor<HomeTabPage>();
        }

        [Fact]
        public void NoUpdatePromptBelowVersionTwoWhenEmptyOrOffTheHomeTab()
        {
            // Versions below 2, an empty version, or a stored tab other than Home must not show
            // the prompt. Settle runs before the check so that a prompt raised after the home tab
            // appears would still be caught.
            foreach (var (version, tab) in new[] { ("1.9", "Home"), ("", "Home"), ("2", "Me") })
            {
                Store.SystemSettings["AppCurrentVersion"] = version;
                Settings.TabViewSelected = tab;
                StartSignedIn();
                WaitFor<HomeTabPage>();
                Settle();
                Assert.True(Screen is HomeTabPage, "version '" + version + "' on " + tab + " opened " + StandInPlatform.Describe(Screen));
            }
        }
    }
}
