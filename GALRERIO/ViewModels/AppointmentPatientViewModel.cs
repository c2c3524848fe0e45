/*
 * Loads the patients the member may book for, at creation and on RefreshCommand; failures yield an
 * empty AppointmentPatientList.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using GALRERIO.Helpers;
using GALRERIO.Models;
using GALRERIO.Services;

namespace GALRERIO.ViewModels
{
    public class AppointmentPatientViewModel : ListViewModel
    {
        List<AppointmentPatient> _appointmentPatientList;
        public List<AppointmentPatient> AppointmentPatientList
        {
            get { return _appointmentPatientList; }
            set { SetProperty(ref _appointmentPatientList, value); }
        }

        public AppointmentPatientViewModel()
        {
            _ = LoadAsync();
        }

        protected override async Task LoadAsync()
        {
            // Settings.AccessToken is read when the lambda runs, so a refresh uses the current
            // token.
            AppointmentPatientList = await LoadListAsync(() => new APIServices().GetAppointmentPatientAsync(Settings.AccessToken));
        }
    }
}
