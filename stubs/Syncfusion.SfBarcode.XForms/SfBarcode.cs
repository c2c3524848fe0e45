// Stand-in for Syncfusion's SfBarcode: a view holding the barcode's text, symbology and QR settings.
using Xamarin.Forms;

namespace Syncfusion.SfBarcode.XForms
{
    public enum BarcodeSymbolType
    {
        QRCode
    }

    public enum QRVersion
    {
        Auto
    }

    public class QRBarcodeSettings
    {
        public QRVersion Version { get; set; } = QRVersion.Auto;
    }

    /// <summary>
    /// Only stores its values: nothing in this stub draws a barcode, unlike Syncfusion's SfBarcode,
    /// which renders the symbol encoding Text.
    /// </summary>
    public class SfBarcode : View
    {
        public static readonly BindableProperty TextProperty =
            BindableProperty.Create(nameof(Text), typeof(string), typeof(SfBarcode), string.Empty);

        public static readonly BindableProperty ShowTextProperty =
            BindableProperty.Create(nameof(ShowText), typeof(bool), typeof(SfBarcode), true);

        public static readonly BindableProperty SymbologyProperty =
            BindableProperty.Create(nameof(Symbology), typeof(BarcodeSymbolType), typeof(SfBarcode), BarcodeSymbolType.QRCode);

        public static readonly BindableProperty SymbologySettingsProperty =
            BindableProperty.Create(nameof(SymbologySettings), typeof(QRBarcodeSettings), typeof(SfBarcode), null,
                defaultValueCreator: b => new QRBarcodeSettings());

        public string Text
        {
            get => (string)GetValue(TextProperty);
            set => SetValue(TextProperty, value);
        }

        public bool ShowText
        {
            get => (bool)GetValue(ShowTextProperty);
            set => SetValue(ShowTextProperty, value);
        }

        public BarcodeSymbolType Symbology
        {
            get => (BarcodeSymbolType)GetValue(SymbologyProperty);
            set => SetValue(SymbologyProperty, value);
        }

        public QRBarcodeSettings SymbologySettings
        {
            get => (QRBarcodeSettings)GetValue(SymbologySettingsProperty);
            set => SetValue(SymbologySettingsProperty, value);
        }
    }
}
