/*
 * Builds the home screen in code and wires its tiles to dialling, browsing and page navigation.
 * The constructor lays out the view tree, checks the data connection, starts InitFunction when
 * there is one, and then attaches one tap handler to each tile. InitFunction fills three instance
 * fields from small text files and copies server settings into the shared Settings store. The tap
 * handlers then read those fields and Settings, so what a tile opens depends on how far
 * InitFunction has got. When a field or setting is empty, the call and Terrace handlers fall back
 * to built-in values.
 */
using System;
using System.Net.Http;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using GALRERIO.Views.Menu;
using System.Threading.Tasks;
using GALRERIO.Models;
using GALRERIO.Helpers;
using GALRERIO.Services;
using GALRERIO.ViewModels;

namespace GALRERIO.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HomePageCV : ContentView
    {
        /// <summary>
        /// Serves InitFunction for the integration ID and the app system settings.
        /// </summary>
        APIServices _apiServices = new APIServices();
        /// <summary>
        /// Holds the number downloaded for the emergency tile. It stays empty until the download
        /// succeeds, and empty selects the built-in number.
        /// </summary>
        String mAnECallNo = "";
        /// <summary>
        /// Holds the downloaded Terrace address. Empty selects the built-in address.
        /// </summary>
        String mTerraceURL = "";
        /// <summary>
        /// Holds the downloaded Contact Us number. Empty selects the built-in number.
        /// </summary>
        String mContactUsCallNo = "";

        public DoctorSpecialtiesViewModel doctorSpecialitiesModel;

        private StackLayout ContentPageStack;
        private StackLayout RotatorStack;
        private Image ImgHomeBackground;
        private StackLayout MainFunctionMenuStack;
        private StackLayout SLDoctorAppointment;
        private StackLayout SLEmergencyCall;
        private StackLayout SLEMOS;
        private StackLayout SLTerrace;
        private StackLayout SLMRR;
        private StackLayout SLContactUs;
        private StackLayout SLAboutUs;
        private StackLayout SL_ViewAllDoctors;
        private StackLayout ListViewStack;
        private ActivityIndicator ActIndicator;

        public HomePageCV()
        {
            InitializeComponent();

            this.BackgroundColor = Color.Transparent;

            // specialities list viewmodel
            doctorSpecialitiesModel = new DoctorSpecialtiesViewModel();

            // The specialties list stack sets its own view model in InitializeComponent, so its
            // bindings do not use this one.
            BindingContext = doctorSpecialitiesModel;

            // The .Result blocks the constructor until the connection check finishes. With no
            // connection, InitFunction never runs, so the three fields stay empty and Settings
            // keep whatever values they held before.
            if (App.CheckIfDataConnection().Result == false)
            {
                Navigation.PushAsync(new NoDataConnection());
            }
            else
            {
                InitFunction();
            }

            // View all specialties
            TapGestureRecognizer tgr_ViewAllSpecialties = new TapGestureRecognizer();
            tgr_ViewAllSpecialties.Tapped += (s, e) => {
                OnClickedViewAllSpecialties();
            };
            // The tile fields are assigned inside InitializeComponent, so these hookups must run
            // after it. Before that call the fields are null and adding a recognizer would throw.
            SLDoctorAppointment.GestureRecognizers.Add(tgr_ViewAllSpecialties);

            // Emergency Call
            TapGestureRecognizer tgr_EmergencyCall = new TapGestureRecognizer();
            tgr_EmergencyCall.Tapped += (s, e) => {
                OnClickedEmergencyCall();
            };
            SLEmergencyCall.GestureRecognizers.Add(tgr_EmergencyCall);

            // EMOS
            TapGestureRecognizer tgr_EMOS = new TapGestureRecognizer();
            tgr_EMOS.Tapped += (s, e) => {
                OnClickedEMOS();
            };
            SLEMOS.GestureRecognizers.Add(tgr_EMOS);

            // Terrace
            TapGestureRecognizer tgr_Terrace = new TapGestureRecognizer();
            tgr_Terrace.Tapped += (s, e) => {
                OnClickedTerrace();
            };
            SLTerrace.GestureRecognizers.Add(tgr_Terrace);

            // Medical Bills Request
            TapGestureRecognizer tgr_MRR = new TapGestureRecognizer();
            tgr_MRR.Tapped += (s, e) => {
                OnClickedMRR();
            };
            SLMRR.GestureRecognizers.Add(tgr_MRR);

            // Contact Us
            TapGestureRecognizer tgr_ContactUs = new TapGestureRecognizer();
            tgr_ContactUs.Tapped += (s, e) => {
                OnClickedContactUs();
            };
            SLContactUs.GestureRecognizers.Add(tgr_ContactUs);

            // About Us
            TapGestureRecognizer tgr_AboutUs = new TapGestureRecognizer();
            tgr_AboutUs.Tapped += (s, e) => {
                OnClickedAboutUs();
            };
            SLAboutUs.GestureRecognizers.Add(tgr_AboutUs);

            // View all doctors
            TapGestureRecognizer tgr_ViewAllDoctors = new TapGestureRecognizer();
            tgr_ViewAllDoctors.Tapped += (s, e) => {
                OnClickedViewAllDoctors();
            };
            SL_ViewAllDoctors.GestureRecognizers.Add(tgr_ViewAllDoctors);
        }

        /// <summary>
        /// Replaces the XAML-generated layout with one built in code. The main grid has five rows:
        /// a 180-high banner, a 550-high scrolling tile menu, a 30-high caption, a 45-high "view
        /// all doctors" bar, and a star row that takes the rest for the specialties list.
        /// </summary>
        private void InitializeComponent()
        {
            this.BackgroundColor = Color.Transparent;

            ContentPageStack = new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(0),
                BackgroundColor = Color.Transparent
            };

            Grid mainGrid = new Grid
            {
                RowSpacing = 0,
                Margin = new Thickness(0)
            };
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(180) });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(550) });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(30) });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(45) });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

            // banner
            RotatorStack = new StackLayout
            {
                HeightRequest = 180,
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.Transparent,
                Padding = new Thickness(0)
            };
            StackLayout bannerStack = new StackLayout
            {
                HeightRequest = 180,
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.Transparent
            };
            bannerStack.Children.Add(new Image
            {
                WidthRequest = 180,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Aspect = Aspect.Fill,
                Source = new UriImageSource
                {
                    Uri = new Uri("http://hospital.example:7300/IP/Images/bg_HomePage.jpg", UriKind.RelativeOrAbsolute),
                    CachingEnabled = false
                }
            });
            RotatorStack.Children.Add(bannerStack);
            Grid.SetRow(RotatorStack, 0);
            mainGrid.Children.Add(RotatorStack);

            // main function menu
            ScrollView menuScroll = new ScrollView
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(0),
                BackgroundColor = Color.White
            };
            Grid menuScrollGrid = new Grid
            {
                RowSpacing = 0,
                Margin = new Thickness(0)
            };
            menuScrollGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(900) });

            RelativeLayout menuRelativeLayout = new RelativeLayout();

            ImgHomeBackground = new Image
            {
                Opacity = 0.8,
                Aspect = Aspect.AspectFill,
                Source = new UriImageSource
                {
                    Uri = new Uri("http://hospital.example:7300/IP/Images/bg_HomePage_BG.jpg", UriKind.RelativeOrAbsolute),
                    CachingEnabled = false
                }
            };
            menuRelativeLayout.Children.Add(ImgHomeBackground,
                widthConstraint: Constraint.RelativeToParent(parent => parent.Width),
                heightConstraint: Constraint.RelativeToParent(parent => parent.Height));

            Grid menuContainer = new Grid();

            MainFunctionMenuStack = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(5, 40, 5, 5),
                BackgroundColor = Color.Transparent
            };
            Grid.SetRow(MainFunctionMenuStack, 0);

            Grid menuGrid = new Grid { Margin = new Thickness(0) };
            menuGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(50, GridUnitType.Star) });
            menuGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(50, GridUnitType.Star) });
            menuGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(130) });
            menuGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(130) });
            menuGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(130) });

            SLDoctorAppointment = CreateMenuTile(0, 0, "icon_hp_DocAppt.png", "Doctor\nAppointment", 50, new Thickness(0, -5, 0, 0));
            menuGrid.Children.Add(SLDoctorAppointment);

            SLEmergencyCall = CreateMenuTile(0, 1, "icon_hp_Emergency.png", "SOS\nEmergency", 50, new Thickness(0, -5, 0, 0));
            menuGrid.Children.Add(SLEmergencyCall);

            SLEMOS = CreateMenuTile(1, 0, "icon_hp_EMOS.png", "Inpatient\nMeal Ordering", 50, new Thickness(0, -5, 0, 0), 30);
            menuGrid.Children.Add(SLEMOS);

            SLTerrace = CreateMenuTile(1, 1, "icon_hp_Terrace.png", "Ala Carte\nMeal Ordering", 80, new Thickness(-10, -5, -10, 0), 50);
            SLTerrace.WidthRequest = 100;
            menuGrid.Children.Add(SLTerrace);

            SLMRR = CreateMenuTile(2, 0, "icon_hp_MRR.png", "Request For\nMedical Report", 50, new Thickness(-10, -5, -10, 0), 30);
            menuGrid.Children.Add(SLMRR);

            SLContactUs = CreateMenuTile(2, 1, "icon_hp_ContactUs.png", "Contact\nUs", 50, new Thickness(0, -5, 0, 0), 30);
            menuGrid.Children.Add(SLContactUs);

            MainFunctionMenuStack.Children.Add(menuGrid);

            Grid aboutGrid = new Grid { Margin = new Thickness(0) };
            aboutGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(15, GridUnitType.Star) });
            aboutGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(70, GridUnitType.Star) });
            aboutGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(15, GridUnitType.Star) });
            aboutGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(130) });

            SLAboutUs = CreateMenuTile(0, 1, "icon_hp_About.png", "About\nThe Hospital", 50, new Thickness(0, -5, 0, 0));
            aboutGrid.Children.Add(SLAboutUs);

            MainFunctionMenuStack.Children.Add(aboutGrid);

            menuContainer.Children.Add(MainFunctionMenuStack);
            menuRelativeLayout.Children.Add(menuContainer,
                widthConstraint: Constraint.RelativeToParent(parent => parent.Width),
                heightConstraint: Constraint.RelativeToParent(parent => parent.Height));

            menuScrollGrid.Children.Add(menuRelativeLayout);
            menuScroll.Content = menuScrollGrid;
            Grid.SetRow(menuScroll, 1);
            mainGrid.Children.Add(menuScroll);

            // appointment caption
            StackLayout captionStack = new StackLayout
            {
                HeightRequest = 30,
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(10, 0, 10, 0),
                BackgroundColor = Color.White
            };
            StackLayout captionInnerStack = new StackLayout
            {
                HeightRequest = 30,
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(0),
                BackgroundColor = Color.Transparent
            };
            captionInnerStack.Children.Add(new Label
            {
                Text = "Make Doctor Appointment with us today",
                FontSize = 11,
                FontAttributes = FontAttributes.Bold,
                TextColor = Color.FromHex("#2B70B3"),
                VerticalOptions = LayoutOptions.FillAndExpand,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Center
            });
            captionStack.Children.Add(captionInnerStack);
            Grid.SetRow(captionStack, 2);
            mainGrid.Children.Add(captionStack);

            // view all doctors bar
            SL_ViewAllDoctors = new StackLayout
            {
                HeightRequest = 45,
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(10, 0, 10, 0),
                BackgroundColor = Color.FromHex("#F2F3F4")
            };
            Grid viewAllGrid = new Grid { RowSpacing = 0 };
            viewAllGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(15, GridUnitType.Star) });
            viewAllGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(85, GridUnitType.Star) });

            StackLayout viewAllIconStack = new StackLayout
            {
                HeightRequest = 45,
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetColumn(viewAllIconStack, 0);
            viewAllGrid.Children.Add(viewAllIconStack);

            StackLayout viewAllTextStack = new StackLayout
            {
                HeightRequest = 45,
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(0),
                BackgroundColor = Color.Transparent
            };
            viewAllTextStack.Children.Add(new Label
            {
                Text = "VIEW ALL DOCTORS",
                FontSize = 14,
                TextColor = Color.Black,
                VerticalOptions = LayoutOptions.FillAndExpand,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Start
            });
            Grid.SetColumn(viewAllTextStack, 1);
            viewAllGrid.Children.Add(viewAllTextStack);

            SL_ViewAllDoctors.Children.Add(viewAllGrid);
            Grid.SetRow(SL_ViewAllDoctors, 3);
            mainGrid.Children.Add(SL_ViewAllDoctors);

            // specialties list
            ScrollView listScroll = new ScrollView
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.FromHex("#F7F9F9"),
                Margin = new Thickness(0)
            };

            ListViewStack = new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.FromHex("#F7F9F9"),
                Padding = new Thickness(0, 5, 0, 0),
                BindingContext = new DoctorSpecialtiesViewModel()
            };

            ActIndicator = new ActivityIndicator
            {
                Scale = 1,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(0, 100, 0, 0)
            };
            ActIndicator.SetBinding(VisualElement.IsVisibleProperty, "isLoading");
            ActIndicator.SetBinding(ActivityIndicator.IsRunningProperty, "isLoading");
            ListViewStack.Children.Add(ActIndicator);

            ListView specialtiesListView = new ListView(ListViewCachingStrategy.RecycleElement)
            {
                HeightRequest = 900,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HasUnevenRows = true,
                SeparatorVisibility = SeparatorVisibility.None,
                BackgroundColor = Color.FromHex("#F7F9F9"),
                IsPullToRefreshEnabled = true,
                ItemTemplate = CreateDoctorItemTemplate()
            };
            specialtiesListView.SetBinding(ListView.ItemsSourceProperty, "DoctorSpecialtiesList");
            specialtiesListView.SetBinding(ListView.RefreshCommandProperty, "RefreshCommand");
            specialtiesListView.SetBinding(ListView.IsRefreshingProperty, "IsRefreshing");
            specialtiesListView.ItemSelected += OnSpecialtiesItemSelected;
            ListViewStack.Children.Add(specialtiesListView);

            listScroll.Content = ListViewStack;
            Grid.SetRow(listScroll, 4);
            mainGrid.Children.Add(listScroll);

            ContentPageStack.Children.Add(mainGrid);
            Content = ContentPageStack;
        }

        /// <summary>
        /// Places a tile at the given cell of the menu grid: an icon in a 55-high row above a label
        /// in a 50-high row. A labelMinimumHeight of -1 leaves the label at the default minimum
        /// height.
        /// </summary>
        private static StackLayout CreateMenuTile(int row, int column, string icon, string text, double iconSize, Thickness labelMargin, double labelMinimumHeight = -1)
        {
            // The returned tile is also the tap target, so the constructor attaches its recognizer
            // to this outer stack.
            StackLayout tile = new StackLayout
            {
                HeightRequest = 90,
                Orientation = StackOrientation.Vertical,
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.Center,
                Margin = new Thickness(0),
                BackgroundColor = Color.Transparent
            };
            // Row and column are attached properties, so the caller only adds the tile to a grid.
            Grid.SetRow(tile, row);
            Grid.SetColumn(tile, column);

            Grid tileGrid = new Grid { Margin = new Thickness(0) };
            tileGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            tileGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(55) });
            // The icon row is 55 high and the label row 50, which leaves room for the two-line
            // captions passed with "\n".
            tileGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(50) });

            // This Children.Add overload takes the column before the row, so (0, 0) puts the icon
            // in the top cell.
            tileGrid.Children.Add(new Image
            {
                Source = icon,
                WidthRequest = iconSize,
                HeightRequest = iconSize,
                Margin = new Thickness(0)
            }, 0, 0);

            // Given as column 0 and row 1, this puts the label in the second row, under the icon.
            tileGrid.Children.Add(new Label
            {
                Text = text,
                FontSize = 15,
                TextColor = Color.Black,
                MinimumHeightRequest = labelMinimumHeight,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Start,
                Margin = labelMargin
            }, 0, 1);

            tile.Children.Add(tileGrid);
            return tile;
        }

        /// <summary>
        /// Describes one list row: a 30 by 30 photo beside the specialty name. A two-tone divider
        /// sits under the row.
        /// </summary>
        private static DataTemplate CreateDoctorItemTemplate()
        {
            // The factory runs for every cell created, so rows never share view instances.
            return new DataTemplate(() =>
            {
                var photoSource = new UriImageSource();
                // The binding targets a Uri property, so PhotoFileName has to resolve to a web
                // address rather than a bare file name.
                photoSource.SetBinding(UriImageSource.UriProperty, "PhotoFileName");

                var photo = new Image
                {
                    HorizontalOptions = LayoutOptions.Center,
                    WidthRequest = 30,
                    HeightRequest = 30,
                    Source = photoSource
                };

                var photoStack = new StackLayout
                {
                    Orientation = StackOrientation.Vertical,
                    VerticalOptions = LayoutOptions.Center
                };
                photoStack.Children.Add(photo);

                var specialtiesLabel = new Label
                {
                    TextColor = Color.Black,
                    FontSize = 14,
                    VerticalOptions = LayoutOptions.Center,
                    VerticalTextAlignment = TextAlignment.Center,
                    HorizontalTextAlignment = TextAlignment.Start,
                    LineBreakMode = LineBreakMode.WordWrap,
                    Margin = new Thickness(0, 0, 0, 0)
                };
                // Binds to the item's Specialties, the same value OnSpecialtiesItemSelected passes
                // on when the row is tapped.
                specialtiesLabel.SetBinding(Label.TextProperty, "Specialties");

                var textStack = new StackLayout
                {
                    Orientation = StackOrientation.Vertical,
                    VerticalOptions = LayoutOptions.Center
                };
                textStack.Children.Add(specialtiesLabel);

                var grid = new Grid
                {
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };
                // Star widths split the grid's width 15:85. For example, 380 units of width give
                // 57 units for the photo and 323 units for the text.
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(15, GridUnitType.Star) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(85, GridUnitType.Star) });
                Grid.SetColumn(photoStack, 0);
                Grid.SetColumn(textStack, 1);
                grid.Children.Add(photoStack);
                grid.Children.Add(textStack);

                var contentStack = new StackLayout
                {
                    Orientation = StackOrientation.Vertical,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    BackgroundColor = Color.FromHex("#F7F9F9"),
                    Padding = new Thickness(10, 8, 10, 8)
                };
                contentStack.Children.Add(grid);

                // Only the bottom padding is nonzero, and the content covers the rest of this
                // grey. The grey shows only as a 0.5-unit line under the row.
                var innerBorder = new StackLayout
                {
                    Orientation = StackOrientation.Vertical,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    BackgroundColor = Color.FromHex("#DADADB"),
                    Padding = new Thickness(0, 0, 0, 0.5)
                };
                innerBorder.Children.Add(contentStack);

                // The bottom padding exposes a 1.5-unit strip of this lighter grey below the
                // 0.5-unit darker line. Each row therefore ends in a two-tone divider 2 units
                // tall.
                var outerBorder = new StackLayout
                {
                    Orientation = StackOrientation.Vertical,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    BackgroundColor = Color.FromHex("#F2F3F4"),
                    Padding = new Thickness(0, 0, 0, 1.5)
                };
                outerBorder.Children.Add(innerBorder);

                // List templates must yield a Cell, so the layout is wrapped in a ViewCell.
                return new ViewCell { View = outerBorder };
            });
        }
        #region Specialties 
        /// <summary>
        /// The constructor does not await this method, so the constructor returns while the
        /// settings are still loading. Tapping EMOS, MRR or About in that time uses whatever
        /// Settings held before.
        /// </summary>
        private async void InitFunction()
        {
            // The client is disposed only when the whole method ends, after the awaited API calls
            // as well.
            using var httpClient = new HttpClient();
            try
            {
                // Each download is awaited through .Result, so the three run one after another.
                // Failures arrive wrapped in AggregateException. If the first one fails, the other
                // two are skipped and their fields stay empty, so all three tiles use their
                // built-in values.
                Task<String> contentDownTimeCheck = httpClient.GetStringAsync("http://hospital.example:7300/IP/WebAPIAnECallNo.txt");
                mAnECallNo = contentDownTimeCheck.Result;

                contentDownTimeCheck = httpClient.GetStringAsync("http://hospital.example:7300/IP/WebAPITerraceURL.txt");
                mTerraceURL = contentDownTimeCheck.Result;

                contentDownTimeCheck = httpClient.GetStringAsync("http://hospital.example:7300/IP/WebAPIContactUsCallNo.txt");
                // The text is stored as downloaded, with no trimming. It goes straight after
                // "tel:" or becomes the whole Terrace address.
                mContactUsCallNo = contentDownTimeCheck.Result;
            }
            catch (AggregateException)
            {
                // Content host unreachable: the tiles keep their built-in numbers and link.
            }

            var AccessToken = Settings.AccessToken;
            // The ID obtained with the stored access token is later appended as the iid query
            // value by the EMOS and MRR handlers.
            Settings.IntegrationID = await _apiServices.GetCreateIntegrationID(AccessToken);
            var SetupInfo = new AppSystemSetting();
            // The fresh instance above is replaced by the awaited result.
            SetupInfo = await _apiServices.GetAppSystemSetting();
            // AccessURL compares this value with "Yes" to choose between the external browser and
            // the in-app web view.
            Settings.DontUseWebview = SetupInfo.AllUserDontUseWebview;
            Settings.EMOSURL = SetupInfo.EMOSURL;
            Settings.MedicalReportRequest = SetupInfo.MedicalBillURL;
            // Also read by AboutViewModel, so both the About tile and that view model open the
            // page stored here.
            Settings.HospitalFacilitiesURL = SetupInfo.HospitalFacilitiesURL;
            Settings.InvalidWebURL = SetupInfo.InvalidWebURL;
        }

        void OnClickedViewAllSpecialties()
        {
            // Same check-then-navigate pattern as OnClickedViewAllDoctors. The .Result blocks the
            // tap until the check completes.
            if (App.CheckIfDataConnection().Result == true)
            {
                ((MasterDetailPage)Application.Current.MainPage).Detail.Navigation.PushAsync(new DoctorListSpecialties());
            }
            else
            {
                // Replaces the whole main page with a fresh menu shell that shows the
                // no-connection page, discarding the current navigation stack.
                Application.Current.MainPage = new MasterDetail()
                {
                    Detail = new NavigationPage(new NoDataConnection())
                };
            }
        }

        void OnClickedEmergencyCall()
        {
            // The downloaded number, when present, replaces this one. For example, a mAnECallNo of
            // "12345" gives "tel:12345".
            String mUrl = "tel:+60000000001";
            if (mAnECallNo != "")
            {
                mUrl = "tel:" + mAnECallNo;
            }
            Device.OpenUri(new Uri(mUrl));
        }

        void OnClickedEMOS()
        {
            // If IntegrationID is "42", the URL is EMOSURL followed by "?iid=42". If the settings
            // have not loaded yet, the URL is built from whatever Settings still hold.
            String mURL = Settings.EMOSURL + "?iid=" + Settings.IntegrationID;
            AccessURL(mURL, Settings.DontUseWebview);
        }

        void OnClickedMRR()
        {
            // Built the same way as the EMOS URL, on the medical report address.
            String mURL = Settings.MedicalReportRequest + "?iid=" + Settings.IntegrationID;
            AccessURL(mURL, Settings.DontUseWebview);
        }

        void OnClickedAboutUs()
        {
            String mURL = Settings.HospitalFacilitiesURL;
            // The literal "Yes" always sends this page to the external browser, whatever the
            // DontUseWebview setting says.
            AccessURL(mURL, "Yes");
        }

        void OnClickedTerrace()
        {
            // Unlike the call tiles, the downloaded text replaces the whole address here, with no
            // prefix added.
            String mUrl = "https://www.dining.example";
            if (mTerraceURL != "")
            {
                mUrl = mTerraceURL;
            }
            Device.OpenUri(new Uri(mUrl));
        }

        void OnClickedContactUs()
        {
            String mUrl = "tel:+60000000002";
            if (mContactUsCallNo != "")
            {
                mUrl = "tel:" + mContactUsCallNo;
            }
            Device.OpenUri(new Uri(mUrl));
        }

        void AccessURL(String mURL, String mDontUseWebview)
        {
            // The comparison is exact and case-sensitive. "yes", an empty string or null all take
            // the web view branch.
            if (mDontUseWebview == "Yes")
            {
                Device.OpenUri(new Uri(mURL));
            }
            else
            {
                // Navigate to webview
                var mp = Application.Current.MainPage as MasterDetailPage;
                // The page is pushed with animation onto the detail page's navigation stack.
                mp.Detail.Navigation.PushAsync(new WebViewStack(mURL), true);
                // Closes the side menu so the pushed web page is visible.
                mp.IsPresented = false;
            }
        }

        /// <summary>
        /// Opens the full doctor list when connected, otherwise the same no-connection shell as the
        /// specialties tile.
        /// </summary>
        void OnClickedViewAllDoctors()
        {
            if (App.CheckIfDataConnection().Result == true)
            {
                ((MasterDetailPage)Application.Current.MainPage).Detail.Navigation.PushAsync(new DoctorListAll());
            }
            else
            {
                Application.Current.MainPage = new MasterDetail()
                {
                    Detail = new NavigationPage(new NoDataConnection())
                };
            }
        }
        // Redirect to doctor list according to selected specialty
        private void OnSpecialtiesItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Setting SelectedItem to null at the end of this handler raises ItemSelected again
            // with a null item. This return ends that second call.
            if (e.SelectedItem == null)
            {
                return;
            }

            DoctorSpecialties selectedObj = new DoctorSpecialties();
            // Every list item is assumed to be a DoctorSpecialties; any other type throws
            // InvalidCastException here.
            selectedObj = (DoctorSpecialties)e.SelectedItem;

            // Stored before the push, so the new DoctorList can read the chosen specialty when it
            // is built.
            Application.Current.Properties["SelectedSpecialties"] = selectedObj.Specialties;
            ((MasterDetailPage)Application.Current.MainPage).Detail.Navigation.PushAsync(new DoctorList());

            ((ListView)sender).SelectedItem = null;
        }
        #endregion
        }
}
