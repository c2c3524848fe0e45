/*
 * Holds the answer to a QR code scan lookup: the scanned code and a function URL.
 */
namespace GALRERIO.Models
{
    public class AppScanFunction
    {
        public string QRCode { get; set; }
        public string FunctionURL { get; set; }
    }
}
