/*
 * Shows the signed-in member's card image, name, identity and MRN text and reward points, and
 * sends taps on five areas to other pages. The constructor builds the UI, starts InitFunction
 * without waiting for it, and then wires one tap recognizer per area. Labels taken from Settings
 * fill in at once; the points label fills in only after the API call returns. The profile and
 * family handlers check the data connection first and can replace the whole main page. The terms
 * handler fetches system settings again, picks a page by member segment, and opens it in the
 * browser or in a modal web view.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;
using GALRERIO.Services;
using GALRERIO.Models;
using ZXing.Net.Mobile.Forms;
using System.Net.Http;
using System.Net.Http.Headers;
using Newtonsoft.Json;
using GALRERIO.Helpers;
using GALRERIO.ViewModels;
using Syncfusion.SfBarcode.XForms;

namespace GALRERIO.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MyProfileCV : ContentView
    {
        /// <summary>
        /// Shared client for the reward point and system setting requests below.
        /// </summary>
        APIServices _apiServices = new APIServices();
        /// <summary>
        /// Replaced by the result of GetMyRewardPointAsync in InitFunction.
        /// </summary>
        public MemberRewardPoint _memberRewardPoint = new MemberRewardPoint();
        /// <summary>
        /// Set at the end of InitFunction. The terms handler fetches its own copy rather than
        /// reading this field.
        /// </summary>
        AppSystemSetting _appSystemSetting = new AppSystemSetting();

        public MyProfileCV()
        {
            InitializeComponent();
            // InitFunction is async void, so the constructor goes on to wire gestures while the
            // API calls may still be pending.
            InitFunction();

            // Each tappable layout gets its own recognizer, which forwards to the matching handler
            // below.
            TapGestureRecognizer MyProfileGesture = new TapGestureRecognizer();
            MyProfileGesture.Tapped += (s, e) =>
            {
                this.OnClickedMyProfile();
            };
            SL_MyProfile.GestureRecognizers.Add(MyProfileGesture);

            TapGestureRecognizer MyFamilyMembersGesture = new TapGestureRecognizer();
            MyFamilyMembersGesture.Tapped += (s, e) =>
            {
                this.OnClickedMyFamilyMembers();
            };
            SL_MyFamilyMembers.GestureRecognizers.Add(MyFamilyMembersGesture);

            TapGestureRecognizer MyQRCodeGesture = new TapGestureRecognizer();
            MyQRCodeGesture.Tapped += (s, e) =>
            {
                this.OnClickedMyQRCode();
            };
            SL_MyQRCode.GestureRecognizers.Add(MyQRCodeGesture);

            TapGestureRecognizer ChangePasswordGesture = new TapGestureRecognizer();
            ChangePasswordGesture.Tapped += (s, e) =>
            {
                this.OnClickedChangePassword();
            };
            SL_ChangePassword.GestureRecognizers.Add(ChangePasswordGesture);

            TapGestureRecognizer TermsAndConditionsGesture = new TapGestureRecognizer();
            TermsAndConditionsGesture.Tapped += (s, e) =>
            {
                this.OnClickedTermsAndConditions();
            };
            SL_TermsAndConditions.GestureRecognizers.Add(TermsAndConditionsGesture);
        }

        private async void InitFunction()
        {
            // With CachingEnabled false, the card image is requested again rather than served from
            // cache, so CacheValidity has no effect here.
            UriImageSource src = new UriImageSource
            {
                Uri = new System.Uri("http://membercare.example:7300/IP/Images/bg_RalsaLioMembershipCard.png"),
                CachingEnabled = false,
                CacheValidity = new TimeSpan(1, 0, 0),
            };

            Img_MembershipCard.Source = src;

            // The QR code encodes the username, the same value that starts the NRIC label.
            this.MemberQRCode.Text = Settings.Username;

            this.Lbl_MemberName.Text = Settings.MemberName;
            this.Lbl_NRIC.Text = Settings.Username;
            this.Lbl_MemberName.IsVisible = true;
            this.Lbl_NRIC.IsVisible = true;

            // Example: username S123 with MRN 456 gives "S123    MRN:456". A blank or whitespace
            // MRN leaves the username alone.
            if (!string.IsNullOrWhiteSpace(Settings.MRNNo))
            {
                this.Lbl_NRIC.Text = this.Lbl_NRIC.Text + "    MRN:" + Settings.MRNNo;
            }

            string accessToken = Settings.AccessToken;
            this._memberRewardPoint = await _apiServices.GetMyRewardPointAsync(accessToken);
            // A null point value shows "0" rather than an empty value after the prefix.
            if (this._memberRewardPoint.AvailRewardPoint == null)
            {
                Lbl_FRCRewardsPoint.Text = "My Reward Points : " + "0";
            }
            else
            {
                Lbl_FRCRewardsPoint.Text = "My Reward Points : " + this._memberRewardPoint.AvailRewardPoint;
            }

            this._appSystemSetting = await _apiServices.GetAppSystemSetting();
        }

        #region Function Event
        private void OnClickedMyProfile()
        {
            // The connectivity task is read through Result, so the tap handler waits for it before
            // choosing a path.
            if (App.CheckIfDataConnection().Result)
            {
                (Application.Current.MainPage as MasterDetailPage).Detail.Navigation.PushAsync(new Views.DetailViews.MyProfile());
            }
            else
            {
                // Without a connection, the main page is replaced rather than pushed. The current
                // navigation stack is dropped, and the no-connection page becomes the detail of a
                // new master-detail menu.
                Application.Current.MainPage = new Menu.MasterDetail()
                {
                    Detail = new NavigationPage(new NoDataConnection()),
                };
            }
        }

        private void OnClickedMyFamilyMembers()
        {
            if (App.CheckIfDataConnection().Result)
            {
                (Application.Current.MainPage as MasterDetailPage).Detail.Navigation.PushAsync(new Views.DetailViews.MyProfileFamily());
            }
            else
            {
                Application.Current.MainPage = new Menu.MasterDetail()
                {
                    Detail = new NavigationPage(new NoDataConnection()),
                };
            }
        }

        /// <summary>
        /// Unlike the profile and family handlers, this push has no connectivity check before it.
        /// </summary>
        private void OnClickedMyQRCode()
        {
           
                (Application.Current.MainPage as MasterDetailPage).Detail.Navigation.PushAsync(new MyProfileQRCode());
          
        }

        /// <summary>
        /// Change password opens the same page used for a forgotten password.
        /// </summary>
        private void OnClickedChangePassword()
        {
             (Application.Current.MainPage as MasterDetailPage).Detail.Navigation.PushAsync(new UserForgotPassword());
        }

        private async void OnClickedTermsAndConditions()
        {
            string mURL = "";
            AppSystemSetting appSystemSetting = new AppSystemSetting();
            // Settings are requested on every tap, so TnCURL reflects the server's current value.
            appSystemSetting = await _apiServices.GetAppSystemSetting();

            // Segment names must match exactly, case included. A segment not listed here gets the
            // general terms shown at sign-up.
            if (Settings.MemberSegment == "FRC Member")
            {
                // The file name is appended directly, so TnCURL must end with a path separator.
                // Example: a base ending in "/Pages/" with segment "Guru" gives
                // ".../Pages/TnC_04.aspx".
                mURL = appSystemSetting.TnCURL + "TnC_01.aspx";
            }
            else if (Settings.MemberSegment == "Neighbourhood")
            {
                mURL = appSystemSetting.TnCURL + "TnC_02.aspx";
            }
            else if (Settings.MemberSegment == "Grab Driver")
            {
                mURL = appSystemSetting.TnCURL + "TnC_03.aspx";
            }
            else if (Settings.MemberSegment == "Guru")
            {
                mURL = appSystemSetting.TnCURL + "TnC_04.aspx";
            }
            else if (Settings.MemberSegment == "GP")
            {
                mURL = appSystemSetting.TnCURL + "TnC_05.aspx";
            }
            else if (Settings.MemberSegment == "BP Local")
            {
                mURL = appSystemSetting.TnCURL + "TnC_06.aspx";
            }
            else if (Settings.MemberSegment == "BP International")
            {
                mURL = appSystemSetting.TnCURL + "TnC_07.aspx";
            }
            else if (Settings.MemberSegment == "Int. Patient")
            {
                mURL = appSystemSetting.TnCURL + "TnC_08.aspx";
            }
            else
            {
                mURL = appSystemSetting.TnCURL + "RalsaLioTnC.aspx";
            }

            // Only the exact string "Yes" sends the URL to the system browser. Any other value,
            // null included, opens the in-app web view.
            if (appSystemSetting.AllUserDontUseWebview == "Yes")
            {
                Device.OpenUri(new System.Uri(mURL));
            }
            else
            {
                // The modal goes on the main page's own Navigation, not on the detail navigation
                // the other handlers push to.
                await (Application.Current.MainPage as MasterDetailPage).Navigation.PushModalAsync(new Views.WebViewStack(mURL));
            }
        }

        #endregion

    }
}
