/*
 * Drives the doctor-appointment flow through the app's pages as a signed-in member would, then
 * checks both the alerts shown and the appointments recorded in Store. Each test reaches a
 * NewAppointment page by choosing a specialty and then a doctor from a list, waits until the
 * patient picker preselects the expected person, fills the date, session and payment pickers, and
 * presses save. Every UI change goes through StandInPlatform.Run, and every read of data that
 * loads later is wrapped in WaitUntil, so list items and picker options are polled instead of
 * assumed present. The order of steps matters because each helper expects the page the previous
 * one left on screen.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using FormsPlatform;
using GALRERIO.Views;
using Syncfusion.XForms.TabView;
using Xamarin.Forms;
using Xunit;

namespace GALRERIO.Tests
{
    public class BookingTests : AppTest
    {
        /// <summary>
        /// Covers two booking routes in one run. The first goes by specialty with self-paying and
        /// should end on the My Appointment tab (index 1) with the appointment Registered. The
        /// second goes by search in the all-doctors list with insurance and should open the
        /// document page and leave the appointment Pending.
        /// </summary>
        [Fact]
        public void MemberBooksByNameAndBySpecialtyAsSelfPayingAndInsurance()
        {
            StartSignedIn();
            var specialties = OpenSpecialties();
            Choose(specialties, "Cardiology");
            var doctors = WaitFor<DoctorList>();
            Assert.Equal("Cardiology", Named<Label>(doctors, "Lbl_Specialties").Text);
            // The two cardiologists must arrive in exactly this order, so any change in the list's
            // sorting fails here.
            WaitUntil(() => Items(doctors).Select(d => Prop(d, "DoctorName")).SequenceEqual(new[] { "Dr. Aminah binti Yusof", "Dr. Daniel Lee Chong Wei" }), "the cardiologists");
            var page = Doctor(doctors, "Dr. Daniel Lee Chong Wei", MemberIC);
            Assert.Equal("Cardiology", Named<Label>(page, "Lbl_Specialties").Text);
            var patient = Named<Picker>(page, "Picker_ICPassportNumber");
            // The picker item combines the member's name and IC, and the booking page is expected
            // to have selected it already.
            Assert.Equal("Tan Mei Ling (900101-14-5678)", patient.Items[patient.SelectedIndex]);
            // Fill returns the chosen date item, so its CalendarDate can later be compared with
            // the stored appointment.
            var date = Fill(page, "Self-paying");
            Click(page, "Btn_SaveAppointment");

            WaitForAlert("Appointment successfully made");
            WaitUntil(() => Screen is HomeTabPage home && Named<SfTabView>(home, "tabView").SelectedIndex == 1, "the My Appointment tab");
            // Last() relies on a new booking being appended to the end of Store.Appointments.
            var booked = Store.Appointments.Last();
            // date is dynamic, so the cast gives the expected tuple a concrete DateTime? element
            // to line up with AppointmentDate.
            Assert.Equal((MemberIC, "Dr. Daniel Lee Chong Wei", (DateTime?)date.CalendarDate, "Self-paying", "Registered"),
                (booked.ICPassportNumber, booked.DoctorName, booked.AppointmentDate, booked.PaymentType, booked.CSARegisterStatus));

            specialties = OpenSpecialties();
            // The tutorial tile should hand its link to the platform, which records it in
            // OpenedUris, instead of navigating inside the app.
            StandInPlatform.Run(() => Tap(Named<View>(specialties, "SL_Tutorial")));
            Assert.Contains("http://tutorial.example:7300/IP/tAppTutorialDoctorAppt.aspx", StandInPlatform.OpenedUris);
            StandInPlatform.Run(() => Tap(Named<View>(specialties, "SL_ViewAllDoctors")));
            var all = WaitFor<DoctorListAll>();
            WaitUntil(() => Items(all).Count() == Store.Doctors.Count, "every doctor");
            // Typing alone does not filter; the search label must be tapped, and the wait then
            // polls until the list length matches the expected count.
            void Search(string text, int count)
            {
                Type(all, "Entry_DoctorName", text);
                StandInPlatform.Run(() => Tap(Named<Label>(all, "Lbl_SearchDoctorName")));
                WaitUntil(() => Items(all).Count() == count, count + " doctors found by '" + text + "'");
            }
            // Searching, clearing and searching again checks that an empty search restores every
            // doctor and that the filter can be applied again. The lower-case text still finds one
            // doctor, so the match ignores case.
            Search("wong", 1);
            Search("", Store.Doctors.Count);
            Search("wong", 1);
            page = Doctor(all, "Dr. Wong Siew Ling", MemberIC);
            Fill(page, "Insurance");
            Click(page, "Btn_SaveAppointment");

            // Insurance bookings open the document page before the claim alert appears.
            WaitFor<MyAppointmentDocs>();
            WaitForAlert("For insurance claim");
            booked = Store.Appointments.Last();
            Assert.Equal(("Dr. Wong Siew Ling", "Insurance", "Pending"), (booked.DoctorName, booked.PaymentType, booked.CSARegisterStatus));
        }

        /// <summary>
        /// Presses save after each single step so that each validation message is seen in turn. The
        /// pickers are checked first, then the patient's NRIC image, then next of kin, then profile
        /// details, and none of these refusals may add an appointment.
        /// </summary>
        [Fact]
        public void SaveChecksTheChoicesAndTheNewPatientsRecordsFirst()
        {
            StartSignedIn("A12345678");
            var member = Store.Members.First(m => m.ICPassportNumber == "A12345678");
            var count = Store.Appointments.Count;
            var page = OpenBooking("Cardiology", "Dr. Daniel Lee Chong Wei", "A12345678");
            // Index -1 clears the patient picker; Pick's wait passes at once, because Count > -1
            // always holds.
            Pick(page, "Picker_ICPassportNumber", -1);
            Save(page, "Please select 'Patient NRIC / Passport No'");
            Pick(page, "Picker_ICPassportNumber", 0);
            Save(page, "Please select 'Appointment Date'");
            Pick(page, "Picker_AppointmentDate", 0);
            Save(page, "Please select 'Appointment Time'");
            Pick(page, "Picker_AppointmentSession", 0);
            Save(page, "Please select 'Self-paying or Insurance?'");
            Pick(page, "Picker_PaymentType", 0);
            Save(page, "Please upload your NRIC/Passport in 'My Profile'");

            // Each missing record is added straight into Store, and the booking page is reopened
            // so the next save runs on a freshly loaded page.
            member.Attachment1 = new Uri(BaseUrl + "Files/nric.jpg");
            page = Reopen(page, "Dr. Daniel Lee Chong Wei", "A12345678");
            Fill(page, "Self-paying");
            Save(page, "Please save your Next of Kin");

            member.NokICPassportNumber = "860606-14-1111";
            page = Reopen(page, "Dr. Daniel Lee Chong Wei", "A12345678");
            Fill(page, "Self-paying");
            Save(page, "Please save your 'Religion'/'Occupation'/'Company Name' in 'My Profile'");
            Assert.Equal(count, Store.Appointments.Count);
        }

        /// <summary>
        /// Books once, goes back to the same page and saves again to get the same-day refusal. Then
        /// it picks the second date and moves Store.Clock one day past it, so the chosen session is
        /// already over.
        /// </summary>
        [Fact]
        public void TheServerRefusesASecondBookingOfTheDayAndAPassedSession()
        {
            StartSignedIn();
            var count = Store.Appointments.Count;
            var page = OpenBooking("Paediatrics", "Dr. Wong Siew Ling", MemberIC);
            var date = Fill(page, "Insurance");
            Click(page, "Btn_SaveAppointment");
            WaitFor<MyAppointmentDocs>();
            // Closing the modal document page should uncover the very same NewAppointment
            // instance, which Assert.Same checks.
            StandInPlatform.Run(() => App.MainPage.Navigation.PopModalAsync());
            Assert.Same(page, WaitFor<NewAppointment>());
            Save(page, "Appointment already made");

            Pick(page, "Picker_AppointmentDate", 1);
            Pick(page, "Picker_AppointmentSession", 0);
            // CalendarDate is read through dynamic because the test never names the picker items'
            // type. Adding one day puts the clock past the whole chosen day; for example, picking
            // day D sets the clock to D + 1.
            var later = ((DateTime)((dynamic)Named<Picker>(page, "Picker_AppointmentDate").SelectedItem).CalendarDate).AddDays(1);
            Store.Clock = () => later;
            Save(page, "Appointment time over");
            // Only the first booking was stored, so the count grows by exactly one.
            Assert.Equal(count + 1, Store.Appointments.Count);
        }

        NewAppointment OpenBooking(string specialty, string doctor, string patient)
        {
            Choose(OpenSpecialties(), specialty);
            return Doctor(WaitFor<DoctorList>(), doctor, patient);
        }

        /// <summary>
        /// Pops back to the specialty's doctor list and opens the same doctor again.
        /// </summary>
        NewAppointment Reopen(NewAppointment page, string doctor, string patient)
        {
            StandInPlatform.Run(() => page.Navigation.PopAsync());
            return Doctor(WaitFor<DoctorList>(), doctor, patient);
        }

        // Opens the booking for the doctor; the patient picker holds the member once the list arrives.
        NewAppointment Doctor(Page list, string doctor, string patient)
        {
            Choose(list, doctor);
            var page = WaitFor<NewAppointment>();
            // Compares the selected item's ICPassportNumber, read by reflection, so the wait also
            // covers the picker still being empty.
            WaitUntil(() => Prop(Named<Picker>(page, "Picker_ICPassportNumber").SelectedItem, "ICPassportNumber") == patient, "the member as patient");
            return page;
        }

        /// <summary>
        /// The alert text is the only check, so this helper serves refusals and successes alike.
        /// </summary>
        void Save(NewAppointment page, string alert)
        {
            Click(page, "Btn_SaveAppointment");
            WaitForAlert(alert);
        }

        DoctorListSpecialties OpenSpecialties()
        {
            var home = WaitFor<HomeTabPage>();
            // The first child of SL_HomeTab holds the home content view, which contains the
            // appointment tile.
            StandInPlatform.Run(() => Tap(Named<View>(Named<StackLayout>(home, "SL_HomeTab").Children[0], "SLDoctorAppointment")));
            return WaitFor<DoctorListSpecialties>();
        }

        /// <summary>
        /// Some list pages name their ListView "ListView" and others nest it in "ListViewStack".
        /// The name is tried first; otherwise the first ListView child of the stack is taken.
        /// </summary>
        static ListView List(Page page) => page.FindByName("ListView") as ListView ?? Named<StackLayout>(page, "ListViewStack").Children.OfType<ListView>().First();

        /// <summary>
        /// Gives an empty sequence while ItemsSource is null or not enumerable, so waits can poll
        /// before the data arrives.
        /// </summary>
        static IEnumerable<object> Items(Page page) => (List(page).ItemsSource as IEnumerable)?.Cast<object>() ?? Enumerable.Empty<object>();

        /// <summary>
        /// Returns null when the item, the property or its value is null, so items of any type can
        /// be matched by text without throwing.
        /// </summary>
        static string Prop(object item, string name) => item?.GetType().GetProperty(name)?.GetValue(item)?.ToString();

        void Choose(Page page, string text)
        {
            // Waits until the item appears, then selects it by setting SelectedItem, which the
            // page must handle like a tap.
            WaitUntil(() => Items(page).Any(i => Shows(i, text)), text + " in the list");
            StandInPlatform.Run(() => List(page).SelectedItem = Items(page).First(i => Shows(i, text)));
        }

        /// <summary>
        /// One matcher serves both doctor lists and specialty lists by checking either property.
        /// </summary>
        static bool Shows(object item, string text) => Prop(item, "DoctorName") == text || Prop(item, "Specialties") == text;

        dynamic Fill(NewAppointment page, string payment)
        {
            // Always takes the first date and the first session; the payment is set by its text
            // value.
            Pick(page, "Picker_AppointmentDate", 0);
            Pick(page, "Picker_AppointmentSession", 0);
            StandInPlatform.Run(() => Named<Picker>(page, "Picker_PaymentType").SelectedItem = payment);
            return Named<Picker>(page, "Picker_AppointmentDate").SelectedItem;
        }

        void Pick(Page page, string name, int index)
        {
            var picker = Named<Picker>(page, name);
            // Options load after the page appears, so this waits until the picker holds more than
            // index items.
            WaitUntil(() => picker.Items.Count > index, name + " items");
            StandInPlatform.Run(() => picker.SelectedIndex = index);
        }
    }
}
