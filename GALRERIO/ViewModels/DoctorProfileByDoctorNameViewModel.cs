/*
 * Looks up doctor profiles by the name given at construction, with the specialty filter empty, and
 * reloads on refresh.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using GALRERIO.Helpers;
using GALRERIO.Models;
using GALRERIO.Services;

namespace GALRERIO.ViewModels
{
    public class DoctorProfileByDoctorNameViewModel : ListViewModel
    {
        List<DoctorProfile> _doctorProfileList;
        public List<DoctorProfile> DoctorProfileList
        {
            get { return _doctorProfileList; }
            set { SetProperty(ref _doctorProfileList, value); }
        }

        readonly string _doctorName;

        public DoctorProfileByDoctorNameViewModel(string doctorName)
        {
            _doctorName = doctorName;
            // _doctorName is already set here, as the request lambda reads it before LoadAsync
            // first awaits.
            _ = LoadAsync();
        }

        protected override async Task LoadAsync()
        {
            DoctorProfileList = await LoadListAsync(() => new APIServices().GetDoctorProfileAsync(Settings.AccessToken, _doctorName));
        }
    }
}
