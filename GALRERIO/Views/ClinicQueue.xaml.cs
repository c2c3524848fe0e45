/*
 * Code-behind for a Xamarin.Forms page whose layout comes from compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GALRERIO.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ClinicQueue : ContentPage
	{
		public ClinicQueue()
		{
			// Builds the controls declared in the XAML.
			InitializeComponent();
		}
	}
}
