/*
 * Loads a doctor's free time slots for one date, both fixed at construction, and reloads them on
 * refresh.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using GALRERIO.Helpers;
using GALRERIO.Models;
using GALRERIO.Services;

namespace GALRERIO.ViewModels
{
    public class DoctorAvailableApptTimeViewModel : ListViewModel
    {
        List<DoctorCalendar> _doctorAvailApptTime;
        public List<DoctorCalendar> DoctorAvailApptTime
        {
            get { return _doctorAvailApptTime; }
            set { SetProperty(ref _doctorAvailApptTime, value); }
        }

        readonly string _doctorName;
        readonly string _calendarDateChar;

        public DoctorAvailableApptTimeViewModel(string doctorName, string calendarDateChar)
        {
            _doctorName = doctorName;
            _calendarDateChar = calendarDateChar;
            // Both fields are assigned first, because the request is built synchronously inside
            // this call before its first await.
            _ = LoadAsync();
        }

        protected override async Task LoadAsync()
        {
            // Null arguments are sent as empty query values rather than left out.
            DoctorAvailApptTime = await LoadListAsync(() => new APIServices().GetDoctorAvailableApptTimeAsync(Settings.AccessToken, _doctorName, _calendarDateChar));
        }
    }
}
