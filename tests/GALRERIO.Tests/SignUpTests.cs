/*
 * Takes the three-step sign-up flow from the launch pages to a signed-in menu. The flow is
 * registration answers, then the SMS code, then personal details, then choosing a password.
 * OpenSignUp reaches the registration page from a fresh start. Fill and FillDetails set every
 * field through StandInPlatform.Run before the button click, and SignIn checks the resulting
 * member, settings and password storage. AlertOn counts alerts before a click and returns the
 * first new one as "Title: Message", so each refusal can be matched even after earlier alerts. The
 * tests cover an existing patient, a new member, the terms link, and the refusals the server and
 * app give at each step.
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
    public class SignUpTests : AppTest
    {
        [Fact]
        public void ExistingPatientSignsUpWithTheTextedActivationCode()
        {
            var register = OpenSignUp();
            Fill(register, "Yes", "MyKad", "880808-08-8888", "0191112222");
            Click(register, "Btn_Next");

            var code = WaitFor<RegisterPageGetVerificationCode>();
            // Single finds the SMS sent to this mobile number and fails if none or several were
            // sent.
            Type(code, "Entry_VerificationCode", Store.Sms.Single(s => s.Number == "0191112222").Code);
            Click(code, "Btn_NextVerifyCode");
            FillDetails(WaitFor<RegisterPageSignUpDetail>(), "Siti Aminah");

            SignIn(WaitFor<RegisterPageSignUpLogin>(), "Secret1!", "Siti Aminah");
            var member = Store.Members.Single(m => m.ICPassportNumber == "880808-08-8888");
            // An existing patient gets the segment, MRN, religion and employer that the store
            // already holds for that IC, not values typed in the form.
            Assert.Equal(("Yes", "FRC Member", "MRN200451", "Islam", "Government Sector"), (member.IsExistingPatient, member.MemberSegment, member.MRNNo, member.Religion, member.OccupationCompany));
            // The MRN is also kept in Settings after the sign-in.
            Assert.Equal("MRN200451", Settings.MRNNo);
        }

        [Fact]
        public void NewMemberSignsUpWithTheTextedMembershipCode()
        {
            var register = OpenSignUp();
            Fill(register, "No", "Passport", "P5551234", "0112223333");
            Click(register, "Btn_Next");

            var code = WaitFor<RegisterPageGetVerificationCode>();
            Type(code, "Entry_VerificationCode", Store.Sms.Single(s => s.Number == "0112223333").Code);
            Click(code, "Btn_NextVerifyCode");
            FillDetails(WaitFor<RegisterPageSignUpDetail>(), "Ahmad Faiz");

            SignIn(WaitFor<RegisterPageSignUpLogin>(), "Secret1!", "Ahmad Faiz");
            var member = Store.Members.Single(m => m.ICPassportNumber == "P5551234");
            // A new member gets an empty MRN and keeps the mobile number given at registration.
            Assert.Equal(("No", "", "0112223333"), (member.IsExistingPatient, member.MRNNo, member.MobileNo));
        }

        [Fact]
        public void TermsAndConditionsOpensTheServedPage()
        {
            var register = OpenSignUp();
            StandInPlatform.Run(() => Tap(Named<Label>(register, "Lbl_TermsAndConditions")));
            // The opened URI is the served TnCURL setting with the terms page name appended, and
            // exactly one URI must have been opened.
            Assert.Equal(Store.SystemSettings["TnCURL"] + "RalsaLioTnC.aspx", StandInPlatform.OpenedUris.Single());
        }

        [Fact]
        public void RegistrationAnswersGiveTheirAlerts()
        {
            var register = OpenSignUp();
            Fill(register, "Yes", "MyKad", "880808-08-8888", "0191112222", "Disagree");
            // A disagree answer or an empty mobile number is refused before any SMS is sent, as
            // the empty Sms check after these two shows.
            Assert.Contains("read and agree", AlertOn(register));
            Fill(register, "Yes", "MyKad", "880808-08-8888", "", "Agree");
            Assert.Contains("'Mobile Number'", AlertOn(register));
            Assert.Empty(Store.Sms);

            Fill(register, "Yes", "MyKad", "990909-09-9999", "0191112222");
            Assert.Contains("not identify as existing Patient", AlertOn(register));
            Fill(register, "Yes", "MyKad", MemberIC, "0123456789");
            Assert.Contains("already activated", AlertOn(register));
            Fill(register, "Yes", "MyKad", "770707-07-7777", "0190000000");
            // The same mismatching answer is refused five times; the sixth attempt gets the "more
            // than 5 times" lockout message instead.
            for (int i = 0; i < 5; i++) Assert.Contains("not match with our record", AlertOn(register));
            Assert.Contains("more than 5 times", AlertOn(register));

            Fill(register, "No", "Passport", "K98765432", "0118889999");
            Assert.Contains("already registered", AlertOn(register));
            Fill(register, "No", "Passport", "P7778888", "0191112222");
            // The new-member path keeps its own attempt count for a mobile number that is already
            // in use, with the same limit of five.
            for (int i = 0; i < 5; i++) Assert.Contains("mobile number had been used", AlertOn(register));
            Assert.Contains("more than 5 times", AlertOn(register));
            // None of the refusals sent an SMS.
            Assert.Empty(Store.Sms);
        }

        [Fact]
        public void WrongCodeAndWeakPasswordGiveTheirAlerts()
        {
            var register = OpenSignUp();
            Fill(register, "Yes", "MyKad", "770707-07-7777", "0163334444");
            Click(register, "Btn_Next");
            var code = WaitFor<RegisterPageGetVerificationCode>();
            var sent = Store.Sms.Single().Code;
            // Types a code that is always different from the one sent: 111111 when the SMS holds
            // 000000, otherwise 000000.
            Type(code, "Entry_VerificationCode", sent == "000000" ? "111111" : "000000");
            Assert.Equal("Invalid Activation Code: Please enter the correct 'Activation Code' you received in SMS", AlertOn(code, "Btn_NextVerifyCode"));
            Assert.Same(code, Screen);

            Type(code, "Entry_VerificationCode", sent);
            Click(code, "Btn_NextVerifyCode");
            FillDetails(WaitFor<RegisterPageSignUpDetail>(), "Raj Kumar");
            var login = WaitFor<RegisterPageSignUpLogin>();
            Type(login, "Entry_Password", "secret");
            Type(login, "Entry_ConfirmPassword", "secret");
            // A lowercase password with no digit or symbol is refused with one alert that lists
            // every rule it breaks.
            Assert.Equal("Login denied: Passwords must have at least one non letter or digit character. Passwords must have at least one digit ('0'-'9'). Passwords must have at least one uppercase ('A'-'Z').", AlertOn(login, "Btn_Signin"));
            Type(login, "Entry_Password", "Secret1!");
            // With the password now valid, the still-weak confirmation gives the mismatch message.
            Assert.Equal("Login denied: The password and confirmation password do not match.", AlertOn(login, "Btn_Signin"));
            // After these refusals no login account exists for the IC, and the page stays on
            // screen.
            Assert.False(Store.LoginAccounts.ContainsKey("770707-07-7777"));
            Assert.Same(login, Screen);

            Unreachable(u => u.AbsolutePath == "/Token");
            Type(login, "Entry_ConfirmPassword", "Secret1!");
            // Blocking /Token turns the sign-in into a connection error, and the activity
            // indicator must be stopped afterwards.
            Assert.StartsWith("Login denied: Connection refused", AlertOn(login, "Btn_Signin"));
            Assert.False(Named<ActivityIndicator>(login, "ActIndicator").IsRunning);
            Assert.Same(login, Screen);
        }

        RegisterPage OpenSignUp()
        {
            Start();
            Click(WaitFor<LaunchPageIntro>(), "Btn_Next");
            Click(WaitFor<LaunchPage>(), "Btn_SingUp");
            var register = WaitFor<RegisterPage>();
            // Settle lets the registration page finish its startup work before Fill sets its
            // pickers.
            Settle();
            return register;
        }

        /// <summary>
        /// Fill sets all fields in one run and always uses the same email. The agree answer
        /// defaults to "Agree", so only the terms test passes "Disagree".
        /// </summary>
        void Fill(RegisterPage page, string patient, string idType, string ic, string mobile, string agree = "Agree") => StandInPlatform.Run(() =>
        {
            Named<Picker>(page, "Picker_IsExistingPatient").SelectedItem = patient;
            Named<Picker>(page, "Picker_IdentificationType").SelectedItem = idType;
            Named<Entry>(page, "Entry_ICPassportNumber").Text = ic;
            Named<Entry>(page, "Entry_MobileNo").Text = mobile;
            Named<Entry>(page, "Entry_Email").Text = "me@mail.example";
            Named<Picker>(page, "Picker_ReadAgreedTnC").SelectedItem = agree;
        });

        void FillDetails(RegisterPageSignUpDetail page, string name)
        {
            StandInPlatform.Run(() =>
            {
                // Every detail picker takes its first item, so the details step never depends on
                // which choices the store offers.
                foreach (var picker in new[] { "Picker_Salutation", "Picker_Gender", "Picker_MaritalStatus", "Picker_Religion", "Picker_Race", "Picker_Nationality", "Picker_State", "Picker_EmploymentOccupation", "Picker_CompanyList" })
                    Named<Picker>(page, picker).SelectedIndex = 0;
                foreach (var (entry, text) in new[] { ("Entry_MemberName", name), ("Entry_Address1", "1, Jalan Satu"), ("Entry_Postcode", "50000"), ("Entry_City", "Kuala Lumpur"), ("Entry_Occupation", "Teacher") })
                    Named<Entry>(page, entry).Text = text;
                Named<DatePicker>(page, "DatePicker_DOB").Date = new DateTime(1988, 8, 8);
            });
            Click(page, "Btn_Confirm");
        }

        void SignIn(RegisterPageSignUpLogin page, string password, string name)
        {
            Type(page, "Entry_Password", password);
            Type(page, "Entry_ConfirmPassword", password);
            Click(page, "Btn_Signin");
            WaitUntil(() => App.MainPage is MasterDetail, "MasterDetail");
            Assert.Equal(name, Named<Label>(((MasterDetail)App.MainPage).Master, "Lbl_MemberName").Text);
            // The store records the password for the signed-in username;
            // AssertPasswordKeptAsHashOnly then checks how the app itself kept it.
            Assert.Equal(password, Store.LoginAccounts[Settings.Username]);
            AssertPasswordKeptAsHashOnly(password);
        }

        string AlertOn(Page page, string button = "Btn_Next")
        {
            var n = StandInPlatform.Alerts.Count;
            Click(page, button);
            WaitUntil(() => StandInPlatform.Alerts.Count > n, "an alert after " + button);
            // Reading index n instead of the last alert returns the alert caused by this click
            // even if more follow.
            var a = StandInPlatform.Alerts[n];
            return a.Title + ": " + a.Message;
        }
    }
}
