/*
 * Shows and edits the signed-in member's personal details. The constructor relabels the page when
 * Settings.AppLanguage is "BI" and makes the next-of-kin and attachment labels push their pages.
 * It then starts InitFunction, which fetches the profile with the stored access token and fills
 * the entries. SaveProfileOnClickAsync copies the entries back onto the same object and posts it.
 * The fetch, both tap handlers and the save share the one _memberProfile field, so a tap before
 * the fetch ends hands over the empty placeholder, which the next-of-kin page then fetches for
 * itself.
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
    public partial class MyProfile : ContentPage
    {
        readonly APIServices _apiServices = new APIServices();
        /// <summary>
        /// Starts empty so taps and saves never see null. The handlers read this field when tapped,
        /// so they pass whichever object InitFunction has stored by then.
        /// </summary>
        private MemberProfile _memberProfile = new MemberProfile();

        public MyProfile()
        {
            InitializeComponent();

            if (Settings.AppLanguage == "BI")
            {
                Title = "Data Pribadi";
                Lbl_ProfileDetail.Text = "Detail Pribadi";
                Lbl_NextOfKin.Text = "Keluarga Terdekat";
                Lbl_Attachment.Text = "Paspor";
                Btn_Save.Text = "Simpan";
            }

            var labelNextOfKinTapped = new TapGestureRecognizer();
            labelNextOfKinTapped.Tapped += (s, e) => { Navigation.PushAsync(new MyProfileNextOfKin(_memberProfile)); };
            Lbl_NextOfKin.GestureRecognizers.Add(labelNextOfKinTapped);

            var labelAttachmentTapped = new TapGestureRecognizer();
            labelAttachmentTapped.Tapped += (s, e) => { Navigation.PushAsync(new MyProfileAttachNRIC(_memberProfile)); };
            Lbl_Attachment.GestureRecognizers.Add(labelAttachmentTapped);

            // InitFunction is async void, so the constructor returns before the profile arrives,
            // and the entries stay empty behind the indicator until then.
            InitFunction();
        }

        private async void InitFunction()
        {
            ShowActIndicator(true);

            _memberProfile = await _apiServices.GetMyProfileAsync(Settings.AccessToken);

            Entry_MemberName.Text = _memberProfile.MemberName;
            Entry_ICPassportNumber.Text = _memberProfile.ICPassportNumber;
            Entry_MobileNo.Text = _memberProfile.MobileNo;
            Entry_Email.Text = _memberProfile.EmailAddress;
            Entry_Address1.Text = _memberProfile.Address1;
            Entry_Address2.Text = _memberProfile.Address2;
            Entry_Address3.Text = _memberProfile.Address3;
            Entry_Postcode.Text = _memberProfile.PostCode;
            Entry_City.Text = _memberProfile.City;
            Entry_State.Text = _memberProfile.State;
            Entry_Religion.Text = _memberProfile.Religion;
            Entry_Occupation.Text = _memberProfile.Occupation;
            Entry_OccupationCompany.Text = _memberProfile.OccupationCompany;

            ShowActIndicator(false);
        }

        private async void SaveProfileOnClickAsync(object sender, EventArgs e)
        {
            ShowActIndicator(true);

            // Every shown field except the IC/passport number is copied back, so that number is
            // posted exactly as fetched.
            _memberProfile.MemberName = Entry_MemberName.Text;
            _memberProfile.MobileNo = Entry_MobileNo.Text;
            _memberProfile.EmailAddress = Entry_Email.Text;
            _memberProfile.Address1 = Entry_Address1.Text;
            _memberProfile.Address2 = Entry_Address2.Text;
            _memberProfile.Address3 = Entry_Address3.Text;
            _memberProfile.PostCode = Entry_Postcode.Text;
            _memberProfile.City = Entry_City.Text;
            _memberProfile.State = Entry_State.Text;
            _memberProfile.Religion = Entry_Religion.Text;
            _memberProfile.Occupation = Entry_Occupation.Text;
            _memberProfile.OccupationCompany = Entry_OccupationCompany.Text;

            // Once the profile is loaded, the next-of-kin page is handed this same object, so
            // next-of-kin values typed there, even unsaved ones, travel with this post.
            var response = await new APIServicesEditMyProfile<MemberProfile>().PostAsync(_memberProfile);

            ShowActIndicator(false);

            // Only the exact reply "OK" counts as success; anything else shows the failure alert
            // and leaves Settings.MemberName unchanged.
            if (response == "OK")
            {
                Settings.MemberName = _memberProfile.MemberName;
                if (Settings.AppLanguage == "BI") { await DisplayAlert("Data Pribadi", "Berhasil disimpan.", "OK"); }
                else { await DisplayAlert("My Profile", "Successfully saved.", "OK"); }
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
