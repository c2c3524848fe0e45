/*
 * Checks what the app shows on launch depending on the stored token, the served content and the
 * connection state. Start begins a fresh launch, and WaitFor waits for the page that should
 * appear. Store.Content, Settings and CrossConnectivity are changed between launches to pick each
 * path: the intro page, the launch page with its login and sign-up buttons, or the menu and its
 * no-connection page. Settings carry over between Start calls, so tests that launch more than once
 * restore the values that earlier launches change.
 */
using System;
using FormsPlatform;
using GALRERIO.Helpers;
using GALRERIO.Views;
using GALRERIO.Views.Menu;
using Plugin.Connectivity;
using Xamarin.Forms;
using Xunit;

namespace GALRERIO.Tests
{
    public class StartTests : AppTest
    {
        [Fact]
        public void NewInstallStartsOnTheIntroWithTheServedText()
        {
            Start();

            var intro = WaitFor<LaunchPageIntro>();
            WaitUntil(() => Named<Label>(intro, "lblIntroduction").Text == Store.Content["RalsaLioIntroductionDesc"], "the intro text");
            // A successful content fetch on the first launch also sets Settings.WebAPIURL to
            // BaseUrl.
            Assert.Equal(BaseUrl, Settings.WebAPIURL);
        }

        [Fact]
        public void UnreachableContentHostsLeaveTheAddressUnsetUntilALaterLaunchPageFetchesIt()
        {
            // While hosts ending in ".example" are unreachable, the intro still opens, but leaving
            // it sets no API address.
            Unreachable(u => u.Host.EndsWith(".example"));
            Start();
            var intro = WaitFor<LaunchPageIntro>();
            Click(intro, "Btn_Next");
            WaitFor<LaunchPage>();
            Assert.True(string.IsNullOrEmpty(Settings.WebAPIURL));

            // Passing null lifts the block. Going back and pressing Next again fetches the address
            // on this later visit.
            Unreachable(null);
            StandInPlatform.Run(() => intro.Navigation.PopAsync());
            Click(WaitFor<LaunchPageIntro>(), "Btn_Next");
            WaitFor<LaunchPage>();
            Assert.Equal(BaseUrl, Settings.WebAPIURL);
        }

        [Fact]
        public void StoredTokenOpensTheMenuUnlessExpiredAndOfflineOpensNoConnectionUntilReloadOnline()
        {
            StartSignedIn();
            WaitUntil(() => App.MainPage is MasterDetail && Screen is HomeTabPage, "MasterDetail with the home tabs");
            var expires = Settings.AccessTokenExpiration;
            var token = Settings.AccessToken;

            // An expired token sends the launch to the intro instead of the menu.
            Settings.AccessTokenExpiration = DateTime.UtcNow.AddMinutes(-1);
            Start();
            WaitFor<LaunchPageIntro>();

            Settings.AccessTokenExpiration = expires;
            // With a valid expiration, an empty member segment still sends the launch to the
            // intro.
            Settings.MemberSegment = "";
            Start();
            WaitFor<LaunchPageIntro>();

            // The token and segment are restored to the values saved before the rejected launches,
            // so only the connection state decides the next launch.
            Settings.AccessToken = token;
            Settings.MemberSegment = "FRC Member";
            CrossConnectivity.Current.IsConnected = false;
            Start();
            var offline = WaitFor<NoDataConnection>();
            // While offline, the no-connection page is shown inside the MasterDetail rather than
            // replacing it.
            Assert.IsType<MasterDetail>(App.MainPage);
            Click(offline, "Btn_Reload");
            // Reload while still offline shows an alert and keeps the same page.
            WaitForAlert("Still no internet connection");
            Assert.Same(offline, Screen);

            CrossConnectivity.Current.IsConnected = true;
            Click(offline, "Btn_Reload");
            WaitUntil(() => App.MainPage is MasterDetail && Screen is HomeTabPage, "MasterDetail after reload");
        }

        [Fact]
        public void IntroNextOpensLaunchPageWhoseButtonsOpenLoginAndSignUp()
        {
            Start();
            Click(WaitFor<LaunchPageIntro>(), "Btn_Next");
            var launch = WaitFor<LaunchPage>();

            Click(launch, "Btn_Login");
            WaitFor<LoginPage>();
            StandInPlatform.Run(() => launch.Navigation.PopAsync());
            WaitFor<LaunchPage>();

            Click(launch, "Btn_SingUp");
            var register = WaitFor<RegisterPage>();
            // The registration page opens with the member segment already filled in as "FRC
            // Member".
            Assert.Equal("FRC Member", Named<Entry>(register, "Entry_MemberSegment").Text);
        }

        [Fact]
        public void AccessSettingOffKeepsTheIntroWithTheNotice()
        {
            // With the access setting served as "OFF", Next shows the notice and leaves the intro
            // on screen.
            Store.Content["RalsaLioAccessSetting"] = "OFF";
            Start();
            var intro = WaitFor<LaunchPageIntro>();

            Click(intro, "Btn_Next");
            WaitForAlert("RalsaLio App will be available soon, please stay tuned with us.");
            Settle();
            Assert.Same(intro, Screen);
        }
    }
}
