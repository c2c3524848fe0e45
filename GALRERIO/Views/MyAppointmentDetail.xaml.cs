/*
 * Shows one appointment that the caller passes in and lets the user open its documents, delete it,
 * or close the page. The constructor stores the appointment before InitFunction fills the labels,
 * then attaches tap handlers. Delete sends the appointment to a delete service and, on "OK",
 * rebuilds the main page. Close fetches the appointment again by its code and rebuilds the main
 * page on a tab chosen by its record status. When AppLanguage is "BI", the shown texts are
 * replaced with translated strings.
 */
using System.Net.Http.Headers;
using System.Net.Http;
using Xamarin.Forms;
using System.Runtime.CompilerServices;
using System;
using Xamarin.Forms.Xaml;
using System.Net.NetworkInformation;
using Newtonsoft.Json;
using Xamarin.Essentials;

using GALRERIO.Services;
using GALRERIO.Models;

namespace GALRERIO.Views
{
    public partial class MyAppointmentDetail : ContentPage
    {

        APIServices _apiServices = new APIServices();
        /// <summary>
        /// This placeholder is replaced in the constructor and again in CloseButtonOnClickAsync.
        /// </summary>
        AppointmentTable _appointmentTable = new AppointmentTable();

        public MyAppointmentDetail(AppointmentTable appointmentTable)
        {
            InitializeComponent();

            // This must be assigned before InitFunction runs, because InitFunction reads the
            // appointment's fields.
            _appointmentTable = appointmentTable;

            InitFunction();

            //Payment Type for Upload Documents
            if (_appointmentTable.PaymentType == "Insurance")
            {
                Lbl_ApptDocuments.Text = "Upload Document";
                var ApptDocumentsClicked = new TapGestureRecognizer();
                ApptDocumentsClicked.Tapped += (s, e) =>
                {
                    OnClickedApptDocuments();
                };
                Lbl_ApptDocuments.GestureRecognizers.Add(ApptDocumentsClicked);
            }
            else
            {
                // For other payment types the label is emptied and has no tap recognizer, so there
                // is nothing to tap.
                Lbl_ApptDocuments.Text = "";
            }

            var CloseButtonOnClicked = new TapGestureRecognizer();
            CloseButtonOnClicked.Tapped += (s, e) =>
            {
                // The async handler is not awaited, so the tap returns at once while the refetch
                // runs.
                CloseButtonOnClickAsync(s, e);
            };
            lbl_CloseButton.GestureRecognizers.Add(CloseButtonOnClicked);


        }

        /// <summary>
        /// This relies on the current main page being a MasterDetailPage; the `as` cast gives null
        /// for any other page type.
        /// </summary>
        private void OnClickedApptDocuments()
        {

            (Application.Current.MainPage as MasterDetailPage).Navigation.PushModalAsync(new MyAppointmentDocs(_appointmentTable));

        }

        private async void InitFunction()
        {

            // Value throws if AppointmentDate is null, so every appointment shown here needs a
            // date.
            DateTime myDate = _appointmentTable.AppointmentDate.Value;
            lbl_ApptDate.Text = myDate.ToString("dd/MM/yyyy");
            lbl_DoctorName.Text = _appointmentTable.DoctorName;
            lbl_Specialties.Text = _appointmentTable.Specialties;

            if (_appointmentTable.QRCode != null)
            {
                Img_ApptORCode.Source = ImageSource.FromUri(_appointmentTable.QRCode);
            }
            // Only the exact string "Registered" shows the QR sections; any other status,
            // including null, shows the pending message instead.
            if (_appointmentTable.CSARegisterStatus == "Registered")
            {
                QRCodeImgStack.IsVisible = true;
                lbl_QRCode.IsVisible = true;
                QRCodeStack.IsVisible = true;

                RegPendingMsgStack.IsVisible = false;
                
            }
            else
            {
                QRCodeImgStack.IsVisible = false;
                lbl_QRCode.IsVisible = false;
                QRCodeStack.IsVisible = false;
                
                RegPendingMsgStack.IsVisible = true;
            }

            // When the language is not "BI", the texts set in the XAML stay as they are.
            if (GALRERIO.Helpers.Settings.AppLanguage == "BI")
            {
                Lbl_PageTitle.Text = "Detail Temu Janji Saya";
                Lbl_PageDesc.Text = "Kode QR check-in Anda akan ditampilkan di sini setelah temu janji Reg. Status ditunjukkan 'Ready for Check-In'";
                lbl_QRCode.Text = "Lanjutkan ke perawat klinik jika Anda tidak dapat check-in di mesin kios dengan kode QR ini";

                lbl_CloseButton.Text = "Tutup";

                Btn_CloseButton.Text = "Tutup";
                Btn_DeleteAppointment.Text = "Hapus Temu Janji";
            }
        }

        private async void DeleteAppointmentOnClickAsync(object sender, EventArgs e)
        {
            var Message = "Are you sure you want to Delete this appointment?";
            if (GALRERIO.Helpers.Settings.AppLanguage == "BI")
            {
                Message = "Anda yakin ingin menghapus temu janji ini?";
            }

            // The action sheet returns the text of the pressed button, so Cancel or dismissing the
            // sheet skips deletion.
            var answer = await DisplayActionSheet(Message, "Cancel", "Delete");
            if (answer == "Delete")
            {
                // The busy overlay covers the page during the request and is hidden once a
                // response comes back.
                ActIndicatorBackground.IsVisible = true;
                ActIndicator.IsRunning = true;
                ActIndicator.IsVisible = true;

                // This local variable hides the field of the same name, and is used only for this
                // post.
                APIServicesDeleteAppointment<AppointmentTable> _apiServices = new APIServicesDeleteAppointment<AppointmentTable>();

                var response = await _apiServices.PostAsync(_appointmentTable);
                ActIndicatorBackground.IsVisible = false;
                ActIndicator.IsRunning = false;
                ActIndicator.IsVisible = false;


                // Only "OK" and "Error" are handled; any other response string shows no message.
                if (response == "OK")
                {
                    if (GALRERIO.Helpers.Settings.AppLanguage == "BI")
                    {
                        await DisplayAlert("Temu janji", "Berhasil dihapus.", "OK");
                    }
                    else
                    {
                        await DisplayAlert("Appointment", "Successfully deleted.", "OK");
                    }

                    // The tab is chosen before the new MasterDetail is built, so it opens on the
                    // appointments list.
                    GALRERIO.Helpers.Settings.TabViewSelected = "MyAppointment";
                    // Clearing Parent and replacing MainPage rebuilds the whole menu, so the
                    // deleted appointment no longer appears.
                    Application.Current.MainPage.Parent = null;
                    Application.Current.MainPage = new Menu.MasterDetail();

                }

                if (response == "Error")
                {
                    if (GALRERIO.Helpers.Settings.AppLanguage == "BI")
                    {
                        await DisplayAlert("Pesan eror", "Kesalahan menghapus catatan ... coba lagi nanti.", "OK");
                    }
                    else
                    {
                        await DisplayAlert("Error Message", "Error while deleting record... please try again later.", "OK");
                    }
                }

            }
        }

        private async void CloseButtonOnClickAsync(object sender, EventArgs e)
        {
            var AccessToken = GALRERIO.Helpers.Settings.AccessToken;
            var AppointmetnCode = _appointmentTable.AppointmentCode;

            // The fresh copy replaces the stored appointment, so the status check below uses the
            // server's current record status.
            _appointmentTable = await _apiServices.GetMyAppointmentAsync(AppointmetnCode, AccessToken);

            // "Checked In" sends the user to the clinic queue tab; any other status returns them
            // to the appointments tab.
            if (_appointmentTable.RecordStatus == "Checked In")
            {
                GALRERIO.Helpers.Settings.TabViewSelected = "ClinicQueue";

                Application.Current.MainPage.Parent = null;
                Application.Current.MainPage = new Menu.MasterDetail();
            }
            else
            {
                GALRERIO.Helpers.Settings.TabViewSelected = "MyAppointment";
                Application.Current.MainPage.Parent = null;
                Application.Current.MainPage = new Menu.MasterDetail();
            }

        }
    }
}
