/*
 * Shows up to four document images attached to one appointment and lets the user add, upload and
 * delete them. The constructor stores the appointment record, fills the slots from its attachment
 * URIs and wires taps. A tap on an empty slot starts the add flow, and a tap on a filled slot asks
 * to delete it. Picking from the library or the camera stores the photo in _mediaFile and switches
 * from the slots view to a preview with an upload button. The upload handler reads that file, so a
 * pick must come first. A null Source on a slot is the shared marker for an empty slot, and the
 * upload, tap and delete paths all test it.
 */
using System;
using System.IO;
using Plugin.Media;
using Plugin.Media.Abstractions;
using GALRERIO.Helpers;
using GALRERIO.Models;
using GALRERIO.Services;
using System.Net.Http;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GALRERIO.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MyAppointmentDocs : ContentPage
    {
        /// <summary>
        /// Photo from the latest library pick or camera shot. It is replaced on each pick and read
        /// by the upload handler to build the request body.
        /// </summary>
        private MediaFile _mediaFile;
        /// <summary>
        /// The appointment being shown. The constructor replaces this initial empty record with the
        /// one passed in, and the delete calls post this same instance, so changes made to it stay
        /// visible to later calls and to the detail page.
        /// </summary>
        AppointmentTable _appointmentTable = new AppointmentTable();
        //----------------------------------------------------------------------------------------------------------------------
        //ConstructorS
        public MyAppointmentDocs(AppointmentTable appointmentTable)
        {
            // Named controls exist only after InitializeComponent, so it must run before
            // InitFunction and the gesture wiring touch them.
            InitializeComponent();
            _appointmentTable = appointmentTable;
            // Not awaited, but InitFunction contains no await, so the slots are filled before the
            // constructor continues.
            InitFunction();

            // Tapping the label opens the detail page for the same appointment record.
            var tapGestureRecognizerDetail = new TapGestureRecognizer();
            tapGestureRecognizerDetail.Tapped += (s, e) => {
                // handle the tap
                OnClickedApptDetail();
            };
            Lbl_ApptDetail.GestureRecognizers.Add(tapGestureRecognizerDetail);

            var tapGestureRecognizerCloseButtonClickAsync = new TapGestureRecognizer();
            tapGestureRecognizerCloseButtonClickAsync.Tapped += (s, e) => {
                // handle the tap
                CloseButtonOnClickAsync(s, e);
            };
            lbl_CloseButton.GestureRecognizers.Add(tapGestureRecognizerCloseButtonClickAsync);

            // Each slot gets its own recognizer with a fixed number from 1 to 4.
            // OnClickedDeleteDocuments checks that slot's Source to decide whether the tap means
            // add or delete.
            var tapGestureRecognizerClickedDocument1 = new TapGestureRecognizer();
            tapGestureRecognizerClickedDocument1.Tapped += (s, e) => {
                // handle the tap
                OnClickedDeleteDocuments("1");
            };
            ApptAttachment1.GestureRecognizers.Add(tapGestureRecognizerClickedDocument1);

            var tapGestureRecognizerClickedDocument2 = new TapGestureRecognizer();
            tapGestureRecognizerClickedDocument2.Tapped += (s, e) => {
                // handle the tap
                OnClickedDeleteDocuments("2");
            };
            ApptAttachment2.GestureRecognizers.Add(tapGestureRecognizerClickedDocument2);

            var tapGestureRecognizerClickedDocument3 = new TapGestureRecognizer();
            tapGestureRecognizerClickedDocument3.Tapped += (s, e) => {
                // handle the tap
                OnClickedDeleteDocuments("3");
            };
            ApptAttachment3.GestureRecognizers.Add(tapGestureRecognizerClickedDocument3);

            var tapGestureRecognizerClickedDocument4 = new TapGestureRecognizer();
            tapGestureRecognizerClickedDocument4.Tapped += (s, e) => {
                // handle the tap
                OnClickedDeleteDocuments("4");
            };
            ApptAttachment4.GestureRecognizers.Add(tapGestureRecognizerClickedDocument4);
        }
        private async void InitFunction()
        {
            // Starts in the slots view with the add button shown, and shows the busy overlay while
            // the slots are filled.
            UploadedDocStack.IsVisible = true;
            SelectedDocStack.IsVisible = false;
            Btn_AddNewUpload.IsVisible = true;
            Btn_UploadPhoto.IsVisible = false;
            ActIndicatorBackground.IsVisible = true;
            ActIndicator.IsRunning = true;
            ActIndicator.IsVisible = true;
            
            // A null attachment leaves the slot without a Source, which the rest of the page
            // treats as empty. For example, if only the second attachment is set, the next upload
            // lands in slot 1.
            if (_appointmentTable.ApptAttachment1 != null)
            {
                ApptAttachment1.Source = ImageSource.FromUri(_appointmentTable.ApptAttachment1);
                ApptAttachment1.BackgroundColor = Color.Transparent;
            }
            if (_appointmentTable.ApptAttachment2 != null)
            {
                ApptAttachment2.Source = ImageSource.FromUri(_appointmentTable.ApptAttachment2);
                ApptAttachment2.BackgroundColor = Color.Transparent;
            }
            if (_appointmentTable.ApptAttachment3 != null)
            {
                ApptAttachment3.Source = ImageSource.FromUri(_appointmentTable.ApptAttachment3);
                ApptAttachment3.BackgroundColor = Color.Transparent;
            }
            if (_appointmentTable.ApptAttachment4 != null)
            {
                ApptAttachment4.Source = ImageSource.FromUri(_appointmentTable.ApptAttachment4);
                ApptAttachment4.BackgroundColor = Color.Transparent;
            }
            // The overlay hides straight away, because setting a URI source returns before the
            // image itself loads.
            ActIndicatorBackground.IsVisible = false;
            ActIndicator.IsRunning = false;
            ActIndicator.IsVisible = false;
        }
        void OnClickedApptDetail()
        {
            // The modal is pushed on the navigation of the master-detail root page, not of this
            // page.
            var masterDetailPage = Application.Current.MainPage as MasterDetailPage;
            masterDetailPage.Navigation.PushModalAsync(new MyAppointmentDetail(_appointmentTable));
        }
        private async void OnClickedAddDocuments()
        {
            // On Android the sheet lists only the photo library, and elsewhere it lists both
            // sources. Cancel returns text that matches neither choice, so nothing happens.
            if (Device.RuntimePlatform == Device.Android)
            {
                var answer1 = await DisplayActionSheet("Upload Document From", "Cancel", null, "Photo Library");
                if (answer1 == "Photo Library")
                {
                    SelectPhotoFromLibrary();
                }
                if (answer1 == "Camera")
                {
                    SelectPhotoFromCamera();
                }
            }else{
                var answer1 = await DisplayActionSheet("Upload Document From", "Cancel", null, "Photo Library", "Camera");
                if (answer1 == "Photo Library")
                {
                    SelectPhotoFromLibrary();
                }
                if (answer1 == "Camera")
                {
                    SelectPhotoFromCamera();
                }
            }
        }
        private async void SelectPhotoFromLibrary()
        {
            // The media plugin is initialized on every pick, before its support flags are read.
            await CrossMedia.Current.Initialize();

            if (!CrossMedia.Current.IsPickPhotoSupported)
            {
                await DisplayAlert("No Select Photo", "No Photo availabble", "OK");
                return;
            }

            // Full-size photo at quality 92. A cancelled pick returns null, which clears
            // _mediaFile but leaves the view unchanged.
            var file = await CrossMedia.Current.PickPhotoAsync(new PickMediaOptions { PhotoSize = PhotoSize.Full, CompressionQuality = 92 });
     
            _mediaFile = file;
            if (_mediaFile == null)
                return;

            // Switches to the preview: the slots and the add button hide, and the selected image
            // and the upload button show.
            UploadedDocStack.IsVisible = false;
            SelectedDocStack.IsVisible = true;
            Btn_AddNewUpload.IsVisible = false;
            Btn_UploadPhoto.IsVisible = true;
            // FromStream takes a factory, so GetStream is called again each time the image loads.
            // It reads this pick's file, so a slot that takes this source keeps showing it.
            FileImage.Source = ImageSource.FromStream(() => { return file.GetStream(); });
        }
        async void SelectPhotoFromCamera()
        {
            await CrossMedia.Current.Initialize();

            if (!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakePhotoSupported)
            {
                await DisplayAlert("No Camera", "No camera available.", "OK");
                return;
            }
            // The shot is saved in the AttachDoc folder and named after the appointment code, so
            // code A12 gives A12.jpg.
            var file = await CrossMedia.Current.TakePhotoAsync(new Plugin.Media.Abstractions.StoreCameraMediaOptions
            {
                Directory = "AttachDoc",
                Name = _appointmentTable.AppointmentCode + ".jpg",
                PhotoSize = PhotoSize.Full,
                CompressionQuality = 92
            });

            _mediaFile = file;
            if (_mediaFile == null)
                return;

            UploadedDocStack.IsVisible = false;
            SelectedDocStack.IsVisible = true;
            Btn_AddNewUpload.IsVisible = false;
            Btn_UploadPhoto.IsVisible = true;
            // Same deferred stream factory as the library path, here reading the camera file.
            FileImage.Source = ImageSource.FromStream(() => { return file.GetStream(); });
        }
        private void AddNewDocOnClickAsync(object sender, System.EventArgs e)
        {
            // Starts the same choice of source as a tap on an empty slot.
            OnClickedAddDocuments();
        }
        async void UploadFileOnClickAsync(object sender, System.EventArgs e)
        {
            ActIndicatorBackground.IsVisible = true;
            ActIndicator.IsRunning = true;
            ActIndicator.IsVisible = true;

            // The multipart body streams the picked file, so this handler needs a pick to have set
            // _mediaFile.
            using var content = new MultipartFormDataContent();
            // The field name and the filename are passed with literal quotes, so the part header
            // carries the name file and the device path as the filename.
            content.Add(new StreamContent(_mediaFile.GetStream()), "\"file\"", $"\"{_mediaFile.Path}\"");

            using var httpClient = new HttpClient();
            // Built by plain concatenation with the appointment code as the ApptCode query value.
            // For example, base B/ with code A12 gives B/api/Files/Upload?ApptCode=A12.
            var httpPath = Settings.WebAPIURL + "api/Files/Upload" + "?ApptCode=" + _appointmentTable.AppointmentCode;
            string resultString;
            try
            {
                using var httpResponseMessage = await httpClient.PostAsync(httpPath, content);
                resultString = await httpResponseMessage.Content.ReadAsStringAsync();
            }
            catch (Exception ex)
            {
                // A network or timeout failure becomes its exception message, which reaches the
                // user through the same alert as a server error body.
                resultString = ex.Message;
            }

            // The server answers with a JSON-encoded string, so success arrives with its quotes,
            // and only the exact text "OK" in quotes counts as success. Any other body, or a
            // failed request's message, is shown to the user as the error text.
            if (resultString == "\"OK\"")
            {
                // The uploaded image fills the first empty slot, in order 1 to 4, by reusing the
                // preview's source rather than a server URI. If all four slots are filled, no slot
                // changes, yet the success alert still shows.
                if (ApptAttachment1.Source == null)
                {
                    ApptAttachment1.Source = FileImage.Source;
                    ApptAttachment1.BackgroundColor = Color.Transparent;
                }
                else if (ApptAttachment2.Source == null)
                {
                    ApptAttachment2.Source = FileImage.Source;
                    ApptAttachment2.BackgroundColor = Color.Transparent;
                }
                else if (ApptAttachment3.Source == null)
                {
                    ApptAttachment3.Source = FileImage.Source;
                    ApptAttachment3.BackgroundColor = Color.Transparent;
                }
                else if (ApptAttachment4.Source == null)
                {
                    ApptAttachment4.Source = FileImage.Source;
                    ApptAttachment4.BackgroundColor = Color.Transparent;
                }

                // Returns to the slots view only on success. After a failure the preview and the
                // upload button stay, so the user can upload again.
                UploadedDocStack.IsVisible = true;
                SelectedDocStack.IsVisible = false;
                Btn_AddNewUpload.IsVisible = true;
                Btn_UploadPhoto.IsVisible = false;
                await DisplayAlert("Your document successfully uploaded", "Upload more necessary documents or click on 'Back'", "OK");
            }
            else
            {
                await DisplayAlert("Upload Document", resultString, "OK");
            }
            // The overlay is cleared on both branches, once the alert has closed.
            ActIndicatorBackground.IsVisible = false;
            ActIndicator.IsRunning = false;
            ActIndicator.IsVisible = false;
        }
        private async void OnClickedDeleteDocuments(string documentNo)
        {
            // A tap on an empty slot is treated as a request to add a document.
            if ((documentNo == "1" && ApptAttachment1.Source == null)||
                (documentNo == "2" && ApptAttachment2.Source == null)||
                (documentNo == "3" && ApptAttachment3.Source == null)||
                (documentNo == "4" && ApptAttachment4.Source == null))
            {
                OnClickedAddDocuments();
                return;
            }

            // Cancel is the cancel button and Delete the destructive one, so only an explicit
            // Delete goes ahead.
            var answer1 = await DisplayActionSheet("Are you sure you want to Delete selected document?",
                                                "Cancel", "Delete");
            if (answer1 == "Delete")
            {
                ActIndicatorBackground.IsVisible = true;
                ActIndicator.IsRunning = true;
                ActIndicator.IsVisible = true;

                // The slot number travels to the server in UserUpdate of the posted record, and it
                // stays set on the shared record afterwards.
                _appointmentTable.UserUpdate = documentNo;

                var s = new APIServicesDeleteAppointmentDocument<AppointmentTable>();
                var response = await s.PostAsync(_appointmentTable);

                // The overlay is hidden before the response is checked, so it clears whatever the
                // server answered.
                ActIndicatorBackground.IsVisible = false;
                ActIndicator.IsRunning = false;
                ActIndicator.IsVisible = false;

                // Only OK empties the slot, making it available to the next upload. A response
                // other than OK or Error changes nothing and shows no message.
                if (response == "OK")
                {
                    if (documentNo == "1")
                    {
                        ApptAttachment1.Source = null;
                        ApptAttachment1.BackgroundColor = Color.FromRgb(242, 243, 244);
                    }
                    if (documentNo == "2")
                    {
                        ApptAttachment2.Source = null;
                        ApptAttachment2.BackgroundColor = Color.FromRgb(242, 243, 244);
                    }
                    if (documentNo == "3")
                    {
                        ApptAttachment3.Source = null;
                        ApptAttachment3.BackgroundColor = Color.FromRgb(242, 243, 244);
                    }
                    if (documentNo == "4")
                    {
                        ApptAttachment4.Source = null;
                        ApptAttachment4.BackgroundColor = Color.FromRgb(242, 243, 244);
                    }
                }
                if (response == "Error")
                {
                    await DisplayAlert("Error Message", "Error while deleting record... please try again later.", "OK");
                }
            }
        }
        private async void DeleteAppointmentOnClickAsync(object sender, System.EventArgs e)
        {
            // Deletes the whole appointment after confirmation, with the same OK and Error
            // handling as deleting a document.
            var answer1 = await DisplayActionSheet("Are you sure you want to Delete this appointment?",
                                                "Cancel", "Delete");
            if (answer1 == "Delete")
            {
                ActIndicatorBackground.IsVisible = true;
                ActIndicator.IsRunning = true;
                ActIndicator.IsVisible = true;

                var s = new APIServicesDeleteAppointment<AppointmentTable>();
                var response = await s.PostAsync(_appointmentTable);
                
                ActIndicatorBackground.IsVisible = false;
                ActIndicator.IsRunning = false;
                ActIndicator.IsVisible = false;
                
                if (response == "OK")
                {
                    await DisplayAlert("Appointment", "Successfully deleted.", "OK");
                    // The tab setting is written, and the old root detached, before the new
                    // master-detail root is created.
                    Settings.TabViewSelected = "MyAppointment";
                    Application.Current.MainPage.Parent = null;
                    Application.Current.MainPage = new Menu.MasterDetail();
                } 
                if (response == "Error")
                {
                    await DisplayAlert("Error Message", "Error while deleting record... please try again later.", "OK");
                }
            }
        }
        void CloseButtonOnClickAsync(object sender, System.EventArgs e)
        {
            // Closing rebuilds the root the same way as a successful appointment delete, which
            // drops this page along with the old root.
            Settings.TabViewSelected = "MyAppointment";
            Application.Current.MainPage.Parent = null;
            Application.Current.MainPage = new Menu.MasterDetail();
        }
    }
}
