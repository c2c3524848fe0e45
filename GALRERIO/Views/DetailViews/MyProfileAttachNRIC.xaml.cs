/*
 * Shows up to two identity-document images for a member profile and lets the user add a photo,
 * upload it and delete a stored one. The constructor takes the profile, sets the labels
 * (Indonesian text when AppLanguage is "BI"), loads any existing attachment URIs into the two
 * image slots and wires the tap handlers. Tapping a slot whose Source is null opens the picker;
 * tapping a filled slot asks to delete that image. A successful pick stores the photo in
 * _mediaFile and switches to the preview layout. UploadFileOnClickAsync then posts _mediaFile, so
 * it depends on a successful pick having happened first.
 */
using System;
using System.Net.Http;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Plugin.Media;
using Plugin.Media.Abstractions;

using GALRERIO.Models;
using GALRERIO.Services;

namespace GALRERIO.Views.DetailViews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MyProfileAttachNRIC : ContentPage
    {
        /// <summary>
        /// Holds the last photo picked or taken and is read by UploadFileOnClickAsync; a cancelled
        /// pick overwrites it with null.
        /// </summary>
        private MediaFile _mediaFile;
        /// <summary>
        /// The constructor replaces this empty instance with the caller's profile, which later
        /// supplies the passport number and the delete request.
        /// </summary>
        private MemberProfile _memberProfile = new MemberProfile();
        /// <summary>
        /// InitFunction contains no await, so it runs to completion before the tap handlers below
        /// are attached.
        /// </summary>
        public MyProfileAttachNRIC(MemberProfile memberProfile)
        {
            InitializeComponent();

            _memberProfile = memberProfile;

            InitFunction();

            var labelprofileDetailTapped = new TapGestureRecognizer();
            labelprofileDetailTapped.Tapped += (s, e) => {
                OnClickedProfileDetail();
            };
            Lbl_ProfileDetail.GestureRecognizers.Add(labelprofileDetailTapped);

            var labelNextOfKinTapped = new TapGestureRecognizer();
            labelNextOfKinTapped.Tapped += (s, e) => {
                OnClickedNextOfKin();
            };
            Lbl_NextOfKin.GestureRecognizers.Add(labelNextOfKinTapped);

            var imageAttachment1Tapped = new TapGestureRecognizer();
            imageAttachment1Tapped.Tapped += (s, e) => {
                // Slots are passed as the strings "1" and "2", and the same string is later sent
                // to the delete service in UserUpdate.
                OnClickedDeleteDocuments("1");
            };
            Attachment1.GestureRecognizers.Add(imageAttachment1Tapped);

            var imageAttachment2Tapped = new TapGestureRecognizer();
            imageAttachment2Tapped.Tapped += (s, e) => {
                OnClickedDeleteDocuments("2");
            };
            Attachment2.GestureRecognizers.Add(imageAttachment2Tapped);
        }

        private async void InitFunction()
        {
            if (Helpers.Settings.AppLanguage == "BI")
            {

                Title = "Data Pribadi";
                Lbl_ProfileDetail.Text = "Detail Pribadi";
                Lbl_NextOfKin.Text = "Keluarga Terdekat";
                Lbl_Attachment.Text = "Paspor";
                Btn_UploadPhoto.Text = "Unggah Sekarang";
                Btn_AddNewUpload.Text = "Unggah Baru";
               
            }

            // Starting layout: the stored images and the add button are shown, and the preview and
            // upload button are hidden until a photo is picked.
            UploadedDocStack.IsVisible = true;
            SelectedDocStack.IsVisible = false;
            Btn_AddNewUpload.IsVisible = true;
            Btn_UploadPhoto.IsVisible = false;

            ActIndicatorBackground.IsVisible = true;
            ActIndicator.IsRunning = true;
            ActIndicator.IsVisible = true;

            // Only the exact value "No" marks upload as required; any other value, including null,
            // falls through to the optional message.
            if (_memberProfile.IsExistingPatient == "No")
            {
                if (Helpers.Settings.AppLanguage == "BI")
                {
                    Lbl_FunctionNotes.Text = "Anda harus mengunggah (upload) Paspor Anda karena Anda bukan Pasien kami";
                }
                else
                {
                    Lbl_FunctionNotes.Text = "You are required to upload your NRIC/Passport due to you are not our existing Patient";
                }
            }
            else
            {
                if (Helpers.Settings.AppLanguage == "BI")
                {
                    Lbl_FunctionNotes.Text = "Opsional untuk mengunggah (upload) Paspor Anda";
                }
                else
                {
                    Lbl_FunctionNotes.Text = "Optional to upload your NIRC / Passport";
                }
            }
            // A slot with no attachment keeps a null Source, and the tap and upload handlers treat
            // a null Source as an empty slot.
            if (_memberProfile.Attachment1 != null)
            {
                Attachment1.Source = ImageSource.FromUri(_memberProfile.Attachment1);
                Attachment1.BackgroundColor = Color.Transparent;
            }
            if (_memberProfile.Attachment2 != null)
            {
                Attachment2.Source = ImageSource.FromUri(_memberProfile.Attachment2);
                Attachment2.BackgroundColor = Color.Transparent;
            }

            ActIndicatorBackground.IsVisible = false;
            ActIndicator.IsRunning = false;
            ActIndicator.IsVisible = false;
        }

        void OnClickedProfileDetail()
        {
            Navigation.PushAsync(new MyProfile());
        }

        void OnClickedNextOfKin()
        {
            Navigation.PushAsync(new MyProfileNextOfKin(_memberProfile));
        }

        /// <summary>
        /// DisplayActionSheet returns "Cancel" or null when the sheet is dismissed, and neither
        /// value matches a branch, so nothing happens.
        /// </summary>
        private async void OnClickedAddDocuments()
        {
            string sActionSheetTitle = "Upload Image From";
            if (Helpers.Settings.AppLanguage == "BI")
            {
                sActionSheetTitle = "Unggah Gambar Dari";
            }

            if (Device.RuntimePlatform == Device.Android)
            {

                var action = await DisplayActionSheet(sActionSheetTitle, "Cancel", null, "Photo Library");
                if (action == "Photo Library")
                {
                    SelectPhotoFromLibrary();
                }
                if (action == "Camera")
                {
                    SelectPhotoFromCamera();
                }
            }
            else
            {
                var action = await DisplayActionSheet(sActionSheetTitle, "Cancel", null, "Photo Library");
                if (action == "Photo Library")
                {
                    SelectPhotoFromLibrary();
                }
                if (action == "Camera")
                {
                    SelectPhotoFromCamera();
                }
            }
        }

        private async void SelectPhotoFromLibrary()
        {
            // The media plugin is initialized before its capability flags are read.
            await CrossMedia.Current.Initialize();
            if (!CrossMedia.Current.IsPickPhotoSupported)
            {
                if (Helpers.Settings.AppLanguage == "BI")
                {
                    await DisplayAlert("Tidak ada foto yang dipilih", "Tidak ada foto", "OK");
                }
                else
                {
                    await DisplayAlert("No Select Photo", "No Photo available", "OK");
                }
                return;
            }

            // Small size with compression quality 92 keeps the image light for the multipart
            // upload.
            MediaFile file = await CrossMedia.Current.PickPhotoAsync(new PickMediaOptions
            {
                PhotoSize = PhotoSize.Small,
                CompressionQuality = 92
            });

            _mediaFile = file;
            // On cancel the method returns with the layout unchanged, but the earlier pick in
            // _mediaFile is already cleared.
            if (_mediaFile == null)
                return;

            // Switches to the preview layout so the upload button becomes visible.
            UploadedDocStack.IsVisible = false;
            SelectedDocStack.IsVisible = true;
            Btn_AddNewUpload.IsVisible = false;
            Btn_UploadPhoto.IsVisible = true;
            // The stream factory reads this call's file, so a slot that takes this source keeps
            // showing it after a later pick.
            FileImage.Source = ImageSource.FromStream(() =>
            {
                return file.GetStream();
            });
        }
        private async void SelectPhotoFromCamera()
        {
            await CrossMedia.Current.Initialize();

            if (!(CrossMedia.Current.IsCameraAvailable && CrossMedia.Current.IsTakePhotoSupported))
            {
                if (Helpers.Settings.AppLanguage == "BI")
                {
                    await DisplayAlert("Tidak ada kamera", "Tidak ada kamera yang dipilih", "OK");
                }
                else
                {
                    await DisplayAlert("No Camera", "No camera available.", "OK");
                }
                return;
            }

            // The photo is stored under the AttachNRIC directory and named after the passport
            // number, so a number of A123 yields A123.jpg.
            MediaFile file = await CrossMedia.Current.TakePhotoAsync(new StoreCameraMediaOptions
            {
                Directory = "AttachNRIC",
                Name = _memberProfile.ICPassportNumber + ".jpg",
                PhotoSize = PhotoSize.Small,
                CompressionQuality = 92
            });
            _mediaFile = file;
            if (_mediaFile == null)
                return;

            UploadedDocStack.IsVisible = false;
            SelectedDocStack.IsVisible = true;
            Btn_AddNewUpload.IsVisible = false;
            Btn_UploadPhoto.IsVisible = true;
            // As in the library pick, the factory reads this call's file each time the image loads
            // its stream.
            FileImage.Source = ImageSource.FromStream(() =>
            {
                return file.GetStream();
            });

        }

        private void AddNewDocOnClickAsync(object sender, EventArgs e)
        {
            // Opens the same source chooser that a tap on an empty slot uses.
            OnClickedAddDocuments();
        }

        private async void UploadFileOnClickAsync(object sender, EventArgs e)
        {
            ActIndicatorBackground.IsVisible = true;
            ActIndicator.IsRunning = true;
            ActIndicator.IsVisible = true;

            using var content = new MultipartFormDataContent();
            // The form field is named file and carries the device-local path of the photo as its
            // file name, both wrapped in quotes.
            content.Add(new StreamContent(_mediaFile.GetStream()), "\"file\"", "\"" + _mediaFile.Path + "\"");

            using var httpClient = new HttpClient();
            // The path is appended directly to WebAPIURL, so that setting has to end with a slash
            // for the URL to be well formed.
            var upload_APIURL = Helpers.Settings.WebAPIURL + "api/Files/UploadMyProfile?ID=" + _memberProfile.ICPassportNumber;
            string responseString;
            try
            {
                // The body is read whatever the HTTP status, so an error response still reaches
                // the comparison below as text.
                using var response = await httpClient.PostAsync(upload_APIURL, content);
                responseString = await response.Content.ReadAsStringAsync();
            }
            catch (Exception ex)
            {
                responseString = ex.Message;
            }
            // The service answers with a JSON string, so success is the literal text "OK" with its
            // quotes; any other body, including an error page or a failed request's message, is
            // shown to the user as is.
            if (responseString == "\"OK\"")
            {

                // The uploaded preview goes into the first empty slot; when both slots are already
                // filled, neither slot changes even though the upload succeeded.
                if (Attachment1.Source == null)
                {
                    Attachment1.Source = FileImage.Source;
                    Attachment1.BackgroundColor = Color.Transparent;
                }
                else if (Attachment2.Source == null)
                {
                    Attachment2.Source = FileImage.Source;
                    Attachment2.BackgroundColor = Color.Transparent;
                }

                // Returns to the stored-images layout so another upload can be started.
                UploadedDocStack.IsVisible = true;
                SelectedDocStack.IsVisible = false;
                Btn_AddNewUpload.IsVisible = true;
                Btn_UploadPhoto.IsVisible = false;

                if (Helpers.Settings.AppLanguage == "BI")
                {
                    await DisplayAlert("Gambar diunggah", "Gambar Anda berhasil disimpan dan diunggah.", "OK");
                }
                else
                {
                    await DisplayAlert("Image uploaded", "Your image successfully saved and uploaded.", "OK");
                }
            }
            else
            {
                await DisplayAlert("Upload Image", responseString, "OK");
            }

            // The overlay is hidden only after the alert is dismissed.
            ActIndicatorBackground.IsVisible = false;
            ActIndicator.IsRunning = false;
            ActIndicator.IsVisible = false;
        }

        private async void OnClickedDeleteDocuments(string documentNo)
        {
            // && binds tighter than ||, so this reads as "slot 1 is empty, or slot 2 is empty",
            // checked only for the tapped slot.
            if (documentNo == "1" && Attachment1.Source == null || documentNo == "2" && Attachment2.Source == null)
            {
                OnClickedAddDocuments();
            }
            else
            {
                var action_DeleteImage = "Are you sure you want to Delete selected image?";

                if (Helpers.Settings.AppLanguage == "BI")
                {
                    action_DeleteImage = "Anda yakin ingin menghapus gambar yang dipilih?";
                }
                // Delete is passed as the destructive button, so choosing it returns the string
                // "Delete".
                var action = await DisplayActionSheet(action_DeleteImage, "Cancel", "Delete");
                if (action == "Delete")
                {

                    ActIndicatorBackground.IsVisible = true;
                    ActIndicator.IsRunning = true;
                    ActIndicator.IsVisible = true;

                    // UserUpdate carries the slot number to the delete service, so the profile
                    // object doubles as the request body.
                    _memberProfile.UserUpdate = documentNo;

                    var apiService = new APIServicesDeleteMyProfileAttachment<MemberProfile>();
                    // The overlay is hidden right after this call returns, before the result is
                    // checked.
                    string result = await apiService.PostAsync(_memberProfile);

                    ActIndicatorBackground.IsVisible = false;
                    ActIndicator.IsRunning = false;
                    ActIndicator.IsVisible = false;

                    // On "OK" the slot's Source is set back to null and its grey background
                    // restored, so the next tap on it offers an upload again.
                    if (result == "OK")
                    {
                        if (documentNo == "1")
                        {
                            Attachment1.Source = null;
                            Attachment1.BackgroundColor = Color.FromRgb(242, 243, 244);
                        }

                        if (documentNo == "2")
                        {
                            Attachment2.Source = null;
                            Attachment2.BackgroundColor = Color.FromRgb(242, 243, 244);
                        }
                    }

                    // Only the exact result "Error" raises an alert; any other value leaves the
                    // slot as it was, with no message.
                    if (result == "Error")
                    {
                        if (Helpers.Settings.AppLanguage == "BI")
                        {
                            await DisplayAlert("Pesan eror", "Kesalahan menghapus rekor ... silakan coba lagi nanti.", "OK");
                        }
                        else
                        {
                            await DisplayAlert("Error Message", "Error while deleting record... please try again later.", "OK");
                        }
                    }
                }
            }
        }
    }
}
