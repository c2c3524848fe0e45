/*
 * Exercises the family-member pages reached from the side menu: listing, adding, editing,
 * attaching an NRIC image, booking for a relative and deleting, checking the alerts and
 * Store.Family after each step. OpenList, Select and Add lead to the list and to the add/edit
 * page, and Fill sets every picker, entry and the birth date in one UI call. Each test is one
 * ordered walk in a single signed-in session, so later steps depend on records saved earlier; the
 * delete refusal, for instance, needs the appointment booked just before it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FormsPlatform;
using GALRERIO.Views;
using GALRERIO.Views.DetailViews;
using Xamarin.Forms;
using Xunit;

namespace GALRERIO.Tests
{
    public class FamilyTests : ProfilePagesTest
    {
        /// <summary>
        /// Son is the one family record present at sign-in; Sister exists only once a test adds
        /// her.
        /// </summary>
        const string Son = "150315-14-0011", Sister = "920401-10-5522";

        /// <summary>
        /// Unlike on the booking pages, the family list is always found inside ListViewStack.
        /// </summary>
        static ListView List(Page page) => Named<StackLayout>(page, "ListViewStack").Children.OfType<ListView>().First();

        /// <summary>
        /// Items are dynamic so tests can read MemberName and ICPassportNumber without naming the
        /// item type. A null source, or one that is not a sequence of objects, gives an empty list.
        /// </summary>
        static IEnumerable<dynamic> Items(Page page) => (List(page).ItemsSource as IEnumerable<object>) ?? Enumerable.Empty<object>();

        MyProfileFamily OpenList()
        {
            // The list loads after the page appears, so OpenList waits until ItemsSource is set.
            StandInPlatform.Run(() => Tap(Named<View>(Md.Master, "Menu_MyFamilyMember")));
            var page = WaitFor<MyProfileFamily>();
            WaitUntil(() => List(page).ItemsSource != null, "the family list");
            return page;
        }

        MyProfileFamilyAddEdit Select(MyProfileFamily list, string ic)
        {
            StandInPlatform.Run(() => List(list).SelectedItem = Items(list).First(f => f.ICPassportNumber == ic));
            return WaitFor<MyProfileFamilyAddEdit>();
        }

        MyProfileFamilyAddEdit Add(MyProfileFamily list)
        {
            // The first toolbar item is the add action, and Activate runs it as a tap would.
            StandInPlatform.Run(() => ((IMenuItemController)list.ToolbarItems[0]).Activate());
            return WaitFor<MyProfileFamilyAddEdit>();
        }

        /// <summary>
        /// Everything is set inside one Run call, so the page holds a complete form before the next
        /// save.
        /// </summary>
        void Fill(Page page, string ic, string name) => StandInPlatform.Run(() =>
        {
            foreach (var (picker, item) in new[] { ("IdentificationType", "MyKad"), ("Salutation", "Ms"), ("Gender", "Female"), ("MaritalStatus", "Single"), ("Religion", "Islam"), ("Race", "Malay"), ("Nationality", "Malaysian"), ("State", "Selangor") })
                Named<Picker>(page, "Picker_" + picker).SelectedItem = item;
            foreach (var (entry, text) in new[] { ("ICPassportNumber", ic), ("MemberName", name), ("MobileNo", "0124445555"), ("Email", "aisyah@mail.example"), ("Address1", "3, Jalan Melur"), ("Postcode", "47300"), ("City", "Petaling Jaya"), ("Occupation", "Nurse"), ("OccupationCompany", "Example Clinic") })
                Named<Entry>(page, "Entry_" + entry).Text = text;
            Named<DatePicker>(page, "DatePicker_DOB").Date = new DateTime(1992, 4, 1);
        });

        /// <summary>
        /// One walk through a relative's whole lifecycle, where each step relies on the state the
        /// previous one left.
        /// </summary>
        [Fact]
        public void MemberAddsEditsAttachesBooksForAndDeletesFamilyMembers()
        {
            StartSignedIn();
            WaitFor<HomeTabPage>();
            var list = OpenList();
            Assert.Equal(new[] { "Tan Wei Jie" }, Items(list).Select(f => (string)f.MemberName));
            var add = Add(list);
            // A new record shows no delete button and starts with an empty name.
            Assert.False(Named<Button>(add, "Btn_Delete").IsVisible);
            Assert.Null(Named<Entry>(add, "Entry_MemberName").Text);
            Fill(add, Sister, "Nur Aisyah");
            Expect(() => Click(add, "Btn_Save"), "Family Profile Successfully saved.");
            var saved = Store.Family.Single(f => f.ICPassportNumber == Sister);
            // The saved relative is linked to the signed-in member as parent.
            Assert.Equal((MemberIC, "Nurse", "Selangor", new DateTime(1992, 4, 1)), (saved.ParentICPassportNumber, saved.Occupation, saved.State, saved.DOB));

            // Popping and reopening reloads the list, which should then show the new relative
            // after the existing one.
            StandInPlatform.Run(() => add.Navigation.PopAsync());
            list = OpenList();
            Assert.Equal(new[] { "Tan Wei Jie", "Nur Aisyah" }, Items(list).Select(f => (string)f.MemberName));
            var edit = Select(list, Sister);
            Assert.True(Named<Button>(edit, "Btn_Delete").IsVisible);
            Assert.Equal(("Nur Aisyah", "Islam", "Selangor", 1992), (Named<Entry>(edit, "Entry_MemberName").Text, Named<Picker>(edit, "Picker_Religion").SelectedItem, Named<Picker>(edit, "Picker_State").SelectedItem, Named<DatePicker>(edit, "DatePicker_DOB").Date.Year));
            Type(edit, "Entry_Occupation", "Midwife");
            Expect(() => Click(edit, "Btn_Save"), "Family Profile Successfully saved.");
            Assert.Equal("Midwife", Store.Family.Single(f => f.ICPassportNumber == Sister).Occupation);

            // Moves to the attachment page through its header label; the later Header call returns
            // to the details the same way.
            var attach = Header<MyProfileFamilyAttachNRIC>(edit, "Lbl_Attachment");
            Assert.StartsWith("You are required to upload family member's", Named<Label>(attach, "Lbl_FunctionNotes").Text);
            Upload(attach, "Image uploaded");
            Assert.NotNull(Store.Family.Single(f => f.ICPassportNumber == Sister).Attachment1);
            // The answer is queued before the tap, so the action sheet the image raises gets
            // Delete as its choice.
            StandInPlatform.QueueAnswer("Delete");
            StandInPlatform.Run(() => Tap(Named<Image>(attach, "Attachment1")));
            WaitUntil(() => Named<Image>(attach, "Attachment1").Source == null, "the cleared slot");
            Assert.Null(Store.Family.Single(f => f.ICPassportNumber == Sister).Attachment1);
            // Makes the file endpoints unreachable so the upload fails with the connection error,
            // then passes null to restore them so the retry succeeds.
            Unreachable(u => u.AbsolutePath.StartsWith("/api/Files/"));
            Upload(attach, "Connection refused");
            Unreachable(null);
            Upload(attach, "Image uploaded");
            // The edited occupation must still show after the trip through the attachment page.
            Assert.Equal("Midwife", Named<Entry>(Header<MyProfileFamilyAddEdit>(attach, "Lbl_ProfileDetail"), "Entry_Occupation").Text);

            Assert.Equal("Appointment successfully made", Book(Sister));
            // Booking for the sister records her as the patient and the member as the one who
            // registered.
            Assert.Equal((Sister, MemberIC), (Store.Appointments.Last().ICPassportNumber, Store.Appointments.Last().RegICPassportNumber));

            list = OpenList();
            edit = Select(list, Sister);
            StandInPlatform.QueueAnswer("Delete");
            // A relative who already has an appointment cannot be deleted, and the record stays in
            // Store.
            Expect(() => Click(edit, "Btn_Delete"), "Delete denied! The family member already made an appointment before.");
            Assert.Contains(Store.Family, f => f.ICPassportNumber == Sister);

            StandInPlatform.Run(() => edit.Navigation.PopAsync());
            edit = Select(WaitFor<MyProfileFamily>(), Son);
            StandInPlatform.QueueAnswer("Delete");
            // The son has no appointment, so his delete succeeds and the list refreshes to hold
            // only the sister.
            Expect(() => Click(edit, "Btn_Delete"), "Family Member Successfully deleted.");
            WaitUntil(() => Screen is MyProfileFamily l && Items(l).Select(f => (string)f.ICPassportNumber).SequenceEqual(new[] { Sister }), "the list without the deleted member");
            Assert.DoesNotContain(Store.Family, f => f.ICPassportNumber == Son);
        }

        /// <summary>
        /// Checks that the form stops at the first unmet field in screen order: identification
        /// type, then city, then date of birth. It then checks that each server refusal gives its
        /// own alert.
        /// </summary>
        [Fact]
        public void SaveChecksStopInScreenOrderAndServerRefusalsGiveTheirAlerts()
        {
            StartSignedIn();
            WaitFor<HomeTabPage>();
            var list = OpenList();
            var add = Add(list);
            Expect(() => Click(add, "Btn_Save"), "Please select 'Identification Type' before you can save.");
            Fill(add, MemberIC, "Tan Mei Ling");
            // Empties the city and sets a 1900 birth date. The later alert shows that this date
            // counts as no date chosen.
            StandInPlatform.Run(() => { Named<Entry>(add, "Entry_City").Text = ""; Named<DatePicker>(add, "DatePicker_DOB").Date = new DateTime(1900, 1, 1); });
            Expect(() => Click(add, "Btn_Save"), "Please enter 'City' before you can save.");
            Type(add, "Entry_City", "Petaling Jaya");
            Expect(() => Click(add, "Btn_Save"), "Please select 'Date of Birth' before you can save.");
            StandInPlatform.Run(() => Named<DatePicker>(add, "DatePicker_DOB").Date = new DateTime(1990, 1, 1));
            // With the member's own IC the form is complete, yet the save fails with a generic
            // error and Store still holds only the son.
            Expect(() => Click(add, "Btn_Save"), "Error while saving record, please try again later.");
            Assert.Equal(new[] { Son }, Store.Family.Select(f => f.ICPassportNumber));

            StandInPlatform.Run(() => add.Navigation.PopAsync());
            var edit = Select(WaitFor<MyProfileFamily>(), Son);
            // Clearing Store.Family under an open edit page makes both the update and the delete
            // hit a missing record.
            Store.Family.Clear();
            Expect(() => Click(edit, "Btn_Save"), "Record not found, please try again later.");
            StandInPlatform.QueueAnswer("Delete");
            Expect(() => Click(edit, "Btn_Delete"), "Error while deleting record");
            Assert.Empty(Store.Family);
            list = OpenList();
            // An empty list shows a visible "No record found." label inside ListViewStack.
            Assert.Contains(Named<StackLayout>(list, "ListViewStack").Descendants().OfType<Label>(), l => l.IsVisible && l.Text == "No record found.");
        }
    }
}
