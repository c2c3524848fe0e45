/*
 * Page whose web view loads the URL string given to its constructor, converted implicitly to a URL
 * source.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GALRERIO.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WebViewStack : ContentPage
    {
        public WebViewStack(string url)
        {
            InitializeComponent();
            webView.Source = url;
        }
    }
}
