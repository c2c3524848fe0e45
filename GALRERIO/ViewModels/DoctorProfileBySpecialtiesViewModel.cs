/*
 * Lists doctors for the specialty stored under the "SelectedSpecialties" application property,
 * read once at construction.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using GALRERIO.Helpers;
using GALRERIO.Models;
using GALRERIO.Services;
using Xamarin.Forms;

namespace GALRERIO.ViewModels
{
    public class DoctorProfileBySpecialtiesViewModel : ListViewModel
    {
        List<DoctorProfile> _doctorProfileList;
        public List<DoctorProfile> DoctorProfileList
        {
            get { return _doctorProfileList; }
            set { SetProperty(ref _doctorProfileList, value); }
        }

        readonly string _specialties = "";

        public DoctorProfileBySpecialtiesViewModel()
        {
            object specialties;
            // If the key is absent the filter stays empty and all doctors are requested; a stored
            // null becomes a null filter, which the request also sends as empty.
            if (Application.Current.Properties.TryGetValue("SelectedSpecialties", out specialties))
            {
                _specialties = specialties?.ToString();
            }
            _ = LoadAsync();
        }

        protected override async Task LoadAsync()
        {
            // The doctor name filter is empty, so only the specialty narrows the list.
            DoctorProfileList = await LoadListAsync(() => new APIServices().GetDoctorProfileAsync(Settings.AccessToken, "", _specialties));
        }
    }
}
