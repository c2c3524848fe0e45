using System.Net.Http;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace GALRERIO.Views
{
    public partial class MyAppointmentCV : ContentView
    {
        
    }
}
