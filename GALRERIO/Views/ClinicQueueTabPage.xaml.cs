/*
 * Xamarin.Forms content page whose constructor builds its contents from XAML markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace GALRERIO.Views
{
	public partial class ClinicQueueTabPage : ContentPage
	{
		public ClinicQueueTabPage()
		{
			InitializeComponent();
		}
	}
}
