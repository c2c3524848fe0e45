/*
 * Drives the profile screens through the UI and checks what reaches the HospitalStore data.
 * ProfilePagesTest supplies the shared helpers: opening My Profile from the master menu, moving
 * between the header labels that link the profile, next-of-kin and attachment pages, and making a
 * booking whose first alert title reports what the member still lacks. One test walks a
 * non-patient through each requirement in order, with a booking attempt after each step. Another
 * test covers the attachment slots, delete confirmation and the server's limit of two files. A
 * third shows the save error alerts when the token is rejected.
 */
using System.Linq;
using FormsPlatform;
using GALRERIO.Helpers;
using GALRERIO.Views;
using GALRERIO.Views.DetailViews;
using Newtonsoft.Json;
using WebAPI;
using Xamarin.Forms;
using Xunit;

namespace GALRERIO.Tests
{
    /// <summary>What the profile and family tests share: menu, header labels, photo uploads, a booking.</summary>
    public abstract class ProfilePagesTest : AppTest
    {
        /// <summary>
        /// The cast throws if the main page is not a MasterDetailPage, so these helpers assume a
        /// signed-in menu layout.
        /// </summary>
        protected MasterDetailPage Md => (MasterDetailPage)App.MainPage;

        protected MyProfile OpenMyProfile()
        {
            StandInPlatform.Run(() => Tap(Named<View>(Md.Master, "Menu_MyProfile")));
            var page = WaitFor<MyProfile>();
            // The profile fills in after the page appears; waiting for the IC entry to match
            // Settings.Username avoids reading empty fields.
            WaitUntil(() => Named<Entry>(page, "Entry_ICPassportNumber").Text == Settings.Username, "the loaded profile");
            return page;
        }

        protected T Header<T>(Page page, string label) where T : Page
        {
            StandInPlatform.Run(() => Tap(Named<Label>(page, label)));
            return WaitFor<T>();
        }

        // Saves a self-paying booking for the patient through NewAppointment; answers the page's first alert.
        protected string Book(string ic)
        {
            // Round-trips the store's first matching doctor profile through JSON to turn it into
            // the app's GALRERIO.Models.DoctorProfile type, which is looked up by name in the App
            // assembly.
            var doctor = JsonConvert.DeserializeObject(JsonConvert.SerializeObject(Store.DoctorProfiles("Daniel Lee", "")[0]), typeof(App).Assembly.GetType("GALRERIO.Models.DoctorProfile"));
            NewAppointment page = null;
            // The page is created through Activator with the converted doctor as its constructor
            // argument and pushed onto the detail navigation stack.
            StandInPlatform.Run(() => Md.Detail.Navigation.PushAsync(page = (NewAppointment)System.Activator.CreateInstance(typeof(NewAppointment), doctor)));
            var patient = Named<Picker>(page, "Picker_ICPassportNumber");
            var date = Named<Picker>(page, "Picker_AppointmentDate");
            var session = Named<Picker>(page, "Picker_AppointmentSession");
            // Patients and dates load after the push, and selecting before they arrive would have
            // nothing to choose.
            WaitUntil(() => patient.Items.Count > 0 && date.Items.Count > 0, "the patients and dates");
            StandInPlatform.Run(() =>
            {
                // The patient is matched by the "(ic)" suffix of the item text. FindIndex gives -1
                // when no item matches, which leaves the picker unselected.
                patient.SelectedIndex = patient.Items.ToList().FindIndex(i => i.EndsWith("(" + ic + ")"));
                date.SelectedIndex = 0;
            });
            // Sessions appear only after a patient and a date are chosen, so they are selected in
            // a second step.
            WaitUntil(() => session.Items.Count > 0, "the sessions");
            // The alert count is saved before saving so the booking's answer is read at index
            // before, not as whatever alert is last.
            var before = StandInPlatform.Alerts.Count;
            StandInPlatform.Run(() => { session.SelectedIndex = 0; Named<Picker>(page, "Picker_PaymentType").SelectedItem = "Self-paying"; });
            Click(page, "Btn_SaveAppointment");
            WaitUntil(() => StandInPlatform.Alerts.Count > before, "the booking's answer");
            // A refused booking can leave the page on screen; it is popped so the next Book or
            // OpenMyProfile starts from the menu.
            if (Screen == page) StandInPlatform.Run(() => page.Navigation.PopAsync());
            return StandInPlatform.Alerts[before].Title;
        }
    }

    public class ProfileTests : ProfilePagesTest
    {
        const string NonPatient = "A12345678";

        [Fact]
        public void NonPatientFillsNricNextOfKinAndProfileThenBooksAndEachPageReopensWithIt()
        {
            StartSignedIn(NonPatient);
            WaitFor<HomeTabPage>();
            var member = Store.Members.First(m => m.ICPassportNumber == NonPatient);
            // Every Book call reports the next missing requirement: first the NRIC upload, then
            // the next of kin, then profile details, and only then success.
            Assert.Equal("No NRIC/Passport uploaded", Book(NonPatient));

            var profile = OpenMyProfile();
            Assert.Equal(new[] { "John Smith", "0171234567", "john.smith@mail.example", "8, Jalan Ampang" },
                new[] { "Entry_MemberName", "Entry_MobileNo", "Entry_Email", "Entry_Address1" }.Select(n => Named<Entry>(profile, n).Text));
            var attach = Header<MyProfileAttachNRIC>(profile, "Lbl_Attachment");
            Assert.StartsWith("You are required to upload", Named<Label>(attach, "Lbl_FunctionNotes").Text);
            Upload(attach, "Image uploaded");
            Assert.NotNull(Named<Image>(attach, "Attachment1").Source);
            // The uploaded file is looked up in Store.Files by the last URI segment of Attachment1
            // and must hold the same PNG bytes.
            Assert.Equal(HospitalStore.QRCodePng("NRIC"), Store.Files[member.Attachment1.Segments.Last()].Data);
            Assert.Equal("No NOK record", Book(NonPatient));

            var nok = Header<MyProfileNextOfKin>(attach, "Lbl_NextOfKin");
            Type(nok, "Entry_NokICPassportNumber", "870303-10-5566");
            Type(nok, "Entry_NokICName", "Jane Smith");
            Type(nok, "Entry_NokRelationship", "Spouse");
            Type(nok, "Entry_NokPhone", "0175556666");
            Click(nok, "Btn_Save");
            WaitForAlert("Next of Kin Successfully saved.");
            Assert.Equal(("870303-10-5566", "Jane Smith", "Spouse", "0175556666"), (member.NokICPassportNumber, member.NokICName, member.NokRelationship, member.NokPhone));
            Assert.Equal("Profile detail not complete", Book(NonPatient));

            profile = Header<MyProfile>(nok, "Lbl_ProfileDetail");
            // The profile is reached through the header label rather than the menu, so it is given
            // its own wait for the loaded IC.
            WaitUntil(() => Named<Entry>(profile, "Entry_ICPassportNumber").Text == NonPatient, "the loaded profile");
            Type(profile, "Entry_Religion", "Christianity");
            Type(profile, "Entry_Occupation", "Teacher");
            Type(profile, "Entry_OccupationCompany", "Example School");
            Click(profile, "Btn_Save");
            WaitForAlert("My Profile Successfully saved.");
            Assert.Equal(("Christianity", "Teacher", "Example School", "John Smith"), (member.Religion, member.Occupation, member.OccupationCompany, member.MemberName));
            Assert.Equal("Appointment successfully made", Book(NonPatient));
            Assert.Equal(NonPatient, Store.Appointments.Last().ICPassportNumber);

            // Reopening each page shows the saved values come back from the store and are not kept
            // from the earlier page instances.
            profile = OpenMyProfile();
            Assert.Equal(new[] { "Christianity", "Teacher", "Example School" }, new[] { "Entry_Religion", "Entry_Occupation", "Entry_OccupationCompany" }.Select(n => Named<Entry>(profile, n).Text));
            nok = Header<MyProfileNextOfKin>(profile, "Lbl_NextOfKin");
            Assert.Equal("Jane Smith", Named<Entry>(nok, "Entry_NokICName").Text);
            attach = Header<MyProfileAttachNRIC>(nok, "Lbl_Attachment");
            // The attachment image must be a UriImageSource pointing at the member's stored
            // Attachment1; any other source type gives null and fails.
            Assert.Equal(member.Attachment1, (Named<Image>(attach, "Attachment1").Source as UriImageSource)?.Uri);
        }

        [Fact]
        public void AttachmentSlotsAskBeforeDeletingAndTheServerRefusesAThirdFile()
        {
            StartSignedIn();
            var attach = Header<MyProfileAttachNRIC>(OpenMyProfile(), "Lbl_Attachment");
            var member = Store.Members.First(m => m.ICPassportNumber == MemberIC);
            // The member's notes start with "Optional", while the non-patient's notes say the
            // upload is required.
            Assert.StartsWith("Optional", Named<Label>(attach, "Lbl_FunctionNotes").Text);
            var slot1 = Named<Image>(attach, "Attachment1");
            var slot2 = Named<Image>(attach, "Attachment2");

            StandInPlatform.Run(() => Tap(slot1));
            // Tapping an empty slot asks for the image source instead of deleting anything.
            WaitForAlert("Upload Image From");
            Upload(attach, "Image uploaded");
            Upload(attach, "Image uploaded");
            Assert.True(slot1.Source != null && slot2.Source != null && member.Attachment1 != null && member.Attachment2 != null);

            StandInPlatform.Run(() => Tap(slot1));
            WaitForAlert("Are you sure you want to Delete selected image?");
            // With no queued answer the delete prompt is left unconfirmed, so both the image and
            // the stored attachment stay.
            Settle();
            Assert.True(slot1.Source != null && member.Attachment1 != null);
            // The answer is queued before the tap so the confirmation prompt takes Delete.
            StandInPlatform.QueueAnswer("Delete");
            StandInPlatform.Run(() => Tap(slot1));
            WaitUntil(() => slot1.Source == null, "the cleared slot");
            // Only the tapped slot is cleared; the second attachment stays in place.
            Assert.True(member.Attachment1 == null && member.Attachment2 != null);

            // The next upload fills the empty first slot. Once both slots hold a file, the server
            // refuses a third one.
            Upload(attach, "Image uploaded");
            Assert.True(slot1.Source != null && member.Attachment1 != null);
            Upload(attach, "All attachment slots are filled, delete one first.");

            Unreachable(u => u.AbsolutePath.StartsWith("/api/Files/"));
            // File API paths are blocked here, so the upload alert shows the connection error.
            Upload(attach, "Connection refused");
        }

        [Fact]
        public void SavesTheServerRefusesShowTheErrorAlert()
        {
            StartSignedIn();
            var profile = OpenMyProfile();
            // An access token the store does not accept makes the profile save fail and show the
            // error alert.
            Settings.AccessToken = "expired";
            Click(profile, "Btn_Save");
            WaitForAlert("Error while saving record, please try again later.");

            var nok = Header<MyProfileNextOfKin>(profile, "Lbl_NextOfKin");
            Type(nok, "Entry_NokICName", "Someone Else");
            Expect(() => Click(nok, "Btn_Save"), "Error while saving record");
            // The refused next-of-kin save leaves the stored name unchanged.
            Assert.Equal("Tan Wei Ming", Store.Members.First(m => m.ICPassportNumber == MemberIC).NokICName);
        }
    }
}
