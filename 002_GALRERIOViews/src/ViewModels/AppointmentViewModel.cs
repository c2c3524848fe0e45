using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using GALRERIO.Helpers;
using GALRERIO.Models;
using GALRERIO.Services;
using Xamarin.Forms;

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
        public AppointmentTable SelectedAppointment
        {
            get { return _selectedAppointment; }
            set { SetProperty(ref _selectedAppointment, value); }
        }

        bool _isRefreshing;
        public bool IsRefreshing
        {
            get { return _isRefreshing; }
            set { SetProperty(ref _isRefreshing, value); }
        }

        public ICommand RefreshCommand { get; }

        public AppointmentViewModel()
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
            AppointmentList = await LoadListAsync(() => new APIServices().GetMyAppointmentListAsync(Settings.AccessToken));
        }
    }
}
