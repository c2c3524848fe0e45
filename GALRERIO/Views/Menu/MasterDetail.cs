/*
 * Builds the app shell: MasterPage as the side menu and HomeTabPage in a navigation stack with the
 * given bar colour and white bar text.
 */
using Xamarin.Forms;

namespace GALRERIO.Views.Menu
{
    public class MasterDetail : MasterDetailPage
    {
        public MasterDetail()
        {
            Master = new MasterPage();
            Detail = new NavigationPage(new HomeTabPage())
            {
                BarBackgroundColor = Color.FromHex("#01797d"),
                BarTextColor = Color.White
            };
        }
    }
}
