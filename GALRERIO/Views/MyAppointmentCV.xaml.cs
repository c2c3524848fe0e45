/*
 * Shows the user's appointments as a list of cards built in code, and routes taps on them to other
 * pages. The constructor installs CreateAppointmentCell as the list's item template, so each row's
 * labels and triggers bind to the AppointmentTable item behind that row. The small static helpers
 * AddCaption, AddValue, CreateValueLabel and WhenBound build the card. Tapping a row or choosing
 * its Check-In action goes through the same test: an Insurance appointment with no first
 * attachment opens the document page, and any other appointment opens the detail page. The Delete
 * action asks for confirmation, posts the item to the delete service and, when that succeeds,
 * gives the list a new AppointmentViewModel.
 */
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
		AppointmentTable _appointmentTable = new AppointmentTable();

        private static readonly Color DividerColor = Color.FromHex("#E5E7E9");
        private static readonly Color DetailColor = Color.FromHex("#212F3C");
        private static readonly Color AlertColor = Color.FromHex("#D50000");

		public MyAppointmentCV()
		{
			InitializeComponent();

			// DataTemplate calls CreateAppointmentCell once for each cell it makes, so every row
			// gets its own grid, triggers and menu items.
			ListView.ItemTemplate = new DataTemplate(CreateAppointmentCell);
			ListView.ItemSelected += OnItemSelected;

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

			// Runs after InitializeComponent because it writes to labels declared in the XAML.
			InitFunction();

		}

		async void InitFunction()
		{
			
			// For any other language setting the titles keep the text set in the XAML.
			if (Helpers.Settings.AppLanguage == "BI")
            {
				Lbl_PageTitle.Text = "Temu Janji Saya";
				Lbl_PageTitleRight.Text = "History";
				Lbl_TabTitle01.Text = "Temu Janji Dokter";
				Lbl_TabTitle02.Text = "Temu Janji Wellness";
			}

		}

		/// <summary>
		/// Pushes onto the Detail page's own navigation stack, so the history page opens inside the
		/// detail area and is not modal. MainPage must be a MasterDetailPage; otherwise the 'as'
		/// cast yields null and the call throws.
		/// </summary>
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
			// Setting SelectedItem to null below raises ItemSelected again with a null item, and
			// this return ends that second call. Clearing the selection also lets the same row be
			// tapped again.
			if (e.SelectedItem == null) return;

			((ListView)sender).SelectedItem = null;

			AppointmentTable _appointmentTable = new AppointmentTable();
			_appointmentTable = (AppointmentTable)e.SelectedItem;
			
			var _mainPage = Application.Current.MainPage as MasterDetailPage;
			
			// Only the first attachment is tested here, while the card's upload prompt needs all
			// four to be null. So an Insurance row whose first attachment is null but whose second
			// is set shows no prompt, yet still opens the document page.
			if (_appointmentTable.PaymentType == "Insurance" && _appointmentTable.ApptAttachment1 == null)
			{
				// Modal pages are pushed on the MasterDetailPage itself, so they cover the whole
				// screen, menu included.
				_mainPage.Navigation.PushModalAsync(new MyAppointmentDocs(_appointmentTable));
			}
			else
			{
				_mainPage.Navigation.PushModalAsync(new MyAppointmentDetail(_appointmentTable));
			}

		}

		/// <summary>
		/// Handler for the cell's Check-In context action. CommandParameter is bound to "." in
		/// CreateAppointmentCell, so it holds the row's AppointmentTable. Its routing matches
		/// OnItemSelected.
		/// </summary>
		public void OnDetail(object sender, EventArgs e)
		{
			MenuItem menuItem = (MenuItem)sender;

			AppointmentTable _appointmentTable = new AppointmentTable();
			_appointmentTable = (AppointmentTable)menuItem.CommandParameter;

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

		public async void OnDelete(object sender, EventArgs e)
		{
			MenuItem menuItem = (MenuItem)sender;

			AppointmentTable _appointmentTable = new AppointmentTable();
			_appointmentTable = (AppointmentTable)menuItem.CommandParameter;

			// DisplayActionSheet returns the text of the chosen button, so Cancel or dismissing
			// the sheet leaves action different from "Delete" and nothing happens.
			var action = await Application.Current.MainPage.DisplayActionSheet("Are you sure you want to Delete selected appointment?", "Cancel", "Delete");

			if (action == "Delete")
			{
				ActIndicator.IsRunning = true;
				ActIndicator.IsVisible = true;

				APIServicesDeleteAppointment<AppointmentTable> _apiServicesDeleteAppointment = new APIServicesDeleteAppointment<AppointmentTable>();
				string result = await _apiServicesDeleteAppointment.PostAsync(_appointmentTable);

				ActIndicator.IsRunning = false;
				ActIndicator.IsVisible = false;

				// Only "OK" and "Error" are handled; any other result string ends the method
				// silently. The new view model replaces the list's binding context after a
				// successful delete.
				if (result == "OK")
				{
					ListView.BindingContext = new AppointmentViewModel();
				}

				if (result == "Error")
				{
					await Application.Current.MainPage.DisplayAlert("Error Message", "Error while deleting record... please try again later.", "OK");
				}
			}

		}

        /// <summary>
        /// Cell layout is a three-column grid with star widths 25:2:73. On a 400-unit-wide card
        /// that gives about 100 for captions, 8 for the divider and 292 for values. The grid has
        /// eleven auto-height rows, wrapped in three nested StackLayouts.
        /// </summary>
        private ViewCell CreateAppointmentCell()
        {
            var checkInItem = new MenuItem { Text = "Check-In" };
            checkInItem.Clicked += OnDetail;
            // Binding to "." passes the row's whole item to the handler as CommandParameter.
            checkInItem.SetBinding(MenuItem.CommandParameterProperty, ".");

            var deleteItem = new MenuItem { Text = "Delete", IsDestructive = true };
            deleteItem.Clicked += OnDelete;
            deleteItem.SetBinding(MenuItem.CommandParameterProperty, ".");

            var grid = new Grid
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                RowSpacing = 5
            };
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(25, GridUnitType.Star) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(73, GridUnitType.Star) });
            for (int row = 0; row < 11; row++)
            {
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            }

            // AddValue with no views adds an empty holder, which leaves row 0 blank above the
            // first caption.
            AddValue(grid, 0);

            AddCaption(grid, 1, "Appt. Date");
            // The format gives a two-digit day, a two-digit month and a four-digit year, separated
            // by slashes.
            AddValue(grid, 1, CreateValueLabel("AppointmentDate", Color.Black, 16, "{0:dd/MM/yyyy}"));

            AddCaption(grid, 2, "Appt. Session");
            AddValue(grid, 2, CreateValueLabel("AppointmentSession", Color.Black, 16));

            AddCaption(grid, 3, "Patient Name");
            AddValue(grid, 3, CreateValueLabel("PatientName", Color.Black, 16));

            AddCaption(grid, 4, "Doctor Name");
            AddValue(grid, 4, CreateValueLabel("DoctorName", DetailColor, 13));

            AddCaption(grid, 5, "Specialties");
            AddValue(grid, 5, CreateValueLabel("Specialties", DetailColor, 12));

            AddCaption(grid, 6, "Payment Type");
            AddValue(grid, 6, CreateValueLabel("PaymentTypeDisplay", DetailColor, 12));

            AddCaption(grid, 7, "Reg. Status");
            var statusLabel = new Label
            {
                TextColor = AlertColor,
                FontSize = 15,
                HeightRequest = 60,
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(0)
            };
            // By default the label shows the pending description in AlertColor.
            statusLabel.SetBinding(Label.TextProperty, "CSARegisterStatusPendingDesc");
            var registeredTrigger = new MultiTrigger(typeof(Label));
            // When CSARegisterStatus equals "Registered", the trigger replaces the bound text and
            // colour. When it stops matching, the bound text and AlertColor come back.
            registeredTrigger.Conditions.Add(WhenBound("CSARegisterStatus", "Registered"));
            registeredTrigger.Setters.Add(new Setter { Property = Label.TextProperty, Value = "Ready for Check-In" });
            registeredTrigger.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = Color.FromHex("#28903B") });
            statusLabel.Triggers.Add(registeredTrigger);
            var statusGrid = new Grid
            {
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            statusGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            statusGrid.Children.Add(statusLabel, 0, 0);
            AddValue(grid, 7, statusGrid);

            // Rows 8 to 10 have no caption, so column 0 stays empty for them.
            var uploadLabel = new Label
            {
                Text = "",
                TextColor = AlertColor,
                FontSize = 15,
                HorizontalTextAlignment = TextAlignment.Start,
                Margin = new Thickness(0)
            };
            // A MultiTrigger fires only when every condition holds: PaymentType is "Insurance" and
            // all four attachments are null. If any one attachment is set, the label keeps its
            // empty text.
            var uploadTrigger = new MultiTrigger(typeof(Label));
            uploadTrigger.Conditions.Add(WhenBound("PaymentType", "Insurance"));
            uploadTrigger.Conditions.Add(WhenBound("ApptAttachment1", null));
            uploadTrigger.Conditions.Add(WhenBound("ApptAttachment2", null));
            uploadTrigger.Conditions.Add(WhenBound("ApptAttachment3", null));
            uploadTrigger.Conditions.Add(WhenBound("ApptAttachment4", null));
            uploadTrigger.Setters.Add(new Setter { Property = Label.TextProperty, Value = "Tap here to upload your doc first" });
            uploadTrigger.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = AlertColor });
            uploadLabel.Triggers.Add(uploadTrigger);
            AddValue(grid, 8, uploadLabel);

            var remarkLabel = CreateValueLabel("CSARegisterRemark", AlertColor, 15);
            var remarkTrigger = new MultiTrigger(typeof(Label));
            // Shows an empty string in place of the bound remark when CSARegisterRemark is null.
            remarkTrigger.Conditions.Add(WhenBound("CSARegisterRemark", null));
            remarkTrigger.Setters.Add(new Setter { Property = Label.TextProperty, Value = "" });
            remarkLabel.Triggers.Add(remarkTrigger);
            AddValue(grid, 9, remarkLabel);

            // A fixed 25-unit column holds the 25-unit icon, and the text takes the rest of a
            // 30-unit row. This row has no binding or tap handler of its own.
            var qrGrid = new Grid { Margin = new Thickness(0) };
            qrGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(25) });
            qrGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            qrGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(30) });
            var qrImage = new Image
            {
                Source = "icon_qrcode.jpg",
                WidthRequest = 25,
                HeightRequest = 25,
                BackgroundColor = Color.Transparent,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Margin = new Thickness(0)
            };
            qrGrid.Children.Add(qrImage, 0, 0);
            var qrLabel = new Label
            {
                Text = "Check-In QR Code",
                TextColor = Color.FromHex("#003C75"),
                BackgroundColor = Color.White,
                FontSize = 15,
                HeightRequest = 30,
                WidthRequest = 160,
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalTextAlignment = TextAlignment.Center,
                Margin = new Thickness(0)
            };
            qrGrid.Children.Add(qrLabel, 1, 0);
            AddValue(grid, 10, qrGrid);

            var card = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.White,
                Padding = new Thickness(10, 15, 10, 15),
                Children = { grid }
            };
            // The grey layout's 1-unit bottom padding shows under the white card as a thin bottom
            // border.
            var border = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.FromHex("#DADADB"),
                Padding = new Thickness(0, 0, 0, 1),
                Children = { card }
            };
            // The 3.5-unit bottom padding in the light grey outer layout leaves a gap between
            // cards.
            var outer = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.FromHex("#F2F3F4"),
                Padding = new Thickness(0, 0, 0, 3.5),
                Children = { border }
            };

            var cell = new ViewCell { View = outer };
            // Check-In is added before Delete, and both handlers read the row's item from
            // CommandParameter.
            cell.ContextActions.Add(checkInItem);
            cell.ContextActions.Add(deleteItem);
            return cell;
        }

        /// <summary>
        /// Column 0 gets a grey, right-aligned, non-wrapping caption, so its end lines up against
        /// the values. Column 1 gets a 1x1 divider box pushed to its end edge.
        /// </summary>
        private static void AddCaption(Grid grid, int row, string text)
        {
            var caption = new Label
            {
                Text = text,
                TextColor = Color.Gray,
                FontSize = 12,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.End,
                LineBreakMode = LineBreakMode.NoWrap,
                Margin = new Thickness(0)
            };
            var captionHolder = new StackLayout
            {
                VerticalOptions = LayoutOptions.Center,
                Children = { caption }
            };
            grid.Children.Add(captionHolder, 0, row);

            var divider = new BoxView
            {
                HorizontalOptions = LayoutOptions.Start,
                WidthRequest = 1,
                HeightRequest = 1,
                Color = DividerColor
            };
            var dividerHolder = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.End,
                Children = { divider }
            };
            grid.Children.Add(dividerHolder, 1, row);
        }

        /// <summary>
        /// Every view passed in is stacked in one holder placed in column 2 of the given row. An
        /// empty array still adds an empty holder, which occupies the row.
        /// </summary>
        private static void AddValue(Grid grid, int row, params View[] views)
        {
            var holder = new StackLayout
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Start
            };
            foreach (var view in views)
            {
                holder.Children.Add(view);
            }
            grid.Children.Add(holder, 2, row);
        }

        /// <summary>
        /// Binds Text to the given property path on the row's item. A null stringFormat leaves the
        /// value unformatted.
        /// </summary>
        private static Label CreateValueLabel(string path, Color textColor, double fontSize, string stringFormat = null)
        {
            var label = new Label
            {
                TextColor = textColor,
                FontSize = fontSize,
                HorizontalTextAlignment = TextAlignment.Start,
                Margin = new Thickness(0)
            };
            label.SetBinding(Label.TextProperty, new Binding(path, stringFormat: stringFormat));
            return label;
        }

        /// <summary>
        /// The binding path is resolved against the cell's BindingContext, the row's
        /// AppointmentTable. The conditions built here with a null value match when the bound
        /// property is null.
        /// </summary>
        private static BindingCondition WhenBound(string path, object value)
        {
            return new BindingCondition { Binding = new Binding(path), Value = value };
        }
	}
}
