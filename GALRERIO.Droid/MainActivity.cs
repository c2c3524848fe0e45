using System;
using FormsPlatform;

namespace GALRERIO.Droid
{
    /// <summary>
    /// Does the Android head's part: initialises Forms on the stand-in platform, loads the app,
    /// runs the main-thread loop until the app has settled and prints the page on screen.
    /// </summary>
    public class MainActivity
    {
        public static void Main(string[] args)
        {
            StandInPlatform.Init();

            App app = null;
            StandInPlatform.Run(() =>
            {
                app = new App();
                StandInPlatform.Attach(app);
            });
            StandInPlatform.PumpIdle(TimeSpan.FromSeconds(2), TimeSpan.FromSeconds(60));

            StandInPlatform.Run(() => Console.WriteLine("On screen: " + StandInPlatform.Describe(StandInPlatform.CurrentPage(app))));
        }
    }
}
