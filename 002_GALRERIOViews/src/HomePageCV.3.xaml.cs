using GALRERIO.Helper;
using GALRERIO.ViewModels;
using Newtonsoft.Json;
using Plugin.Connectivity;
using System.Net.Http;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GALRERIO.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HomePageCV : ContentView
    {
        public HomePageCV()
        {
            InitializeComponent();
        }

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
    }
}
