/*
 * Loads the list of doctor specialties at creation and on refresh; a failed request leaves the
 * list empty.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using GALRERIO.Helpers;
using GALRERIO.Models;
using GALRERIO.Services;

namespace GALRERIO.ViewModels
{
    public class DoctorSpecialtiesViewModel : ListViewModel
    {
        List<DoctorSpecialties> _doctorSpecialtiesList;
        public List<DoctorSpecialties> DoctorSpecialtiesList
        {
            get { return _doctorSpecialtiesList; }
            set { SetProperty(ref _doctorSpecialtiesList, value); }
        }

        public DoctorSpecialtiesViewModel()
        {
            // Not awaited: DoctorSpecialtiesList is null until the first load ends, and isLoading
            // is true meanwhile.
            _ = LoadAsync();
        }

        protected override async Task LoadAsync()
        {
            DoctorSpecialtiesList = await LoadListAsync(() => new APIServices().GetDoctorSpecialtiesAsync(Settings.AccessToken));
        }
    }
}
