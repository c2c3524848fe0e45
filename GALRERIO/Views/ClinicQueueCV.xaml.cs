using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GALRERIO.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ClinicQueueCV : ContentView
    {
        public ClinicQueueCV()
        {
            InitializeComponent();
            // The Clinic Queue tab shows what the ClinicQueue page holds.
            Content = new ClinicQueue().Content;
        }
    }
}
