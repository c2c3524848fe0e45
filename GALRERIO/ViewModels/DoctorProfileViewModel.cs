/*
 * Loads every doctor profile with both filters empty, at creation and on refresh.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using GALRERIO.Helpers;
using GALRERIO.Models;
using GALRERIO.Services;

namespace GALRERIO.ViewModels
{
    public class DoctorProfileViewModel : ListViewModel
    {
        List<DoctorProfile> _doctorProfileList;
        public List<DoctorProfile> DoctorProfileList
        {
            get { return _doctorProfileList; }
            set { SetProperty(ref _doctorProfileList, value); }
        }

        public DoctorProfileViewModel()
        {
            // Load starts here without awaiting; DoctorProfileList stays null until the reply
            // arrives.
            _ = LoadAsync();
        }

        protected override async Task LoadAsync()
        {
            // Default arguments give the query "?DoctorName=&Specialties=".
            DoctorProfileList = await LoadListAsync(() => new APIServices().GetDoctorProfileAsync(Settings.AccessToken));
        }
    }
}
