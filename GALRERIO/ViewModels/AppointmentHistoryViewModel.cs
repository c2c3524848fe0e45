/*
 * Loads the member's past appointments once on creation and again on RefreshCommand; a failed
 * request leaves AppointmentList empty.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using GALRERIO.Helpers;
using GALRERIO.Models;
using GALRERIO.Services;

namespace GALRERIO.ViewModels
{
    public class AppointmentHistoryViewModel : ListViewModel
    {
        List<AppointmentTable> _appointmentList;
        public List<AppointmentTable> AppointmentList
        {
            get { return _appointmentList; }
            set { SetProperty(ref _appointmentList, value); }
        }

        public AppointmentHistoryViewModel()
        {
            // Started without awaiting; ListViewModel's constructor has already run, so
            // RefreshCommand exists, and errors are caught inside LoadListAsync.
            _ = LoadAsync();
        }

        protected override async Task LoadAsync()
        {
            AppointmentList = await LoadListAsync(() => new APIServices().GetMyAppointmentHistoryAsync(Settings.AccessToken));
        }
    }
}
