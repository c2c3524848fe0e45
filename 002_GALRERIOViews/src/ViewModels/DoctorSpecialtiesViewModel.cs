using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using GALRERIO.Helpers;
using GALRERIO.Models;
using GALRERIO.Services;
using Xamarin.Forms;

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

        bool _isRefreshing;
        public bool IsRefreshing
        {
            get { return _isRefreshing; }
            set { SetProperty(ref _isRefreshing, value); }
        }

        public ICommand RefreshCommand { get; }

        public DoctorSpecialtiesViewModel()
        {
            RefreshCommand = new Command(async () =>
            {
                IsRefreshing = true;
                await LoadAsync();
                IsRefreshing = false;
            });
            _ = LoadAsync();
        }

        async Task LoadAsync()
        {
            DoctorSpecialtiesList = await LoadListAsync(() => new APIServices().GetDoctorSpecialtiesAsync(Settings.AccessToken));
        }
    }
}
