/*
 * Tests sign-in, refused sign-ins and sign-out, reaching the login page through the intro and
 * launch pages as a new member does. SignInTest holds the shared steps: OpenLogin starts the app
 * and clicks through to the login page, LogIn types the credentials and presses sign in without
 * waiting, and Menu reads the side menu of the MasterDetail that a successful login installs. Menu
 * only works once App.MainPage is a MasterDetail, so tests wait for that first.
 */
using System;
using System.Linq;
using FormsPlatform;
using GALRERIO.Helpers;
using GALRERIO.Views;
using GALRERIO.Views.Menu;
using Xamarin.Forms;
using Xunit;

namespace GALRERIO.Tests
{
    /// <summary>Starts the app and walks from the intro to the login page, as a member does.</summary>
    public abstract class SignInTest : AppTest
    {
        protected LoginPage OpenLogin()
        {
            Start();
            Click(WaitFor<LaunchPageIntro>(), "Btn_Next");
            Click(WaitFor<LaunchPage>(), "Btn_Login");
            return WaitFor<LoginPage>();
        }

        /// <summary>
        /// Returns right after the click, so callers can check the busy state before the result
        /// arrives.
        /// </summary>
        protected void LogIn(LoginPage login, string ic, string password)
        {
            Type(login, "Entry_Username", ic);
            Type(login, "Entry_Password", password);
            Click(login, "Btn_Signin");
        }

        /// <summary>
        /// Throws InvalidCastException while the main page is not yet a MasterDetail.
        /// </summary>
        protected MasterPage Menu => (MasterPage)((MasterDetail)App.MainPage).Master;
    }

    public class LoginTests : SignInTest
    {
        /// <summary>
        /// Right after the click the button is disabled and the indicator runs. Once the menu
        /// shows, the stored token must map back to the first member and expire more than 13 days
        /// ahead.
        /// </summary>
        [Fact]
        public void LogInStoresTheTokenAndOpensTheMenuWithNameAndID()
        {
            var login = OpenLogin();
            LogIn(login, MemberIC, MemberPassword);
            Assert.False(Named<Button>(login, "Btn_Signin").IsEnabled);
            Assert.True(Named<ActivityIndicator>(login, "ActIndicator").IsRunning);

            WaitUntil(() => App.MainPage is MasterDetail, "MasterDetail");
            Assert.Equal("Tan Mei Ling", Named<Label>(Menu, "Lbl_MemberName").Text);
            Assert.Equal(MemberIC, Named<Label>(Menu, "Lbl_MemberNRIC").Text);
            Assert.Same(Store.Members[0], Store.MemberOfToken("Bearer " + Settings.AccessToken));
            Assert.True(Settings.AccessTokenExpiration > DateTime.UtcNow.AddDays(13));
            Assert.Equal(("MRN100231", "FRC Member"), (Settings.MRNNo, Settings.MemberSegment));
            AssertPasswordKeptAsHashOnly(MemberPassword);
        }

        [Fact]
        public void EmptyFieldsAndWrongPasswordAreRefusedAndGPMemberGetsTheMMCNo()
        {
            var login = OpenLogin();
            LogIn(login, MemberIC, "");
            WaitForAlert("Login Failed, empty Username or Password");
            LogIn(login, "", MemberPassword);
            // Alerts accumulate, so their count tells when each new refusal has been shown.
            WaitUntil(() => StandInPlatform.Alerts.Count == 2, "the second empty-field alert");

            LogIn(login, MemberIC, "wrong");
            WaitUntil(() => StandInPlatform.Alerts.Count == 3, "the login denied alert");
            Assert.Equal(("Login denied", "The user name or password is incorrect."), (StandInPlatform.Alerts[2].Title, StandInPlatform.Alerts[2].Message));
            // A refused login enables the button again, stops the indicator, leaves the token
            // empty and keeps the same login page on screen.
            Assert.True(Named<Button>(login, "Btn_Signin").IsEnabled);
            Assert.False(Named<ActivityIndicator>(login, "ActIndicator").IsRunning);
            Assert.Equal("", Settings.AccessToken);
            Assert.Same(login, Screen);

            var gp = Store.Profile(Store.Members[0]);
            (gp.ICPassportNumber, gp.MemberSegment, gp.LockedUser, gp.Field3) = ("800101-01-0101", "GP", "Y", "MMC54321");
            Store.Members.Add(gp);
            Store.LoginAccounts["800101-01-0101"] = MemberPassword;
            LogIn(login, "800101-01-0101", MemberPassword);
            WaitUntil(() => App.MainPage is MasterDetail, "MasterDetail for the GP member");
            Assert.Equal("MMC54321", Settings.MRNNo);
        }

        [Fact]
        public void LogOutClearsTheMemberAndOpensLaunchPageThenARestartShowsTheIntro()
        {
            StartSignedIn();
            WaitUntil(() => App.MainPage is MasterDetail, "MasterDetail");
            Click(Menu, "Lbl_Logout");

            // Logout empties the token, name and segment and shows LaunchPage; a restart after
            // that goes back to the intro.
            WaitFor<LaunchPage>();
            Assert.Equal(("", "", ""), (Settings.AccessToken, Settings.MemberName, Settings.MemberSegment));
            Start();
            WaitFor<LaunchPageIntro>();
        }
    }
}
