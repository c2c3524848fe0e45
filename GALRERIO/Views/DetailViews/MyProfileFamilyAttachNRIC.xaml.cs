/*
 * Shows up to two identity-document images for one family member, and lets the user add new ones
 * by picking, previewing and uploading a photo, or remove existing ones. The constructor stores
 * the member and mode, fills the texts and the existing attachment images, then wires taps on the
 * profile label and both slots. A picked photo is kept in _mediaFile and previewed, and the page
 * switches from the uploaded view to the selected view. The upload button posts that file, and on
 * an "OK" reply it moves the preview into the first empty slot. Tapping a filled slot asks for
 * confirmation and calls the delete service, clearing the slot on "OK".
 */
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Plugin.Media;
using Plugin.Media.Abstractions;
using System.IO;
using System.Net.Http;

using GALRERIO.Helpers;
using GALRERIO.Services;
using GALRERIO.Models;

namespace GALRERIO.Views.DetailViews
{
	public partial class MyProfileFamilyAttachNRIC : ContentPage
	{

		/// <summary>
		/// Passed back unchanged to the profile edit page when the user navigates there.
		/// </summary>
		public  string _addEditMode;
		/// <summary>
		/// The constructor replaces this initial value. Its Attachment1 and Attachment2 URIs seed
		/// the slots, ICPassportNumber names the upload and the camera file, and UserUpdate carries
		/// the slot number to the delete service.
		/// </summary>
		public MemberProfileFamily _memberProfileFamily = new MemberProfileFamily();
		/// <summary>
		/// Holds the latest picked or captured photo for the upload step. It is assigned before its
		/// null check, so a cancelled pick also sets it to null.
		/// </summary>
		MediaFile _mediaFile;

		public MyProfileFamilyAttachNRIC(MemberProfileFamily memberProfileFamily, string addEditMode)
		{
			InitializeComponent();

			_memberProfileFamily = memberProfileFamily;
			_addEditMode = addEditMode;
			// InitFunction contains no await, so it runs to the end before the tap handlers below
			// are attached.
			InitFunction();

			var profileDetailTap = new TapGestureRecognizer();
			profileDetailTap.Tapped += (s, e) => { OnClickedProfileDetail(); };
			Lbl_ProfileDetail.GestureRecognizers.Add(profileDetailTap);

			var imageDocumentTap = new TapGestureRecognizer();
			// Slot taps go through the delete handler, which opens the add prompt instead when the
			// tapped slot has no image.
			imageDocumentTap.Tapped += (s, e) => { OnClickedDeleteDocuments("1"); };
			Attachment1.GestureRecognizers.Add(imageDocumentTap);

			var imageDocumentTap2 = new TapGestureRecognizer();
			imageDocumentTap2.Tapped += (s, e) => { OnClickedDeleteDocuments("2"); };
			Attachment2.GestureRecognizers.Add(imageDocumentTap2);

		}

		/// <summary>
		/// Only the exact value "BI" switches texts to that language; any other setting keeps the
		/// page's own texts.
		/// </summary>
		private async void InitFunction()
		{
			if (Settings.AppLanguage == "BI")
			{
				this.Title = "Profil Anggota keluargaku";
				Lbl_ProfileDetail.Text = "Detail Profil";
				Lbl_Attachment.Text = "Paspor";
				Btn_UploadPhoto.Text = "Unggah Sekarang";
				Btn_AddNewUpload.Text = "Unggah Baru";
			}

			// The page starts in the uploaded view, with the existing attachments and the add
			// button visible.
			UploadedDocStack.IsVisible = true;
			SelectedDocStack.IsVisible = false;

			Btn_AddNewUpload.IsVisible = true;
			Btn_UploadPhoto.IsVisible = false;

			ActIndicatorBackground.IsVisible = true;
			ActIndicator.IsRunning = true;
			ActIndicator.IsVisible = true;

			// Only the exact string "No" produces the required-upload note; any other value, null
			// included, produces the optional note.
			if (_memberProfileFamily.IsExistingPatient == "No")
			{
				if (Settings.AppLanguage == "BI")
				{
					Lbl_FunctionNotes.Text = "Anda harus mengunggah (upload) Paspor anggota keluarga karena dia bukan pasien kami";
				}
				else
				{
					Lbl_FunctionNotes.Text = "You are required to upload family member's NRIC/Passport due to he/she is not our existing Patient";
				}

			}
			else
			{
				if (Settings.AppLanguage == "BI")
				{
					Lbl_FunctionNotes.Text = "Opsional untuk mengunggah (upload) Paspor anggota keluarga";
				}
				else
				{
					Lbl_FunctionNotes.Text = "Optional to upload family member's NIRC / Passport";
				}

			}

			// A slot whose URI is null keeps its initial source and background.
			if (_memberProfileFamily.Attachment1 != null)
			{
				Attachment1.Source = ImageSource.FromUri(_memberProfileFamily.Attachment1);
				Attachment1.BackgroundColor = Color.Transparent;
			}

			if (_memberProfileFamily.Attachment2 != null)
			{
				Attachment2.Source = ImageSource.FromUri(_memberProfileFamily.Attachment2);
				Attachment2.BackgroundColor = Color.Transparent;
			}

			ActIndicatorBackground.IsVisible = false;
			ActIndicator.IsRunning = false;
			ActIndicator.IsVisible = false;
		}

		private void OnClickedProfileDetail()
		{
			Navigation.PushAsync(new MyProfileFamilyAddEdit(_memberProfileFamily, _addEditMode));
		}

		/// <summary>
		/// Only the "Photo Library" choice starts a selection; Cancel or dismissing the sheet
		/// matches neither check, so nothing happens.
		/// </summary>
		private async void OnClickedAddDocuments()
		{
			string PromptSource = "Upload Image From";

			if (Settings.AppLanguage == "BI")
			{
				PromptSource = "Unggah Gambar Dari";
			}

			if (Device.RuntimePlatform == Device.Android)
			{
				string action = await DisplayActionSheet(
						PromptSource,
						"Cancel",
						null,
						"Photo Library");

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
				string action = await DisplayActionSheet(
						PromptSource,
						"Cancel",
						null,
						"Photo Library");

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
			// The plugin is initialized before its capability flags are read.
			await CrossMedia.Current.Initialize();

			if (!CrossMedia.Current.IsPickPhotoSupported)
			{
				if (Settings.AppLanguage == "BI")
				{
					await DisplayAlert("Tidak ada foto yang dipilih", "Tidak ada foto", "OK");
				}
				else
				{
					await DisplayAlert("No Select Photo", "No Photo availabble", "OK");
				}
				return;
			}

			// Small size and quality 92 shrink the image before it is previewed and uploaded.
			_mediaFile = await Plugin.Media.CrossMedia.Current.PickPhotoAsync(new PickMediaOptions
			{
				PhotoSize = PhotoSize.Small,
				CompressionQuality = 92
			});

			if (_mediaFile == null)
				return;

			// Switches to the selected view, which shows the preview and the upload button.
			UploadedDocStack.IsVisible = false;
			SelectedDocStack.IsVisible = true;
			Btn_AddNewUpload.IsVisible = false;
			Btn_UploadPhoto.IsVisible = true;

			// The stream factory reads this pick's file each time the image loads, so a slot that
			// takes this source keeps showing it after a later pick.
			var file = _mediaFile;
			FileImage.Source = ImageSource.FromStream(() => file.GetStream());

		}

		private async void SelectPhotoFromCamera()
		{
			await CrossMedia.Current.Initialize();

			// Both a camera and capture support are needed; either one missing shows the alert and
			// stops.
			if (!Plugin.Media.CrossMedia.Current.IsCameraAvailable || !Plugin.Media.CrossMedia.Current.IsTakePhotoSupported)
			{
				if (Settings.AppLanguage == "BI")
				{
					await DisplayAlert("Tidak ada kamera", "Tidak ada kamera yang dipilih", "OK");
				}
				else
				{
					await DisplayAlert("No Camera", "No camera available.", "OK");
				}
				return;
			}

			// The photo is stored in the AttachNRIC directory under the passport number plus
			// ".jpg", so the number A1234567 gives A1234567.jpg.
			_mediaFile = await Plugin.Media.CrossMedia.Current.TakePhotoAsync(new StoreCameraMediaOptions
			{
				Directory = "AttachNRIC",
				Name = _memberProfileFamily.ICPassportNumber + ".jpg",
				PhotoSize = PhotoSize.Small,
				CompressionQuality = 92
			});

			if (_mediaFile == null)
				return;

			UploadedDocStack.IsVisible = false;
			SelectedDocStack.IsVisible = true;
			Btn_AddNewUpload.IsVisible = false;
			Btn_UploadPhoto.IsVisible = true;

			// Keeps the same per-capture stream factory as the library path.
			var file = _mediaFile;
			FileImage.Source = ImageSource.FromStream(() => file.GetStream());

		}


		/// <summary>
		/// Button handler that opens the same source prompt as tapping an empty slot.
		/// </summary>
		void AddNewDocOnClickAsync(System.Object sender, System.EventArgs e)
		{
			OnClickedAddDocuments();
		}

		private async void UploadFileOnClickAsync(object sender, EventArgs e)
		{
			ActIndicatorBackground.IsVisible = true;
			ActIndicator.IsRunning = true;
			ActIndicator.IsVisible = true;

			// The file part's name and file name carry explicit quote characters, so the path
			// /p/a.jpg is sent as "/p/a.jpg" with the quotes included.
			using var postData = new MultipartFormDataContent();

			postData.Add(new StreamContent(_mediaFile.GetStream()), "\"file\"", "\"" + _mediaFile.Path + "\"");

			using var httpClient = new HttpClient();

			string postResult;
			try
			{
				using var response = await httpClient.PostAsync(Settings.WebAPIURL + "api/Files/UploadMyProfileFamily?ID=" + _memberProfileFamily.ICPassportNumber, postData);

				// PostAsync does not throw on an error status, so an error status's body is read
				// here and falls to the error branch.
				postResult = await response.Content.ReadAsStringAsync();
			}
			catch (Exception ex)
			{
				// Network failures and timeouts end up here, and their message becomes the text of
				// the alert.
				postResult = ex.Message;
			}

			// The server's reply body is compared with its JSON-quoted form, so the success check
			// needs the surrounding quote characters; any other body, or a failed request's
			// message, is shown to the user as the error text.
			if (postResult == "\"OK\"")
			{
				// Slot 1 is filled first, then slot 2. If both are full, neither changes, but the
				// success alert is still shown.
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

				// Returns to the uploaded view so another image can be added.
				UploadedDocStack.IsVisible = true;
				SelectedDocStack.IsVisible = false;

				Btn_AddNewUpload.IsVisible = true;
				Btn_UploadPhoto.IsVisible = false;

				if (Settings.AppLanguage == "BI")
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
				await DisplayAlert("Upload Image", postResult, "OK");
			}

			// The indicator is hidden after both the success and the failure branch.
			ActIndicatorBackground.IsVisible = false;
			ActIndicator.IsRunning = false;
			ActIndicator.IsVisible = false;
		}


		private async void OnClickedDeleteDocuments(string documentNo)
		{
			if ((documentNo == "1" && Attachment1.Source == null) || (documentNo == "2" && Attachment2.Source == null))
			{
				OnClickedAddDocuments();
			}
			else
			{
				string PromptSureDelete = "Are you sure you want to Delete selected image?";

				if (Settings.AppLanguage == "BI")
				{
					PromptSureDelete = "Anda yakin ingin menghapus gambar yang dipilih?";
				}

				// "Delete" is the destructive button. Cancel returns "Cancel", and neither Cancel
				// nor dismissing the sheet reaches the delete call.
				string answer = await DisplayActionSheet(PromptSureDelete, "Cancel", "Delete");

				if (answer == "Delete")
				{
					ActIndicatorBackground.IsVisible = true;
					ActIndicator.IsRunning = true;
					ActIndicator.IsVisible = true;

					// UserUpdate is reused to tell the service which slot to delete, "1" or "2".
					_memberProfileFamily.UserUpdate = documentNo;

					var services = new APIServicesDeleteMyProfileFamilyAttachment<MemberProfileFamily>();
					var responseMessage = await services.PostAsync(_memberProfileFamily);

					ActIndicatorBackground.IsVisible = false;
					ActIndicator.IsRunning = false;
					ActIndicator.IsVisible = false;

					// Only "OK" clears the slot and "Error" shows an alert. Any other reply leaves
					// the page unchanged with no message.
					if (responseMessage == "OK")
					{
						if (documentNo == "1")
						{
							Attachment1.Source = null;
							// A cleared slot gets the light grey background that marks it as
							// empty.
							Attachment1.BackgroundColor = Color.FromRgb(242, 243, 244);
						}

						if (documentNo == "2")
						{
							Attachment2.Source = null;
							Attachment2.BackgroundColor = Color.FromRgb(242, 243, 244);
						}
					}

					if (responseMessage == "Error")
					{
						if (Settings.AppLanguage == "BI")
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
