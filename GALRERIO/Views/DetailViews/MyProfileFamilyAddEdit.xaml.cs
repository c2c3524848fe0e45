/*
 * Lets a user add or edit one family member's profile, or delete it. The constructor sets the
 * labels for the chosen language and shows either pickers or free-text entries depending on the
 * member segment. In Edit mode it also fills the form from the MemberProfileFamily it was given.
 * Save runs a fixed chain of required-field checks and stops at the first failure with an alert;
 * if all pass, it copies every field back onto the stored object and posts it through
 * APIServicesAddMemberProfileFamily. Delete asks for confirmation, posts the same object through
 * APIServicesDeleteMemberProfileFamily and, on success, rebuilds the main page around the family
 * list.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using GALRERIO.Models;
using GALRERIO.Services;

namespace GALRERIO.Views.DetailViews
{
    public partial class MyProfileFamilyAddEdit : ContentPage
    {
        /// <summary>
        /// The one model object read and written by the constructor, both click handlers and the
        /// attachment page. Save writes the form values into it before the post, whatever result
        /// the post later returns.
        /// </summary>
        private MemberProfileFamily _memberProfileFamily;

        /// <summary>
        /// Only the exact string "Edit" fills the form and shows the Delete button. Any other
        /// value, such as "Add", leaves the controls in their initial state, but the mode is still
        /// forwarded to the attachment page.
        /// </summary>
        public MyProfileFamilyAddEdit(MemberProfileFamily memberProfileFamily, string addEditMode)
        {
            InitializeComponent();

            _memberProfileFamily = memberProfileFamily;

            // Only the "BI" language setting replaces these three texts; any other value keeps the
            // labels' existing text.
            if (Helpers.Settings.AppLanguage == "BI")
            {
                Title = "Profil Anggota keluargaku";
                Lbl_ProfileDetail.Text = "Detail Profil";
                Lbl_Attachment.Text = "Paspor";
            }

            var attachmentTapped = new TapGestureRecognizer();
            // The lambda reads the field at tap time and forwards the same mode string, so the
            // attachment page works on this same member object. The navigation task is not
            // awaited, so the tap handler returns at once.
            attachmentTapped.Tapped += (s, e) => { Navigation.PushAsync(new MyProfileFamilyAttachNRIC(_memberProfileFamily, addEditMode)); };
            Lbl_Attachment.GestureRecognizers.Add(attachmentTapped);

            // International members type religion, race, state and country; the others pick them.
            bool isInternational = Helpers.Settings.MemberSegment == "BP International" || Helpers.Settings.MemberSegment == "Int. Patient";
            // Each pair is toggled to opposite states, so for every one of these four attributes
            // exactly one input is visible. Save reads from the same side, but it runs its own
            // segment check against Settings.
            Picker_Religion.IsVisible = !isInternational;
            Entry_ReligionInt.IsVisible = isInternational;
            Picker_Race.IsVisible = !isInternational;
            Entry_RaceInt.IsVisible = isInternational;
            Picker_State.IsVisible = !isInternational;
            Entry_StateInt.IsVisible = isInternational;
            Entry_Country.IsVisible = !isInternational;
            Entry_CountryInt.IsVisible = isInternational;

            // "Add" keeps the form empty; "Edit" shows the member's fields and offers Delete.
            if (addEditMode == "Edit")
            {
                Btn_Delete.IsVisible = true;

                // Pickers are selected by the stored string itself rather than by an index.
                Picker_IdentificationType.SelectedItem = _memberProfileFamily.IdentificationType;
                Entry_ICPassportNumber.Text = _memberProfileFamily.ICPassportNumber;
                Entry_MRN.Text = _memberProfileFamily.MRNNo;
                Picker_Salutation.SelectedItem = _memberProfileFamily.Salutation;
                Picker_Gender.SelectedItem = _memberProfileFamily.Gender;
                Entry_MemberName.Text = _memberProfileFamily.MemberName;
                Picker_MaritalStatus.SelectedItem = _memberProfileFamily.MaritalStatus;
                // International members get their four free-text values back. Other members get
                // three picker selections from the same model properties.
                if (isInternational)
                {
                    Entry_ReligionInt.Text = _memberProfileFamily.Religion;
                    Entry_RaceInt.Text = _memberProfileFamily.Race;
                    Entry_StateInt.Text = _memberProfileFamily.State;
                    Entry_CountryInt.Text = _memberProfileFamily.Country;
                }
                else
                {
                    Picker_Religion.SelectedItem = _memberProfileFamily.Religion;
                    Picker_Race.SelectedItem = _memberProfileFamily.Race;
                    Picker_State.SelectedItem = _memberProfileFamily.State;
                }
                Picker_Nationality.SelectedItem = _memberProfileFamily.Nationality;
                Entry_MobileNo.Text = _memberProfileFamily.MobileNo;
                Entry_Email.Text = _memberProfileFamily.EmailAddress;
                Entry_Address1.Text = _memberProfileFamily.Address1;
                Entry_Address2.Text = _memberProfileFamily.Address2;
                Entry_Address3.Text = _memberProfileFamily.Address3;
                Entry_Postcode.Text = _memberProfileFamily.PostCode;
                Entry_City.Text = _memberProfileFamily.City;
                Entry_Occupation.Text = _memberProfileFamily.Occupation;
                Entry_OccupationCompany.Text = _memberProfileFamily.OccupationCompany;
                // The stored date goes straight into the DatePicker. Save later refuses any date
                // whose year is 1900, so a member stored with such a date has to pick a new one
                // before saving.
                DatePicker_DOB.Date = _memberProfileFamily.DOB;
            }
        }

        /// <summary>
        /// Validation runs top to bottom. The first missing value shows an alert in the chosen
        /// language and returns, so nothing is posted until every check passes. Text fields count
        /// as missing when null, empty or whitespace only (for example "  " fails). Pickers fail
        /// only when nothing is selected.
        /// </summary>
        private async void SaveProfileOnClickAsync(object sender, EventArgs e)
        {
            // Validate value in text fields
            if (Picker_IdentificationType.SelectedItem == null)
            {
                if (Helpers.Settings.AppLanguage == "BI") { await DisplayAlert("Pesan Eror", "Silahkan pilih 'Identifikasi'.", "OK"); }
                else { await DisplayAlert("Save denied", "Please select 'Identification Type' before you can save.", "OK"); }
                return;
            }
            if (string.IsNullOrWhiteSpace(Entry_ICPassportNumber.Text))
            {
                if (Helpers.Settings.AppLanguage == "BI") { await DisplayAlert("Pesan Eror", "Silahkan masukan 'Nomor Paspor'.", "OK"); }
                else { await DisplayAlert("Save denied", "Please enter 'NRIC / Passport No' before you can save.", "OK"); }
                return;
            }
            if (Picker_Salutation.SelectedItem == null)
            {
                if (Helpers.Settings.AppLanguage == "BI") { await DisplayAlert("Pesan Eror", "Silahkan pilih 'Judul'.", "OK"); }
                else { await DisplayAlert("Save denied", "Please select 'Salutation' before you can save.", "OK"); }
                return;
            }
            if (Picker_Gender.SelectedItem == null)
            {
                if (Helpers.Settings.AppLanguage == "BI") { await DisplayAlert("Pesan Eror", "Silahkan pilih 'Jenis Kelamin'.", "OK"); }
                else { await DisplayAlert("Save denied", "Please select 'Gender' before you can save.", "OK"); }
                return;
            }
            if (string.IsNullOrWhiteSpace(Entry_MemberName.Text))
            {
                if (Helpers.Settings.AppLanguage == "BI") { await DisplayAlert("Pesan Eror", "Silahkan masukan 'Nama'.", "OK"); }
                else { await DisplayAlert("Save denied", "Please enter 'Name' before you can save.", "OK"); }
                return;
            }
            if (Picker_MaritalStatus.SelectedItem == null)
            {
                if (Helpers.Settings.AppLanguage == "BI") { await DisplayAlert("Pesan Eror", "Silahkan pilih 'Status Pernikahan'.", "OK"); }
                else { await DisplayAlert("Save denied", "Please select 'Marital Status' before you can save.", "OK"); }
                return;
            }
            // The segment is read again from Settings here instead of reusing the constructor's
            // flag. For the two international segments the typed text is checked; for every other
            // segment the picker selection is checked.
            if (Helpers.Settings.MemberSegment == "BP International" || Helpers.Settings.MemberSegment == "Int. Patient")
            {
                if (string.IsNullOrWhiteSpace(Entry_ReligionInt.Text))
                {
                    if (Helpers.Settings.AppLanguage == "BI") { await DisplayAlert("Pesan Eror", "Silahkan masukan 'Agama'.", "OK"); }
                    else { await DisplayAlert("Save denied", "Please enter 'Religion' before you can proceed.", "OK"); }
                    return;
                }
            }
            else
            {
                if (Picker_Religion.SelectedItem == null)
                {
                    if (Helpers.Settings.AppLanguage == "BI") { await DisplayAlert("Pesan Eror", "Silahkan masukan 'Agama'.", "OK"); }
                    else { await DisplayAlert("Save denied", "Please select 'Religion' before you can save.", "OK"); }
                    return;
                }
            }
            if (Helpers.Settings.MemberSegment == "BP International" || Helpers.Settings.MemberSegment == "Int. Patient")
            {
                if (string.IsNullOrWhiteSpace(Entry_RaceInt.Text))
                {
                    if (Helpers.Settings.AppLanguage == "BI") { await DisplayAlert("Pesan Eror", "Silahkan masukan 'Bangsa'.", "OK"); }
                    else { await DisplayAlert("Save denied", "Please enter 'Race' before you can proceed.", "OK"); }
                    return;
                }
            }
            else
            {
                if (Picker_Race.SelectedItem == null)
                {
                    if (Helpers.Settings.AppLanguage == "BI") { await DisplayAlert("Pesan Eror", "Silahkan masukan 'Bangsa'.", "OK"); }
                    else { await DisplayAlert("Save denied", "Please select 'Race' before you can save.", "OK"); }
                    return;
                }
            }
            if (Picker_Nationality.SelectedItem == null)
            {
                if (Helpers.Settings.AppLanguage == "BI") { await DisplayAlert("Pesan Eror", "Silahkan pilih 'Kebangsaan'.", "OK"); }
                else { await DisplayAlert("Save denied", "Please select 'Nationality' before you can save.", "OK"); }
                return;
            }
            if (string.IsNullOrWhiteSpace(Entry_MobileNo.Text))
            {
                if (Helpers.Settings.AppLanguage == "BI") { await DisplayAlert("Pesan Eror", "Silahkan masukan 'Nomor Handphone'.", "OK"); }
                else { await DisplayAlert("Save denied", "Please enter 'Mobile Number' before you can save.", "OK"); }
                return;
            }
            if (string.IsNullOrWhiteSpace(Entry_Email.Text))
            {
                if (Helpers.Settings.AppLanguage == "BI") { await DisplayAlert("Pesan Eror", "Silahkan masukan 'Alamat Email'.", "OK"); }
                else { await DisplayAlert("Save denied", "Please enter 'Email' before you can save.", "OK"); }
                return;
            }
            if (string.IsNullOrWhiteSpace(Entry_Address1.Text))
            {
                if (Helpers.Settings.AppLanguage == "BI") { await DisplayAlert("Pesan Eror", "Silahkan masukan 'Alamat'.", "OK"); }
                else { await DisplayAlert("Save denied", "Please enter 'Address' before you can save.", "OK"); }
                return;
            }
            if (string.IsNullOrWhiteSpace(Entry_Postcode.Text))
            {
                if (Helpers.Settings.AppLanguage == "BI") { await DisplayAlert("Pesan Eror", "Silahkan masukan 'Kode Pos'.", "OK"); }
                else { await DisplayAlert("Save denied", "Please enter 'Postcode' before you can save.", "OK"); }
                return;
            }
            if (string.IsNullOrWhiteSpace(Entry_City.Text))
            {
                if (Helpers.Settings.AppLanguage == "BI") { await DisplayAlert("Pesan Eror", "Silahkan masukan 'Kota'.", "OK"); }
                else { await DisplayAlert("Save denied", "Please enter 'City' before you can save.", "OK"); }
                return;
            }
            if (Helpers.Settings.MemberSegment == "BP International" || Helpers.Settings.MemberSegment == "Int. Patient")
            {
                if (string.IsNullOrWhiteSpace(Entry_StateInt.Text))
                {
                    if (Helpers.Settings.AppLanguage == "BI") { await DisplayAlert("Pesan Eror", "Silahkan masukan 'Negara Bagian'.", "OK"); }
                    else { await DisplayAlert("Save denied", "Please enter 'State' before you can proceed.", "OK"); }
                    return;
                }
            }
            else
            {
                if (Picker_State.SelectedItem == null)
                {
                    if (Helpers.Settings.AppLanguage == "BI") { await DisplayAlert("Pesan Eror", "Silahkan masukan 'Negara Bagian'.", "OK"); }
                    else { await DisplayAlert("Save denied", "Please select 'State' before you can save.", "OK"); }
                    return;
                }
            }
            // Only the two international segments have a country check. It has no else branch, so
            // for other segments the country value is not validated before saving.
            if (Helpers.Settings.MemberSegment == "BP International" || Helpers.Settings.MemberSegment == "Int. Patient")
            {
                if (string.IsNullOrWhiteSpace(Entry_CountryInt.Text))
                {
                    if (Helpers.Settings.AppLanguage == "BI") { await DisplayAlert("Pesan Eror", "Silahkan masukan 'Negara'.", "OK"); }
                    else { await DisplayAlert("Save denied", "Please enter 'Country' before you can proceed.", "OK"); }
                    return;
                }
            }
            if (string.IsNullOrWhiteSpace(Entry_Occupation.Text))
            {
                if (Helpers.Settings.AppLanguage == "BI") { await DisplayAlert("Pesan Eror", "Silahkan masukan 'Pekerjaan'.", "OK"); }
                else { await DisplayAlert("Save denied", "Please enter 'Occupation' before you can save.", "OK"); }
                return;
            }
            if (string.IsNullOrWhiteSpace(Entry_OccupationCompany.Text))
            {
                if (Helpers.Settings.AppLanguage == "BI") { await DisplayAlert("Pesan Eror", "Silahkan masukan 'Nama Perusahaan'.", "OK"); }
                else { await DisplayAlert("Save denied", "Please enter 'Company Name' before you can save.", "OK"); }
                return;
            }
            // A date whose year is 1900 counts as no date picked. The year is compared as text, so
            // 15 March 1900 is refused while 1 January 1901 passes.
            if (DatePicker_DOB.Date.Year.ToString() == "1900")
            {
                if (Helpers.Settings.AppLanguage == "BI") { await DisplayAlert("Pesan Eror", "Silahkan pilih 'Tanggal Lahir'.", "OK"); }
                else { await DisplayAlert("Save denied", "Please select 'Date of Birth' before you can save.", "OK"); }
                return;
            }

            // Show activity indicator
            ActIndicatorBackground.IsVisible = true;
            // The overlay and spinner stay up for the whole awaited post. They are hidden as soon
            // as it returns, before any result alert appears.
            ActIndicator.IsRunning = true;
            ActIndicator.IsVisible = true;

            // Template request to API
            if (Helpers.Settings.MemberSegment == "BP International" || Helpers.Settings.MemberSegment == "Int. Patient")
            {
                // International segments save the typed values; the hidden pickers are not read.
                _memberProfileFamily.Religion = Entry_ReligionInt.Text;
                _memberProfileFamily.Race = Entry_RaceInt.Text;
                _memberProfileFamily.State = Entry_StateInt.Text;
                _memberProfileFamily.Country = Entry_CountryInt.Text;
            }
            else
            {
                // ToString cannot meet a null SelectedItem here, because the validation above
                // returned for each empty picker in this branch. Country is taken from
                // Entry_Country as typed, since no check covers it for these segments.
                _memberProfileFamily.Religion = Picker_Religion.SelectedItem.ToString();
                _memberProfileFamily.Race = Picker_Race.SelectedItem.ToString();
                _memberProfileFamily.State = Picker_State.SelectedItem.ToString();
                _memberProfileFamily.Country = Entry_Country.Text;
            }

            // The parent link comes from the Username held in Settings at save time, not from any
            // form field.
            _memberProfileFamily.ParentICPassportNumber = Helpers.Settings.Username;
            // MRN has no check above, so an empty or null entry is saved as it is.
            _memberProfileFamily.MRNNo = Entry_MRN.Text;
            // These picker reads are covered by the earlier null checks, which run in the same
            // order as the fields here.
            _memberProfileFamily.IdentificationType = Picker_IdentificationType.SelectedItem.ToString();
            _memberProfileFamily.ICPassportNumber = Entry_ICPassportNumber.Text;

            _memberProfileFamily.MobileNo = Entry_MobileNo.Text;
            _memberProfileFamily.EmailAddress = Entry_Email.Text;

            _memberProfileFamily.Salutation = Picker_Salutation.SelectedItem.ToString();
            _memberProfileFamily.Gender = Picker_Gender.SelectedItem.ToString();
            _memberProfileFamily.MemberName = Entry_MemberName.Text;
            _memberProfileFamily.DOB = DatePicker_DOB.Date;
            _memberProfileFamily.Nationality = Picker_Nationality.SelectedItem.ToString();

            _memberProfileFamily.MaritalStatus = Picker_MaritalStatus.SelectedItem.ToString();
            _memberProfileFamily.Address1 = Entry_Address1.Text;
            // Address2 and Address3 are optional: they have no check above and are copied even
            // when empty.
            _memberProfileFamily.Address2 = Entry_Address2.Text;
            _memberProfileFamily.Address3 = Entry_Address3.Text;
            _memberProfileFamily.PostCode = Entry_Postcode.Text;
            _memberProfileFamily.City = Entry_City.Text;

            _memberProfileFamily.Occupation = Entry_Occupation.Text;
            _memberProfileFamily.OccupationCompany = Entry_OccupationCompany.Text;

            APIServicesAddMemberProfileFamily<MemberProfileFamily> Service = new APIServicesAddMemberProfileFamily<MemberProfileFamily>();
            // PostAsync sends the filled object and returns a status string. Only "OK",
            // "RecNotFound" and "Error" produce an alert below.
            var response = await Service.PostAsync(_memberProfileFamily);

            // Hide activity indicator
            ActIndicatorBackground.IsVisible = false;
            ActIndicator.IsRunning = false;
            ActIndicator.IsVisible = false;

            // The three checks are separate ifs on distinct values, so at most one alert appears.
            // The page stays open after a successful save, with the form still showing what was
            // sent.
            if (response == "OK")
            {
                if (Helpers.Settings.AppLanguage == "BI") { await DisplayAlert("Profil Anggota keluarga", "Berhasil disimpan.", "OK"); }
                else { await DisplayAlert("Family Profile", "Successfully saved.", "OK"); }
            }

            if (response == "RecNotFound")
            {
                if (Helpers.Settings.AppLanguage == "BI") { await DisplayAlert("Pesan eror", "Rekor tidak ditemukan, silakan coba lagi nanti.", "OK"); }
                else { await DisplayAlert("Save denied", "Record not found, please try again later.", "OK"); }
            }

            if (response == "Error")
            {
                if (Helpers.Settings.AppLanguage == "BI") { await DisplayAlert("Pesan eror", "Kesalahan menyimpan catatan ... coba lagi nanti.", "OK"); }
                else { await DisplayAlert("Error Message", "Error while saving record, please try again later.", "OK"); }
            }
        }

        /// <summary>
        /// The action sheet returns the text of the tapped button, and only "Delete" goes ahead.
        /// The button texts stay in English in both languages, which keeps the comparison with
        /// "Delete" valid when the message is shown in the "BI" language.
        /// </summary>
        private async void DeleteProfileOnClickAsync(object sender, EventArgs e)
        {
            string DisplayAlertMsg = "Are you sure you want to Delete selected family member?";
            if (Helpers.Settings.AppLanguage == "BI") { DisplayAlertMsg = "Anda yakin ingin menghapus anggota keluarga yang dipilih?"; }
            string DismissAlert = await DisplayActionSheet(DisplayAlertMsg, "Cancel", "Delete");

            if (DismissAlert == "Delete")
            {
                // Show activity indicator
                ActIndicatorBackground.IsVisible = true;
                ActIndicator.IsRunning = true;
                ActIndicator.IsVisible = true;

                // Template request to API
                APIServicesDeleteMemberProfileFamily<MemberProfileFamily> Service = new APIServicesDeleteMemberProfileFamily<MemberProfileFamily>();
                // The whole stored object is posted, including any form values copied into it by
                // an earlier Save on this page.
                var response = await Service.PostAsync(_memberProfileFamily);

                // Hide activity indicator
                ActIndicatorBackground.IsVisible = false;
                ActIndicator.IsRunning = false;
                ActIndicator.IsVisible = false;

                // Check response
                if (response == "OK")
                {
                    if (Helpers.Settings.AppLanguage == "BI") { await DisplayAlert("Anggota keluarga", "Berhasil dihapus.", "OK"); }
                    else { await DisplayAlert("Family Member", "Successfully deleted.", "OK"); }
                    // Success replaces the app's main page with a new MasterDetail showing the
                    // family list. This drops this page and its navigation stack instead of
                    // popping back to the previous page.
                    Application.Current.MainPage = new Menu.MasterDetail
                    {
                        Detail = new NavigationPage(new MyProfileFamily())
                    };
                }
                else if (response == "GotApptMade")
                {
                    // This status leaves the member in place and only explains why the delete was
                    // refused.
                    if (Helpers.Settings.AppLanguage == "BI") { await DisplayAlert("Pesan eror!", "Anggota keluarga sudah membuat temu janji sebelumnya, tidak bisa dihapus.", "OK"); }
                    else { await DisplayAlert("Delete denied!", "The family member already made an appointment before.", "OK"); }
                }
                else
                {
                    // Every other status, including an unexpected one, falls to this generic error
                    // alert, and the page stays open so the user can try again.
                    if (Helpers.Settings.AppLanguage == "BI") { await DisplayAlert("Pesan eror", "Kesalahan menyimpan catatan ... coba lagi nanti.", "OK"); }
                    else { await DisplayAlert("Error Message", "Error while deleting record... please try again later.", "OK"); }
                }
            }
        }
    }
}
