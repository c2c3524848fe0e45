/*
 * Shows and edits the next-of-kin part of the member profile. It works on the object MyProfile
 * passes in, or on an empty one when given null. InitFunction fetches a fresh profile when that
 * object has no IC/passport number, which happens when it was passed before loading.
 * SaveProfileOnClickAsync writes the four next-of-kin entries onto the object and posts the whole
 * profile, using the same "OK" check and alerts as MyProfile.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using GALRERIO.Helpers;
using GALRERIO.Models;
using GALRERIO.Services;

namespace GALRERIO.Views.DetailViews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MyProfileNextOfKin : ContentPage
    {
        /// <summary>
        /// While this is the object passed from MyProfile, edits made here also change that page's
        /// profile, until a fetch here replaces the reference.
        /// </summary>
        private MemberProfile _memberProfile;

        public MyProfileNextOfKin(MemberProfile memberProfile)
        {
            InitializeComponent();

            _memberProfile = memberProfile ?? new MemberProfile();

            if (Settings.AppLanguage == "BI")
            {
                Title = "Data Pribadi";
                Lbl_ProfileDetail.Text = "Detail Pribadi";
                Lbl_NextOfKin.Text = "Keluarga Terdekat";
                Lbl_Attachment.Text = "Paspor";
                Btn_Save.Text = "Simpan";
            }

            var labelProfileDetailTapped = new TapGestureRecognizer();
            // Pushes a new MyProfile on top of this page rather than going back, and that new page
            // fetches the profile again.
            labelProfileDetailTapped.Tapped += (s, e) => { Navigation.PushAsync(new MyProfile()); };
            Lbl_ProfileDetail.GestureRecognizers.Add(labelProfileDetailTapped);

            var labelAttachmentTapped = new TapGestureRecognizer();
            labelAttachmentTapped.Tapped += (s, e) => { Navigation.PushAsync(new MyProfileAttachNRIC(_memberProfile)); };
            Lbl_Attachment.GestureRecognizers.Add(labelAttachmentTapped);

            InitFunction();
        }

        private async void InitFunction()
        {
            // A profile handed over before it was loaded is fetched here.
            if (string.IsNullOrEmpty(_memberProfile.ICPassportNumber))
            {
                ShowActIndicator(true);
                // Replacing the reference detaches this page from the caller's object, so later
                // edits here no longer reach MyProfile.
                _memberProfile = await new APIServices().GetMyProfileAsync(Settings.AccessToken);
                ShowActIndicator(false);
            }

            Entry_NokICPassportNumber.Text = _memberProfile.NokICPassportNumber;
            Entry_NokICName.Text = _memberProfile.NokICName;
            Entry_NokRelationship.Text = _memberProfile.NokRelationship;
            Entry_NokPhone.Text = _memberProfile.NokPhone;
        }

        private async void SaveProfileOnClickAsync(object sender, EventArgs e)
        {
            ShowActIndicator(true);

            // Only these four fields change; everything else in the profile is posted as held.
            _memberProfile.NokICPassportNumber = Entry_NokICPassportNumber.Text;
            _memberProfile.NokICName = Entry_NokICName.Text;
            _memberProfile.NokRelationship = Entry_NokRelationship.Text;
            _memberProfile.NokPhone = Entry_NokPhone.Text;

            var response = await new APIServicesEditMyProfile<MemberProfile>().PostAsync(_memberProfile);

            ShowActIndicator(false);

            // Unlike MyProfile, a success here updates no Settings value.
            if (response == "OK")
            {
                if (Settings.AppLanguage == "BI") { await DisplayAlert("Keluarga Terdekat", "Berhasil disimpan.", "OK"); }
                else { await DisplayAlert("Next of Kin", "Successfully saved.", "OK"); }
            }
            else
            {
                if (Settings.AppLanguage == "BI") { await DisplayAlert("Pesan eror", "Kesalahan menyimpan catatan ... coba lagi nanti.", "OK"); }
                else { await DisplayAlert("Error Message", "Error while saving record, please try again later.", "OK"); }
            }
        }

        private void ShowActIndicator(bool show)
        {
            ActIndicatorBackground.IsVisible = show;
            ActIndicator.IsRunning = show;
            ActIndicator.IsVisible = show;
        }
    }
}
