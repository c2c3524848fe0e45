// Stand-in for ZXing.Net.Mobile.Forms' ZXingScannerPage: the host plays the camera and hands in the scanned text.
using Xamarin.Forms;
using ZXing;

namespace ZXing.Net.Mobile.Forms
{
    public delegate void ScanResultDelegate(Result result);

    public class ZXingScannerPage : ContentPage
    {
        public event ScanResultDelegate OnScanResult;

        // Called by the host with the text the camera read from a QR code.
        public void Scan(string text)
        {
            OnScanResult?.Invoke(new Result(text, null, null, BarcodeFormat.QR_CODE));
        }
    }
}
