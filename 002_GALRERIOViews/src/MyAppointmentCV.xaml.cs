using System;

using GALRERIO.Models;
using GALRERIO.Services;
using GALRERIO.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GALRERIO.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class MyAppointmentCV : ContentView
	{
		/// <summary>
		/// Field instance is never read here; each handler declares its own local of the same name,
		/// which shadows it.
		/// </summary>
		AppointmentTable _appointmentTable = new AppointmentTable();

		public MyAppointmentCV()
		{
			InitializeComponent();

			var tapGestureRecognizer = new TapGestureRecognizer();
			tapGestureRecognizer.Tapped += (s, e) => {
				OnClickedWellnessAppointment();
			};
			SL_WellnessAppointment.GestureRecognizers.Add(tapGestureRecognizer);

			var tapGestureRecognizerHistory = new TapGestureRecognizer();
			tapGestureRecognizerHistory.Tapped += (s, e) => {
				OnClickedAppointmentHistory();
			};
			SL_History.GestureRecognizers.Add(tapGestureRecognizerHistory);

			InitFunction();

		}

		async void InitFunction()
		{
			
			// Only "BI" swaps the titles; any other language keeps the texts set in XAML.
			if (Helpers.Settings.AppLanguage == "BI")
            {
				Lbl_PageTitle.Text = "Temu Janji Saya";
				Lbl_PageTitleRight.Text = "History";
				Lbl_TabTitle01.Text = "Temu Janji Dokter";
				Lbl_TabTitle02.Text = "Temu Janji Wellness";
			}

		}

		private void OnClickedAppointmentHistory()
		{
			if (Device.RuntimePlatform == "Android")
			{
				((Application.Current.MainPage as MasterDetailPage).Detail).Navigation.PushAsync(new MyAppointmentHistory());
			}
			else if (Device.RuntimePlatform == "iOS")
			{
				((Application.Current.MainPage as MasterDetailPage).Detail).Navigation.PushAsync(new MyAppointmentHistory());
			}
		}

		private void OnClickedWellnessAppointment()
		{

		}

		void OnItemSelected(object sender, SelectedItemChangedEventArgs e)
		{
			// Clearing SelectedItem below raises this event again with null; this return stops
			// that second call.
			if (e.SelectedItem == null) return;

			((ListView)sender).SelectedItem = null;

			AppointmentTable _appointmentTable = new AppointmentTable();
			_appointmentTable = (AppointmentTable)e.SelectedItem;
			
			var _mainPage = Application.Current.MainPage as MasterDetailPage;
			
			// An insurance-paid appointment with no first attachment goes to the document upload
			// screen instead of the detail view.
			if (_appointmentTable.PaymentType == "Insurance" && _appointmentTable.ApptAttachment1 == null)
			{
				_mainPage.Navigation.PushModalAsync(new MyAppointmentDocs(_appointmentTable));
			}
			else
			{
				_mainPage.Navigation.PushModalAsync(new MyAppointmentDetail(_appointmentTable));
			}

		}

		public void OnDetail(object sender, EventArgs e)
		{
			MenuItem menuItem = (MenuItem)sender;

			AppointmentTable _appointmentTable = new AppointmentTable();
			_appointmentTable = (AppointmentTable)menuItem.CommandParameter;

			// Modal pages are pushed on the MasterDetailPage itself, not its Detail, so they cover
			// the whole screen.
			var _mainPage = Application.Current.MainPage as MasterDetailPage;

			if (_appointmentTable.PaymentType == "Insurance" && _appointmentTable.ApptAttachment1 == null)
			{
				_mainPage.Navigation.PushModalAsync(new MyAppointmentDocs(_appointmentTable));
			}
			else
			{
				_mainPage.Navigation.PushModalAsync(new MyAppointmentDetail(_appointmentTable));
			}

		}

		/// <summary>
		/// async void because it is an event handler; the confirmation sheet and the delete call
		/// are awaited before the list is refreshed.
		/// </summary>
		public async void OnDelete(object sender, EventArgs e)
		{
			MenuItem menuItem = (MenuItem)sender;

			AppointmentTable _appointmentTable = new AppointmentTable();
			_appointmentTable = (AppointmentTable)menuItem.CommandParameter;

			var action = await Application.Current.MainPage.DisplayActionSheet("Are you sure you want to Delete selected appointment?", "Cancel", "Delete");

			// DisplayActionSheet returns the tapped button's text, or null if dismissed, so only
			// an exact "Delete" proceeds.
			if (action == "Delete")
			{
				ActIndicator.IsRunning = true;
				ActIndicator.IsVisible = true;

				APIServicesDeleteAppointment<AppointmentTable> _apiServicesDeleteAppointment = new APIServicesDeleteAppointment<AppointmentTable>();
				string result = await _apiServicesDeleteAppointment.PostAsync(_appointmentTable);

				ActIndicator.IsRunning = false;
				ActIndicator.IsVisible = false;

				// Resetting BindingContext to a new view model reloads the list so the deleted row
				// disappears.
				if (result == "OK")
				{
					ListView.BindingContext = new AppointmentViewModel();
				}

				// Any result other than "OK" or "Error" gives no feedback and leaves the list
				// unchanged.
				if (result == "Error")
				{
					await Application.Current.MainPage.DisplayAlert("Error Message", "Error while deleting record... please try again later.", "OK");
				}
			}

		}

	}
}
