// Stand-in for Syncfusion's SfTabItem: a tab's header (title, image, font) and the content it shows.
using Xamarin.Forms;

namespace Syncfusion.XForms.TabView
{
    public class SfTabItem : ContentView
    {
        public static readonly BindableProperty TitleProperty =
            BindableProperty.Create(nameof(Title), typeof(string), typeof(SfTabItem), string.Empty);

        public static readonly BindableProperty ImageSourceProperty =
            BindableProperty.Create(nameof(ImageSource), typeof(ImageSource), typeof(SfTabItem), null);

        public static readonly BindableProperty FontIconFontSizeProperty =
            BindableProperty.Create(nameof(FontIconFontSize), typeof(double), typeof(SfTabItem), -1d);

        public static readonly BindableProperty TitleFontAttributesProperty =
            BindableProperty.Create(nameof(TitleFontAttributes), typeof(FontAttributes), typeof(SfTabItem), FontAttributes.None);

        public string Title
        {
            get => (string)GetValue(TitleProperty);
            set => SetValue(TitleProperty, value);
        }

        public ImageSource ImageSource
        {
            get => (ImageSource)GetValue(ImageSourceProperty);
            set => SetValue(ImageSourceProperty, value);
        }

        [TypeConverter(typeof(FontSizeConverter))]
        public double FontIconFontSize
        {
            get => (double)GetValue(FontIconFontSizeProperty);
            set => SetValue(FontIconFontSizeProperty, value);
        }

        public FontAttributes TitleFontAttributes
        {
            get => (FontAttributes)GetValue(TitleFontAttributesProperty);
            set => SetValue(TitleFontAttributesProperty, value);
        }
    }
}
