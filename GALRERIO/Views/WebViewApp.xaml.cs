/*
 * Shows a modal web page for a scanned QR code: the code and the stored access token are sent to
 * the API, and the web view loads either the returned function URL with the user's query
 * parameters or a fallback address.
 */
using System;
using Plugin.Media;
using Plugin.Media.Abstractions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ZXing.Net.Mobile.Forms;
using GALRERIO.Services;
using GALRERIO.ViewModels;

namespace GALRERIO.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WebViewApp : ContentPage
    {
        APIServices _apiServices = new APIServices();
        public Models.AppScanFunction _appScanFunction = new Models.AppScanFunction();
        
        public WebViewApp(String qrCode)
        {
            InitializeComponent();
            InitFunction(qrCode);
        }
        /// <summary>
        /// The constructor cannot await this, so the page appears first and the web view source is
        /// set once the lookup returns.
        /// </summary>
        private async void InitFunction(String mQRCode)
        {
            String mTokenID = Helpers.Settings.AccessToken; 
            _appScanFunction = await _apiServices.GetAppScanFunctionAsync(mTokenID, mQRCode);
            // With no function URL, the configured invalid-page address is loaded instead.
            if(_appScanFunction.FunctionURL == null)
            {
                    this.webView.Source = Helpers.Settings.InvalidWebURL;
            }
            else
            {
                // The integration ID and username are appended as the query string
                // "?iid=...&NRIC=...".
                this.webView.Source = _appScanFunction.FunctionURL + "?iid=" + Helpers.Settings.IntegrationID.ToString() + "&NRIC=" + Helpers.Settings.Username.ToString();

            }
             


        }
        async void CloseButtonOnClickAsync(object sender, EventArgs e)
        {
            // Assumes this page was pushed modally.
            await Navigation.PopModalAsync();
        }
    }
}
