using System;
using System.Windows.Input;
using GALRERIO.Helpers;
using Xamarin.Forms;

namespace GALRERIO.ViewModels
{
    public class AboutViewModel : BaseViewModel
    {
        public string Title { get; } = "About";

        public ICommand OpenWebCommand { get; }

        public AboutViewModel()
        {
            // The hospital's page from the system settings (HomePageCV stores it), else the hospital's site.
            OpenWebCommand = new Command(() => Device.OpenUri(new Uri(string.IsNullOrEmpty(Settings.HospitalFacilitiesURL) ? "https://clinic.example/" : Settings.HospitalFacilitiesURL)));
        }
    }
}
