/*
 * Code-behind for a Xamarin.Forms page; its constructor loads the layout from the paired XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GALRERIO.Views
{
    public partial class DoctorProfilePage : ContentPage
    {
		public DoctorProfilePage()
		{
			InitializeComponent ();
		}
	}
}
