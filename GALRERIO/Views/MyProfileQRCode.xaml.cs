/*
 * Shows a page whose QR code encodes Helpers.Settings.Username, read once when the page is built.
 */
using Xamarin.Forms;

namespace GALRERIO.Views
{
    public partial class MyProfileQRCode : ContentPage
    {
        public MyProfileQRCode()
        {
            InitializeComponent();
            // Must come after InitializeComponent, which creates QRCodeView.
            QRCodeView.BarcodeValue = Helpers.Settings.Username;
        }
    }
}
