/*
 * Loads the open booking dates for one doctor, named at construction, and reloads them on refresh.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using GALRERIO.Helpers;
using GALRERIO.Models;
using GALRERIO.Services;

namespace GALRERIO.ViewModels
{
    public class DoctorAvailableApptDateViewModel : ListViewModel
    {
        List<DoctorAvailableApptDate> _doctorAvailApptDate;
        public List<DoctorAvailableApptDate> DoctorAvailApptDate
        {
            get { return _doctorAvailApptDate; }
            set { SetProperty(ref _doctorAvailApptDate, value); }
        }

        readonly string _doctorName;

        public DoctorAvailableApptDateViewModel(string doctorName)
        {
            // Must be set before LoadAsync: LoadListAsync calls the request lambda synchronously,
            // which reads _doctorName before the first await.
            _doctorName = doctorName;
            _ = LoadAsync();
        }

        protected override async Task LoadAsync()
        {
            // A null name is sent as an empty DoctorName value.
            DoctorAvailApptDate = await LoadListAsync(() => new APIServices().GetDoctorAvailableApptDateAsync(Settings.AccessToken, _doctorName));
        }
    }
}
