/*
 * A page whose constructor only loads its layout from XAML.
 */
using Syncfusion.XForms.TabView;
using Xamarin.Forms;

namespace GALRERIO.Views
{
    public partial class MyAppointmentTabPage : ContentPage
    {
        public MyAppointmentTabPage()
        {
            // Builds the controls declared in the XAML for this page.
            InitializeComponent();
        }
    }
}
