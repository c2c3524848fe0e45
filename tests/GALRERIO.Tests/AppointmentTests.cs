using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading;
using FormsPlatform;
using GALRERIO.Views;
using Newtonsoft.Json.Linq;
using Plugin.Media;
using Syncfusion.XForms.TabView;
using Xamarin.Forms;
using Xunit;

namespace GALRERIO.Tests
{
    public class AppointmentTests : AppTest
    {
        [Fact]
        public void MyAppointmentTabListsTheComingAppointmentsAndOpensThem()
        {
            // Tomorrow's self-paying booking must sort above the insurance one two days ahead and
            // read Ready for Check-In, while the insurance row still asks for documents.
            var registered = Book("Dr. Daniel Lee Chong Wei", 1, "Self-paying");
            var insurance = Book("Dr. Wong Siew Ling", 2, "Insurance");
            var list = OpenTab();
            Assert.True(Row(list, registered) < Row(list, insurance));
            var first = Texts(Cell(list, Row(list, registered)).View).ToList();
            Assert.Contains("Ready for Check-In", first);
            Assert.Contains("Dr. Daniel Lee Chong Wei", first);
            Assert.Contains("Self-paying", first);
            Assert.Contains("Tap here to upload your doc first", Texts(Cell(list, Row(list, insurance)).View));

            // Selecting the ready row opens MyAppointmentDetail, and selecting the one waiting for
            // documents opens MyAppointmentDocs; each page is popped to return to the list.
            Select(list, registered);
            WaitFor<MyAppointmentDetail>();
            StandInPlatform.Run(() => App.MainPage.Navigation.PopModalAsync());
            Select(list, insurance);
            WaitFor<MyAppointmentDocs>();
            StandInPlatform.Run(() => App.MainPage.Navigation.PopModalAsync());
            // Activating the Check-In context action through IMenuItemController acts as a menu
            // tap and must open the detail for that row.
            StandInPlatform.Run(() => ((IMenuItemController)Cell(list, Row(list, registered)).ContextActions.First(m => m.Text == "Check-In")).Activate());
            Assert.Equal("Dr. Daniel Lee Chong Wei", Named<Label>(WaitFor<MyAppointmentDetail>(), "lbl_DoctorName").Text);
            StandInPlatform.Run(() => App.MainPage.Navigation.PopModalAsync());

            StandInPlatform.Run(() => Tap(Named<View>(CV(), "SL_History")));
            var history = WaitFor<MyAppointmentHistory>();
            // AP0000000001 is a past appointment in data.json, and the new booking must stay out
            // of the history.
            WaitUntil(() => Codes(Named<ListView>(history, "ListView")).Contains("AP0000000001"), "the past appointment");
            Assert.DoesNotContain(registered, Codes(Named<ListView>(history, "ListView")));
        }

        [Fact]
        public void DeleteInTheListAsksThenRemovesTheAppointment()
        {
            var code = Book("Dr. Wong Siew Ling", 1, "Self-paying", "A12345678");
            StartSignedIn("A12345678");
            var list = OpenTab(false);
            IMenuItemController delete = Cell(list, Row(list, code)).ContextActions.First(m => m.Text == "Delete");
            Assert.False(NoRecord().IsVisible);
            // With no answer queued, the question does not confirm, so the appointment must still
            // be in the Store after Settle.
            StandInPlatform.Run(() => delete.Activate());
            WaitUntil(() => StandInPlatform.Alerts.Any(a => a.Title.Contains("Delete selected appointment")), "the question");
            Settle();
            Assert.Contains(Store.Appointments, a => a.AppointmentCode == code);

            StandInPlatform.QueueAnswer("Delete");
            StandInPlatform.Run(() => delete.Activate());
            WaitUntil(() => !Codes(list).Contains(code) && Store.Appointments.All(a => a.AppointmentCode != code), "the appointment removed");

            // A new signed-in start reloads the tab; with this member's only appointment gone, the
            // empty-list text must show.
            StartSignedIn("A12345678");
            OpenTab(false);
            WaitUntil(() => NoRecord().IsVisible && NoRecord().Text == "No record found.", "the no record text");
        }

        [Fact]
        public void DetailShowsTheQrOrThePendingNoteAndReturnsToTheTabTheStatusNames()
        {
            var registered = Book("Dr. Daniel Lee Chong Wei", 1, "Self-paying");
            var insurance = Book("Dr. Wong Siew Ling", 2, "Insurance");
            var list = OpenTab();
            var detail = OpenRow<MyAppointmentDetail>(list, registered);
            var appt = Store.Appointments.First(a => a.AppointmentCode == registered);
            // The date label must show the stored AppointmentDate as dd/MM/yyyy, and Cardiology is
            // this doctor's specialty in data.json.
            Assert.Equal((appt.AppointmentDate.Value.ToString("dd/MM/yyyy"), "Dr. Daniel Lee Chong Wei", "Cardiology"),
                (Named<Label>(detail, "lbl_ApptDate").Text, Named<Label>(detail, "lbl_DoctorName").Text, Named<Label>(detail, "lbl_Specialties").Text));
            Assert.True(Named<View>(detail, "QRCodeImgStack").IsVisible);
            Assert.False(Named<View>(detail, "RegPendingMsgStack").IsVisible);
            Assert.Equal(appt.QRCode, ((UriImageSource)Named<Image>(detail, "Img_ApptORCode").Source).Uri);
            // Closing rebuilds the main page on tab 1 while the appointment is not yet checked in.
            list = Rebuilt(1, () => Click(detail, "Btn_CloseButton"));

            // This checks the appointment in on the server side only; the app sees it when the row
            // is opened again.
            Store.CheckIn(registered);
            detail = OpenRow<MyAppointmentDetail>(list, registered);
            list = Rebuilt(2, () => Click(detail, "Btn_CloseButton"));

            // CV always reads TI_02, so list is still the appointment list although tab 2 is the
            // selected one.
            Select(list, insurance);
            // From the documents page, Lbl_ApptDetail leads to the detail, which for this
            // appointment without documents shows the note instead of a QR code.
            StandInPlatform.Run(() => Tap(Named<Label>(WaitFor<MyAppointmentDocs>(), "Lbl_ApptDetail")));
            detail = WaitFor<MyAppointmentDetail>();
            Assert.True(Named<View>(detail, "RegPendingMsgStack").IsVisible);
            Assert.False(Named<View>(detail, "QRCodeImgStack").IsVisible);
            StandInPlatform.Run(() => Tap(Named<Label>(detail, "Lbl_ApptDocuments")));
            WaitUntil(() => Screen is MyAppointmentDocs, "the documents page");
            StandInPlatform.Run(() => App.MainPage.Navigation.PopModalAsync());

            StandInPlatform.QueueAnswer("Delete");
            Rebuilt(1, () => Click(detail, "Btn_DeleteAppointment"));
            WaitForAlert("Successfully deleted.");
            Assert.DoesNotContain(Store.Appointments, a => a.AppointmentCode == insurance);
        }

        [Fact]
        public void DocumentsUploadRegistersTheAppointmentAndDeletingTheDocumentUndoesIt()
        {
            var code = Book("Dr. Wong Siew Ling", 2, "Insurance");
            var appt = Store.Appointments.First(a => a.AppointmentCode == code);
            var photo = Path.GetTempFileName();
            File.WriteAllBytes(photo, new byte[] { 0xFF, 0xD8, 0xFF, 0xE0, 1, 2, 3 });
            var list = OpenTab();
            Select(list, code);
            var docs = WaitFor<MyAppointmentDocs>();
            CrossMedia.Current.NextPhotoPath = photo;
            StandInPlatform.QueueAnswer("Photo Library");
            Click(docs, "Btn_AddNewUpload");
            WaitUntil(() => Named<Button>(docs, "Btn_UploadPhoto").IsVisible, "the chosen photo");
            Click(docs, "Btn_UploadPhoto");
            WaitForAlert("Your document successfully uploaded");
            Assert.NotNull(Named<Image>(docs, "ApptAttachment1").Source);
            // The upload alone moves the insurance appointment to Registered, and the stored
            // attachment URL must serve the same bytes.
            Assert.Equal("Registered", appt.CSARegisterStatus);
            Assert.Equal(File.ReadAllBytes(photo), new HttpClient().GetByteArrayAsync(appt.ApptAttachment1).Result);

            // No NextPhotoPath is set now, so this pick gets no photo, and the slot must still
            // show the uploaded bytes.
            StandInPlatform.QueueAnswer("Photo Library");
            Click(docs, "Btn_AddNewUpload");
            Settle();
            using (var shown = ((StreamImageSource)Named<Image>(docs, "ApptAttachment1").Source).Stream(CancellationToken.None).Result)
            using (var bytes = new MemoryStream())
            {
                shown.CopyTo(bytes);
                Assert.Equal(File.ReadAllBytes(photo), bytes.ToArray());
            }

            StandInPlatform.QueueAnswer("Delete");
            // Tapping a filled slot offers Delete; the queued answer takes it, and the server
            // clears the attachment and puts the appointment back to Pending.
            StandInPlatform.Run(() => Tap(Named<Image>(docs, "ApptAttachment1")));
            WaitUntil(() => Named<Image>(docs, "ApptAttachment1").Source == null, "the slot cleared");
            Assert.Equal((null, "Pending"), (appt.ApptAttachment1, appt.CSARegisterStatus));

            // Only requests under /api/Files/ go to the closed port, so the upload ends with a
            // refused connection and the slot stays empty.
            Unreachable(u => u.AbsolutePath.StartsWith("/api/Files/"));
            Upload(docs, "Connection refused");
            Assert.Null(Named<Image>(docs, "ApptAttachment1").Source);
            Unreachable(null);
            File.Delete(photo);

            // Closing rebuilds on tab 1, and the row opens as a documents page again, since the
            // appointment is Pending once more.
            docs = OpenRow<MyAppointmentDocs>(Rebuilt(1, () => Click(docs, "Btn_CloseButton")), code);
            StandInPlatform.QueueAnswer("Delete");
            Rebuilt(1, () => Click(docs, "Btn_DeleteAppointment"));
            WaitForAlert("Successfully deleted.");
            Assert.DoesNotContain(Store.Appointments, a => a.AppointmentCode == code);
        }

        // Books as the server does for a booking made in the app.
        string Book(string doctor, int daysAhead, string payment, string ic = MemberIC)
        {
            // This takes the doctor's first calendar session on the weekday daysAhead from today;
            // if today is Monday, 2 gives Wednesday. A doctor with no session that day makes this
            // fail.
            var session = Store.Doctors.First(d => d.DoctorName == doctor).Calendar[DateTime.Today.AddDays(daysAhead).DayOfWeek][0];
            var values = new { ICPassportNumber = ic, DoctorName = doctor, AppointmentDate = DateTime.Today.AddDays(daysAhead), AppointmentSession = session, PaymentType = payment };
            // Make turns the anonymous values into the Store's own record type, and AddAppointment
            // returns the new code the tests look for.
            return Store.AddAppointment(Store.Members.First(m => m.ICPassportNumber == ic), Make(Store.Appointments, values), BaseUrl);
        }

        // A record of the Store's own model type (the app's model classes are compiled into both assemblies).
        static T Make<T>(IEnumerable<T> like, object values) => JObject.FromObject(values).ToObject<T>();

        ListView OpenTab(bool signIn = true)
        {
            if (signIn) StartSignedIn();
            StandInPlatform.Run(() => Named<SfTabView>(WaitFor<HomeTabPage>(), "tabView").TapTab(1));
            return Named<ListView>(CV(), "ListView");
        }

        // The action rebuilds the main page on the tab. Read from MainPage: the platform stand-in keeps the modal pages it covered.
        ListView Rebuilt(int index, Action action)
        {
            var old = App.MainPage;
            action();
            // Comparing with the old MainPage stops the page that was already showing from passing
            // as the rebuilt one.
            WaitUntil(() => App.MainPage != old && Named<SfTabView>(Home(), "tabView").SelectedIndex == index, "MasterDetail on tab " + index);
            return Named<ListView>(CV(), "ListView");
        }

        HomeTabPage Home() => ((App.MainPage as MasterDetailPage)?.Detail as NavigationPage)?.CurrentPage as HomeTabPage;

        MyAppointmentCV CV() => (MyAppointmentCV)Named<SfTabItem>(Home(), "TI_02").Content;

        /// <summary>
        /// This is the first Label of the first StackLayout inside ListViewStack, so it depends on
        /// that layout's order.
        /// </summary>
        Label NoRecord() => Named<StackLayout>(CV(), "ListViewStack").Children.OfType<StackLayout>().First().Children.OfType<Label>().First();

        static List<object> Rows(ListView list) => (list.ItemsSource as IEnumerable)?.Cast<object>().ToList() ?? new List<object>();

        /// <summary>
        /// An item without AppointmentCode gives null here.
        /// </summary>
        static List<string> Codes(ListView list) => Rows(list).Select(a => Prop(a, "AppointmentCode")).ToList();

        int Row(ListView list, string code)
        {
            // This waits for the code to appear, since the list may still be loading.
            WaitUntil(() => Codes(list).Contains(code), code + " in the list");
            return Codes(list).IndexOf(code);
        }

        static ViewCell Cell(ListView list, int index) => (ViewCell)list.TemplatedItems[index];

        void Select(ListView list, string code)
        {
            var index = Row(list, code);
            StandInPlatform.Run(() => list.SelectedItem = Rows(list)[index]);
        }

        T OpenRow<T>(ListView list, string code) where T : Page
        {
            var before = Screen;
            Select(list, code);
            WaitUntil(() => Screen is T && Screen != before, typeof(T).Name);
            return (T)Screen;
        }

        static string Prop(object item, string name) => item?.GetType().GetProperty(name)?.GetValue(item)?.ToString();

        /// <summary>
        /// The walk is depth-first over logical children, with a label's own text coming before its
        /// children's.
        /// </summary>
        static IEnumerable<string> Texts(Element e) =>
            (e is Label l ? new[] { l.Text } : new string[0]).Concat(((IElementController)e).LogicalChildren.SelectMany(Texts));
    }
}
