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
        [Fact]
        public void MemberBooksByNameAndBySpecialtyAsSelfPayingAndInsurance()
        {
            StartSignedIn();
            var specialties = OpenSpecialties();
            Choose(specialties, "Cardiology");
            var doctors = WaitFor<DoctorList>();
            Assert.Equal("Cardiology", Named<Label>(doctors, "Lbl_Specialties").Text);
            WaitUntil(() => Items(doctors).Select(d => Prop(d, "DoctorName")).SequenceEqual(new[] { "Dr. Aminah binti Yusof", "Dr. Daniel Lee Chong Wei" }), "the cardiologists");
            Choose(doctors, "Dr. Daniel Lee Chong Wei");
            var page = WaitFor<NewAppointment>();
            Assert.Equal("Cardiology", Named<Label>(page, "Lbl_Specialties").Text);
            var patient = Named<Picker>(page, "Picker_ICPassportNumber");
            WaitUntil(() => Prop(patient.SelectedItem, "ICPassportNumber") == MemberIC, "the member as patient");
            Assert.Equal("Tan Mei Ling (900101-14-5678)", patient.Items[patient.SelectedIndex]);
            var date = Fill(page, "Self-paying");
            Click(page, "Btn_SaveAppointment");

            WaitForAlert("Appointment successfully made");
            WaitUntil(() => Screen is HomeTabPage home && Named<SfTabView>(home, "tabView").SelectedIndex == 1, "the My Appointment tab");
            var booked = Store.Appointments.Last();
            Assert.Equal((MemberIC, "Dr. Daniel Lee Chong Wei", (DateTime?)date.CalendarDate, "Self-paying", "Registered"),
                (booked.ICPassportNumber, booked.DoctorName, booked.AppointmentDate, booked.PaymentType, booked.CSARegisterStatus));

            StandInPlatform.Run(() => Tap(Named<View>(OpenSpecialties(), "SL_ViewAllDoctors")));
            var all = WaitFor<DoctorListAll>();
            WaitUntil(() => Items(all).Count() == Store.Doctors.Count, "every doctor");
            Type(all, "Entry_DoctorName", "wong");
            StandInPlatform.Run(() => Tap(Named<Label>(all, "Lbl_SearchDoctorName")));
            WaitUntil(() => Items(all).Select(d => Prop(d, "DoctorName")).SequenceEqual(new[] { "Dr. Wong Siew Ling" }), "the search result");
            Choose(all, "Dr. Wong Siew Ling");
            page = WaitFor<NewAppointment>();
            Fill(page, "Insurance");
            Click(page, "Btn_SaveAppointment");

            var docs = WaitFor<MyAppointmentDocs>();
            WaitForAlert("For insurance claim");
            booked = Store.Appointments.Last();
            Assert.Equal(("Dr. Wong Siew Ling", "Insurance", "Pending"), (booked.DoctorName, booked.PaymentType, booked.CSARegisterStatus));
        }

        DoctorListSpecialties OpenSpecialties()
        {
            var home = WaitFor<HomeTabPage>();
            StandInPlatform.Run(() => Tap(Named<View>(Named<StackLayout>(home, "SL_HomeTab").Children[0], "SLDoctorAppointment")));
            return WaitFor<DoctorListSpecialties>();
        }

        static ListView List(Page page) => page.FindByName("ListView") as ListView ?? Named<StackLayout>(page, "ListViewStack").Children.OfType<ListView>().First();

        static IEnumerable<object> Items(Page page) => (List(page).ItemsSource as IEnumerable)?.Cast<object>() ?? Enumerable.Empty<object>();

        static string Prop(object item, string name) => item?.GetType().GetProperty(name)?.GetValue(item)?.ToString();

        void Choose(Page page, string text)
        {
            WaitUntil(() => Items(page).Any(i => Shows(i, text)), text + " in the list");
            StandInPlatform.Run(() => List(page).SelectedItem = Items(page).First(i => Shows(i, text)));
        }

        static bool Shows(object item, string text) => Prop(item, "DoctorName") == text || Prop(item, "Specialties") == text;

        dynamic Fill(NewAppointment page, string payment)
        {
            var date = Named<Picker>(page, "Picker_AppointmentDate");
            var session = Named<Picker>(page, "Picker_AppointmentSession");
            WaitUntil(() => date.Items.Count > 0, "the doctor's dates");
            StandInPlatform.Run(() => date.SelectedIndex = 0);
            WaitUntil(() => session.Items.Count > 0, "the sessions");
            StandInPlatform.Run(() =>
            {
                session.SelectedIndex = 0;
                Named<Picker>(page, "Picker_PaymentType").SelectedItem = payment;
            });
            return date.SelectedItem;
        }
    }
}
