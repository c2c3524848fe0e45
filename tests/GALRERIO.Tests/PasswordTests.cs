/*
 * Covers resetting a password through the forgot-password flow, reached either from the login page
 * or from the menu. OpenForgotPassword, Submit and Reset chain into one path: the login label
 * opens the request page, submitting an IC sends an SMS code, and entering that code with
 * NewPassword finishes the reset. Reset returns the main page as it was before the submit.
 * AssertSignedInWithTheNewPasswordOnly uses that page to require a fresh MasterDetail, and then
 * checks that the old password no longer gets a token.
 */
using System.Linq;
using FormsPlatform;
using GALRERIO.Helpers;
using GALRERIO.Views;
using GALRERIO.Views.Menu;
using Xamarin.Forms;
using Xunit;

namespace GALRERIO.Tests
{
    public class PasswordTests : SignInTest
    {
        const string NewPassword = "N3wPass#";

        UserForgotPassword OpenForgotPassword()
        {
            // OpenLogin comes from SignInTest, so the flow always starts from the login page.
            var login = OpenLogin();
            StandInPlatform.Run(() => Tap(Named<Label>(login, "Lbl_ForgotPassword")));
            return WaitFor<UserForgotPassword>();
        }

        UserForgotPasswordReset Submit(UserForgotPassword page, string ic)
        {
            Type(page, "Entry_Username", ic);
            Click(page, "Btn_Submit");
            return WaitFor<UserForgotPasswordReset>();
        }

        Page Reset(UserForgotPasswordReset page, string code)
        {
            // Taken before the click so the caller can tell a newly built main page apart from one
            // that already existed.
            var before = App.MainPage;
            Type(page, "Entry_PasswordResetCode", code);
            Type(page, "Entry_Password", NewPassword);
            Type(page, "Entry_ConfirmPassword", NewPassword);
            Click(page, "Btn_Submit");
            return before;
        }

        void AssertSignedInWithTheNewPasswordOnly(Page before)
        {
            // Comparing with the earlier page fails the wait when the test started already signed
            // in and no new sign-in happened.
            WaitUntil(() => App.MainPage is MasterDetail && App.MainPage != before, "a new MasterDetail");
            // The stored access token must resolve to the first member, so the sign-in used the
            // reset account's own token.
            Assert.Same(Store.Members[0], Store.MemberOfToken("Bearer " + Settings.AccessToken));
            AssertPasswordKeptAsHashOnly(NewPassword);
            // IssueToken returning null for the old password proves the reset replaced it rather
            // than adding a second credential.
            Assert.Null(Store.IssueToken(MemberIC, MemberPassword));
            Assert.NotNull(Store.IssueToken(MemberIC, NewPassword));
        }

        [Fact]
        public void ForgotPasswordResetsWithTheSmsCodeAndSignsIn()
        {
            var reset = Submit(OpenForgotPassword(), MemberIC);
            // The last SMS in the store is the one the submit just sent, and its code is what
            // Reset types.
            var sms = Store.Sms.Last();
            Assert.Equal("0123456789", sms.Number);

            AssertSignedInWithTheNewPasswordOnly(Reset(reset, sms.Code));
            Assert.Equal("Tan Mei Ling", Named<Label>(Menu, "Lbl_MemberName").Text);
        }

        [Fact]
        public void ChangePasswordFromTheMenuResetsForTheSignedInMember()
        {
            StartSignedIn();
            WaitUntil(() => App.MainPage is MasterDetail, "MasterDetail");
            StandInPlatform.Run(() => Tap(Named<View>(Menu, "Menu_ChangePassword")));
            var reset = Submit(WaitFor<UserForgotPassword>(), MemberIC);

            AssertSignedInWithTheNewPasswordOnly(Reset(reset, Store.Sms.Last().Code));
        }

        [Fact]
        public void UnknownInactiveAndWrongCodeAreRefusedAndCancelReturnsToTheFirstPage()
        {
            // Both refusals happen on the same page, and no SMS may be sent before a valid, active
            // IC is given.
            var page = OpenForgotPassword();
            Type(page, "Entry_Username", "000000-00-0000");
            Click(page, "Btn_Submit");
            WaitForAlert("Please enter your valid NRIC / Passport No then try again.");
            Type(page, "Entry_Username", "850505-10-1234");
            Click(page, "Btn_Submit");
            WaitForAlert("Your account are in Inactive status, reset password denied.");
            Assert.Same(page, Screen);
            Assert.Empty(Store.Sms);

            var reset = Submit(page, MemberIC);
            // Picks a six-digit code that is always different from the one sent: if the SMS code
            // is 000000 it types 111111, otherwise 000000.
            Reset(reset, Store.Sms.Last().Code == "000000" ? "111111" : "000000");
            WaitForAlert("Please enter the correct 'Password Reset Code' you received in SMS");
            // After a wrong code the original password still issues a token, so nothing was
            // changed.
            Assert.NotNull(Store.IssueToken(MemberIC, MemberPassword));

            // The reset itself is accepted, but the sign-in it triggers hits the blocked /Token
            // path, so the alert carries the connection error.
            Unreachable(u => u.AbsolutePath == "/Token");
            Reset(reset, Store.Sms.Last().Code);
            WaitForAlert("Connection refused");
            // Waiting for the activity indicator to stop shows the busy overlay is cleared after
            // the failure.
            WaitUntil(() => !Named<ActivityIndicator>(reset, "ActIndicator").IsRunning, "the overlay hidden");
            Assert.Same(reset, Screen);

            Click(reset, "Btn_Cancel");
            WaitFor<LaunchPageIntro>();
        }
    }
}
