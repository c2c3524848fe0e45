/*
 * Lets the user book a doctor appointment from a chosen doctor profile. The constructor fills the
 * doctor header, then InitFunction binds the patient and date pickers to their view models.
 * Picking a date rebinds the session picker for that date. The save handler runs a fixed chain of
 * checks, each showing a bilingual alert and returning, then on Android or iOS posts an
 * AppointmentTable. It branches on the returned string: a known error code, an empty failure, or
 * an appointment id. On success it either opens the document upload page for insurance or rebuilds
 * the main menu on the appointments tab.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Plugin.Media;
using Plugin.Media.Abstractions;
using GALRERIO.Helpers;
using GALRERIO.Models;
using GALRERIO.ViewModels;
using GALRERIO.Services;
using System.Net.Http;
using System.Net.Http.Headers;

namespace GALRERIO.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NewAppointment : ContentPage
    {
        /// <summary>
        /// Used here only after a successful post, to fetch the new appointment by id.
        /// </summary>
        APIServices _apiServices = new APIServices();
        /// <summary>
        /// Refilled field by field on every save attempt. After a successful post it is replaced by
        /// the server's copy, which is then handed to MyAppointmentDocs.
        /// </summary>
        AppointmentTable _appointmentTable = new AppointmentTable();

        /// <summary>
        /// Lbl_DoctorName.Text set here acts as the doctor key for the date and time view models
        /// and for the posted DoctorName. It must therefore be set before InitFunction runs.
        /// </summary>
        public NewAppointment(DoctorProfile doctorProfile)
        {
            InitializeComponent();

            Img_DoctorPhoto.Source = ImageSource.FromUri(doctorProfile.PhotoFileNameV2);
            Lbl_DoctorName.Text = doctorProfile.DoctorName;
            Lbl_Specialties.Text = doctorProfile.Specialties;

            InitFunction();
        }

        /// <summary>
        /// Marked async but contains no await, so it runs to completion inside the constructor.
        /// </summary>
        private async void InitFunction()
        {
            var patients = new AppointmentPatientViewModel();
            Picker_ICPassportNumber.BindingContext = patients;
            // When the patient list property changes, this selects the entry whose
            // ICPassportNumber equals Settings.Username. FirstOrDefault leaves the picker empty if
            // no patient matches.
            patients.PropertyChanged += (s, e) => { if (e.PropertyName == nameof(patients.AppointmentPatientList)) Picker_ICPassportNumber.SelectedItem = patients.AppointmentPatientList.FirstOrDefault(p => p.ICPassportNumber == Settings.Username); };
            // Available dates are looked up by the displayed doctor name, not by an id.
            Picker_AppointmentDate.BindingContext = new DoctorAvailableApptDateViewModel(Lbl_DoctorName.Text);

            // Only the exact value "BI" switches the labels. In that mode the payment-type
            // controls are hidden, and the save handler supplies "Self-paying" itself.
            if (Settings.AppLanguage == "BI")
            {
                Title = "Temu Janji Baru";
                Lbl_SpecialtyTitle.Text = "Spesialisasi";
                Lbl_PatientNRICTitle.Text = "NRIC / Nomor Paspor";
                Lbl_AppointmentDateTitle.Text = "Tanggal Pengangkatan";
                Lbl_AppointmentTimeTitle.Text = "Waktu Perjanjian";
                Picker_ICPassportNumber.Title = "Pilih NRIC / Nomor Paspor pasien";
                Picker_AppointmentDate.Title = "Pilih tanggal temu janji";
                Picker_AppointmentSession.Title = "Pilih waktu temu janji";
                Lbl_SelfPayTitle.IsVisible = false;
                Picker_PaymentType.IsVisible = false;
                Lbl_InsuranceRemark.IsVisible = false;
                Btn_SaveAppointment.Text = "Buat Janji Sekarang";
            }
        }

        /// <summary>
        /// Each date change replaces the session picker's whole binding context, so the times
        /// listed always belong to the latest date with a usable CalendarDateChar.
        /// </summary>
        private void OnPickerAppointmentDateSelectedIndexChanged(object sender, EventArgs e)
        {
            var picker = (Picker)sender;
            DoctorAvailableApptDate doctorAvailableApptDate = new DoctorAvailableApptDate();

            doctorAvailableApptDate = (DoctorAvailableApptDate)picker.SelectedItem;

            // A null or empty CalendarDateChar skips the rebind, leaving the session picker on its
            // previous context.
            if (doctorAvailableApptDate.CalendarDateChar != null && doctorAvailableApptDate.CalendarDateChar != "")
            {
                Picker_AppointmentSession.BindingContext = new DoctorAvailableApptTimeViewModel(Lbl_DoctorName.Text, doctorAvailableApptDate.CalendarDateChar);
            }
        }

        /// <summary>
        /// The checks run in a fixed order: patient, doctor, date, session, payment type, identity
        /// document, next of kin, then profile fields. Each shows one alert and returns, so the
        /// user sees only the first missing item.
        /// </summary>
        private async void SaveAppointmentOnClickAsync(object sender, EventArgs e)
        {
            if (Picker_ICPassportNumber.SelectedItem == null)
            {
                if (Settings.AppLanguage == "BI")
                {
                    await DisplayAlert("Pesan Eror", "Silahkan pilih 'NRIC / Nomor Paspor'.", "OK");
                }
                else
                {
                    await DisplayAlert("Save denied", "Please select 'Patient NRIC / Passport No' before you can save your appointment.", "OK");
                }

                return;
            }

            if (string.IsNullOrWhiteSpace(Lbl_DoctorName.Text))
            {
                if (Settings.AppLanguage == "BI")
                {
                    await DisplayAlert("Pesan Eror", "Silahkan pilih 'Dokter'.", "OK");
                }
                else
                {
                    await DisplayAlert("Save denied", "Please select 'Doctor' before you can save your appointment.", "OK");
                }

                // A missing doctor cannot be fixed on this page, so the page is closed instead of
                // waiting for input.
                await Navigation.PopAsync();
                return;
            }

            if (Picker_AppointmentDate.SelectedItem == null)
            {
                if (Settings.AppLanguage == "BI")
                {
                    await DisplayAlert("Pesan Eror", "Silahkan pilih 'Tanggal Pengangkatan'.", "OK");
                }
                else
                {
                    await DisplayAlert("Save denied", "Please select 'Appointment Date' before you can save your appointment.", "OK");
                }

                return;
            }

            if (Picker_AppointmentSession.SelectedItem == null)
            {
                if (Settings.AppLanguage == "BI")
                {
                    await DisplayAlert("Pesan Eror", "Silahkan pilih 'Waktu Perjanjian'.", "OK");
                }
                else
                {
                    await DisplayAlert("Save denied", "Please select 'Appointment Time' before you can save your appointment.", "OK");
                }

                return;
            }

            if (Settings.AppLanguage == "BI")
            {
                // The payment picker is hidden in Indonesian mode, so this fills it in. Without it
                // the null check below would block every save in that mode.
                Picker_PaymentType.SelectedItem = "Self-paying";
            }

            if (Picker_PaymentType.SelectedItem == null)
            {
                await DisplayAlert("Save denied", "Please select 'Self-paying or Insurance?' before you can save your appointment.", "OK");
                return;
            }

            AppointmentPatient appointmentPatient = new AppointmentPatient();

            appointmentPatient = (AppointmentPatient)Picker_ICPassportNumber.SelectedItem;

            // For a patient who is not "Yes" existing, save is blocked only when all three
            // attachments are null or "". For example, Attachment1 = "", Attachment2 = "x" and
            // Attachment3 = null passes.
            if (appointmentPatient.IsExistingPatient != "Yes")
            {
                if (appointmentPatient.Attachment1 == "" || appointmentPatient.Attachment1 == null)
                {
                    if (appointmentPatient.Attachment2 == "" || appointmentPatient.Attachment2 == null)
                    {
                        if (appointmentPatient.Attachment3 == "" || appointmentPatient.Attachment3 == null)
                        {
                            // Equal parent and patient numbers mean the patient is the account
                            // holder, so the alert points to My Profile. Otherwise it points to My
                            // Family Members.
                            if (appointmentPatient.ParentICPassportNumber == appointmentPatient.ICPassportNumber)
                            {
                                if (Settings.AppLanguage == "BI")
                                {
                                    await DisplayAlert("Tidak ada paspor diunggah", "Silahkan unggah Paspor Anda di 'Data Pribadi' terlebih dahulu sebelum Anda dapat menyimpan temu janji Anda.", "OK");
                                }
                                else
                                {
                                    await DisplayAlert("No NRIC/Passport uploaded", "Please upload your NRIC/Passport in 'My Profile' first before you can save your appointment.", "OK");
                                }
                            }
                            else
                            {
                                if (Settings.AppLanguage == "BI")
                                {
                                    await DisplayAlert("Tidak ada paspor diunggah", "Silahkan unggah Paspor anggota keluarga Anda di 'Data Anggota Keluarga' terlebih dahulu sebelum Anda dapat menyimpan temu janji Anda.", "OK");
                                }
                                else
                                {
                                    await DisplayAlert("No NRIC/Passport uploaded", "Please upload your family member's NRIC/Passport in 'My Family Members' first before you can save your appointment.", "OK");
                                }
                            }

                            return;
                        }
                    }
                }
            }

            // Next of kin is required only from patients not marked existing. For existing
            // patients this check is skipped.
            if (appointmentPatient.IsExistingPatient != "Yes")
            {
                if (appointmentPatient.NokICPassportNumber == "" || appointmentPatient.NokICPassportNumber == null)
                {
                    if (Settings.AppLanguage == "BI")
                    {
                        await DisplayAlert("Tidak ada rekor Keluarga Terdekat", "Silahkan masuk Keluarga Terdekat Anda di 'Data Pribadi' terlebih dahulu sebelum Anda dapat menyimpan temu janji Anda.", "OK");
                    }
                    else
                    {
                        await DisplayAlert("No NOK record", "Please save your Next of Kin in 'My Profile' first before you can save your appointment.", "OK");
                    }

                    return;
                }
            }

            // Unlike the two checks above, this applies to existing patients too. Any one of the
            // three fields being null or empty stops the save.
            if (string.IsNullOrEmpty(appointmentPatient.Religion) || string.IsNullOrEmpty(appointmentPatient.Occupation) || string.IsNullOrEmpty(appointmentPatient.OccupationCompany))
            {
                if (appointmentPatient.ParentICPassportNumber == appointmentPatient.ICPassportNumber)
                {
                    if (Settings.AppLanguage == "BI")
                    {
                        await DisplayAlert("Detail profil tidak lengkap", "Silahkan masuk 'Agama' / 'Pekerjaan' / 'Nama Perusahaan' Anda di 'Data Pribadi' terlebih dahulu sebelum Anda dapat menyimpan temu janji Anda.", "OK");
                    }
                    else
                    {
                        await DisplayAlert("Profile detail not complete", "Please save your 'Religion'/'Occupation'/'Company Name' in 'My Profile' first before you can save your appointment.", "OK");
                    }
                }
                else
                {
                    if (Settings.AppLanguage == "BI")
                    {
                        await DisplayAlert("Detail profil tidak lengkap", "Silahkan masuk 'Agama' / 'Pekerjaan' / 'Nama Perusahaan' anggota keluarga Anda di 'Data Anggota Keluarga' terlebih dahulu sebelum Anda dapat menyimpan temu janji Anda.", "OK");
                    }
                    else
                    {
                        await DisplayAlert("Profile detail not complete", "Please save your family member's 'Religion'/'Occupation'/'Company Name' in 'My Family Members' first before you can save your appointment.", "OK");
                    }
                }

                return;
            }

            // The request is sent only on Android and iOS. On any other platform the handler ends
            // here after passing validation.
            if (Device.RuntimePlatform == Device.Android || Device.RuntimePlatform == Device.iOS)
            {
                ActIndicatorBackground.IsVisible = true;
                ActIndicator.IsRunning = true;
                ActIndicator.IsVisible = true;

                DoctorAvailableApptDate doctorAvailableApptDate = new DoctorAvailableApptDate();

                doctorAvailableApptDate = (DoctorAvailableApptDate)Picker_AppointmentDate.SelectedItem;

                DoctorCalendar doctorCalendar = new DoctorCalendar();

                doctorCalendar = (DoctorCalendar)Picker_AppointmentSession.SelectedItem;

                _appointmentTable.ICPassportNumber = appointmentPatient.ICPassportNumber;
                // ICPassportNumber is the patient being booked, and RegICPassportNumber is the
                // account making the booking. They differ when booking for a family member.
                _appointmentTable.RegICPassportNumber = Settings.Username;
                _appointmentTable.DoctorName = Lbl_DoctorName.Text;
                // Sends the typed CalendarDate; the CalendarDateChar text was used only to load
                // the time slots.
                _appointmentTable.AppointmentDate = doctorAvailableApptDate.CalendarDate;
                _appointmentTable.AppointmentSession = doctorCalendar.AppointmentTime;
                _appointmentTable.PaymentType = Picker_PaymentType.SelectedItem.ToString();
                _appointmentTable.Remark = "";

                APIServicesAddAppointment<AppointmentTable> _thisService = new APIServicesAddAppointment<AppointmentTable>();
                // The returned string decides the branch below: "RecExist" or "ApptTimeOver" are
                // refusals, "" is a failure, and any other value is the new appointment id.
                string result = await _thisService.PostAsync(_appointmentTable);

                // The busy overlay is hidden before any alert, so every result branch shows its
                // message over the normal form.
                ActIndicatorBackground.IsVisible = false;
                ActIndicator.IsRunning = false;
                ActIndicator.IsVisible = false;

                if (result == "RecExist")
                {
                    if (Settings.AppLanguage == "BI")
                    {
                        await DisplayAlert("Temu janji sudah dibuat", "Anda sudah membuat temu janji dengan tanggal yang dipilih!", "OK");
                    }
                    else
                    {
                        await DisplayAlert("Appointment already made", "You already made an appointment with the selected date!", "OK");
                    }
                }
                else if (result == "ApptTimeOver")
                {
                    if (Settings.AppLanguage == "BI")
                    {
                        await DisplayAlert("Waktu temu janji berakhir", "Waktu temu janji yang Anda pilih sudah berakhir", "OK");
                    }
                    else
                    {
                        await DisplayAlert("Appointment time over", "Your selected Appointment Time is over", "OK");
                    }
                }
                else if (result == "")
                {
                    // After a failed save the button is both disabled and hidden, so another
                    // attempt needs the page to be opened again.
                    Btn_SaveAppointment.IsEnabled = false;
                    Btn_SaveAppointment.IsVisible = false;

                    if (Settings.AppLanguage == "BI")
                    {
                        await DisplayAlert("Pesan Eror", "Kesalahan menyimpan catatan ... Silahkan coba lagi nanti.", "OK");
                    }
                    else
                    {
                        await DisplayAlert("Error Message", "Error while saving record... please try again later.", "OK");
                    }
                }
                else
                {
                    var access_token = Settings.AccessToken;
                    var appointmentId = result;

                    // Reloads the saved record by id with the stored access token, replacing the
                    // locally built table with the server's version.
                    _appointmentTable = await _apiServices.GetMyAppointmentAsync(appointmentId, access_token);

                    if (Picker_PaymentType.SelectedItem.ToString() == "Insurance")
                    {
                        // Insurance bookings go to the document upload page as a modal, passing
                        // the reloaded appointment. The alert is shown on MainPage rather than on
                        // this page.
                        await Navigation.PushModalAsync(new MyAppointmentDocs(_appointmentTable));

                        if (Settings.AppLanguage == "BI")
                        {
                            await Application.Current.MainPage.DisplayAlert("Temu janji berhasil disimpan", "Untuk klaim asuransi, harap unggah dokumen yang diperlukan terlebih dahulu, sebelum kami dapat melanjutkan proses pendaftaran", "OK");
                        }
                        else
                        {
                            await Application.Current.MainPage.DisplayAlert("Appointment successfully made", "For insurance claim, please upload your necessary documents first, before we can proceed for registration process", "OK");
                        }
                    }
                    else
                    {
                        // Stored before the new MasterDetail is created, so the value is already
                        // saved when that page is built.
                        Settings.TabViewSelected = "MyAppointment";

                        // The old main page is detached before the new one is assigned as the
                        // application's root page.
                        Application.Current.MainPage.Parent = null;
                        Application.Current.MainPage = new Menu.MasterDetail();

                        if (Settings.AppLanguage == "BI")
                        {
                            await Application.Current.MainPage.DisplayAlert("Temu janji berhasil disimpan", "Silahkan tunggu proses pendaftaran Anda, Anda boleh Check-In di klinik setelah Reg. Status = 'Ready for Check-In'", "OK");
                        }
                        else
                        {
                            await Application.Current.MainPage.DisplayAlert("Appointment successfully made", "Please wait for our registration process, Check-In QR Code will be available on your appointment day. You can Check-In at the clinic once Reg. Status = Ready for Check-In", "OK");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Pops the page without awaiting the navigation, and takes no event arguments.
        /// </summary>
        void OnClickedBack()
        {
            Navigation.PopAsync();
        }

        /// <summary>
        /// Event-handler form of the back action. Like OnClickedBack, it pops the page without
        /// awaiting.
        /// </summary>
        void BackOnClick(object sender, EventArgs e)
        {
            Navigation.PopAsync();
        }
    }
}
