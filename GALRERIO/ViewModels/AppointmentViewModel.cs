/*
 * Loads the member's current appointments at creation and on refresh, and holds the one the user
 * picked.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using GALRERIO.Helpers;
using GALRERIO.Models;
using GALRERIO.Services;

namespace GALRERIO.ViewModels
{
    public class AppointmentViewModel : ListViewModel
    {
        List<AppointmentTable> _appointmentList;
        public List<AppointmentTable> AppointmentList
        {
            get { return _appointmentList; }
            set { SetProperty(ref _appointmentList, value); }
        }

        AppointmentTable _selectedAppointment;
        /// <summary>
        /// The load never touches it, so after a refresh it may point at an entry no longer in
        /// AppointmentList.
        /// </summary>
        public AppointmentTable SelectedAppointment
        {
            get { return _selectedAppointment; }
            set { SetProperty(ref _selectedAppointment, value); }
        }

        public AppointmentViewModel()
        {
            _ = LoadAsync();
        }

        protected override async Task LoadAsync()
        {
            // Replacing the list with a new instance always raises PropertyChanged, since List
            // equality is by reference.
            AppointmentList = await LoadListAsync(() => new APIServices().GetMyAppointmentListAsync(Settings.AccessToken));
        }
    }
}
