using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Reflection;
using FormsPlatform;
using GALRERIO.Helpers;
using Microsoft.AspNetCore.Builder;
using Newtonsoft.Json.Linq;
using Plugin.Connectivity;
using Plugin.Media;
using WebAPI;
using Xamarin.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace GALRERIO.Tests
{
    /// <summary>
    /// Joins the app as the start program does: the Forms platform stand-in, a new settings file,
    /// and the Web API stand-in on a free loopback port that HttpClient's default proxy points at,
    /// so the app's own content-host URLs reach it.
    /// </summary>
    public abstract class AppTest : IDisposable
    {
        /// <summary>
        /// This is the default identity for StartSignedIn, which finds the member with First, so
        /// this IC must be in data.json or the call throws.
        /// </summary>
        protected const string MemberIC = "900101-14-5678";
        /// <summary>
        /// The store's token route must accept this password; otherwise the reply has no
        /// access_token and the app starts with a null token.
        /// </summary>
        protected const string MemberPassword = "Passw0rd!";
        static readonly TimeSpan Timeout = TimeSpan.FromSeconds(30);

        /// <summary>
        /// The running server reads and writes this same instance, so tests seed records and check
        /// results without HTTP. It is reloaded from data.json for each test, so nothing carries
        /// over.
        /// </summary>
        protected readonly HospitalStore Store;
        protected readonly string BaseUrl;
        protected App App;
        readonly WebApplication server;
        readonly string settingsFile;

        protected AppTest()
        {
            StandInPlatform.Init();
            StandInPlatform.Reset();
            CrossConnectivity.Current.IsConnected = true;
            settingsFile = Path.GetTempFileName();
            Environment.SetEnvironmentVariable("GALRERIO_SETTINGS_FILE", settingsFile);

            Store = HospitalStore.Load(Path.Combine(AppContext.BaseDirectory, "data.json"));
            BaseUrl = FreeLoopbackUrl();
            // --urls makes the host listen on BaseUrl, and passing Store skips Create's own load
            // from --data or data.json.
            server = WebApiHost.Create(new[] { "--urls", BaseUrl }, Store);
            server.StartAsync().Wait();
            HttpClient.DefaultProxy = new WebProxy(BaseUrl);
        }

        static string FreeLoopbackUrl()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var url = "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port + "/";
            listener.Stop();
            return url;
        }

        /// <summary>
        /// The app's requests whose URL matches fail as on a dropped network (sent through a proxy on
        /// a closed port); the rest still reach the stand-in. Null brings the whole network back.
        /// </summary>
        protected void Unreachable(Func<Uri, bool> matches) => HttpClient.DefaultProxy = new SplitProxy(new Uri(BaseUrl), matches ?? (_ => false));

        sealed class SplitProxy : IWebProxy
        {
            /// <summary>
            /// This port was found free and released, so nothing listens there and a request sent
            /// through it fails to connect. It is chosen once for the process.
            /// </summary>
            static readonly Uri Closed = new Uri(FreeLoopbackUrl());
            readonly Uri open;
            readonly Func<Uri, bool> down;

            public SplitProxy(Uri open, Func<Uri, bool> down)
            {
                this.open = open;
                this.down = down;
            }

            public ICredentials Credentials { get; set; }

            public Uri GetProxy(Uri destination) => down(destination) ? Closed : open;

            /// <summary>
            /// Never bypassing keeps loopback requests, including those to BaseUrl itself, going
            /// through GetProxy.
            /// </summary>
            public bool IsBypassed(Uri host) => false;
        }

        /// <summary>The password is remembered, but the settings file holds only its hash.</summary>
        protected void AssertPasswordKeptAsHashOnly(string password)
        {
            Assert.False(string.IsNullOrEmpty(Settings.Password));
            // The whole settings file is searched as text, so the password appearing anywhere in
            // it fails the test.
            Assert.DoesNotContain(password, File.ReadAllText(settingsFile));
        }

        public void Dispose()
        {
            // Settling first lets app work still in flight finish before the server stops. The
            // environment variable and DefaultProxy stay set, and the next constructor replaces
            // both.
            Settle();
            server.StopAsync().Wait();
            server.DisposeAsync().AsTask().Wait();
            File.Delete(settingsFile);
        }

        /// <summary>Starts the app as the Android head does.</summary>
        protected void Start()
        {
            StandInPlatform.Run(() =>
            {
                App = new App();
                StandInPlatform.Attach(App);
            });
        }

        /// <summary>Stores what a log in stores (a fresh token from the Web API), then starts the app.</summary>
        protected void StartSignedIn(string ic = MemberIC, string password = MemberPassword)
        {
            var answer = new HttpClient().PostAsync(BaseUrl + "Token", new FormUrlEncodedContent(new[]
            {
                new System.Collections.Generic.KeyValuePair<string, string>("username", ic),
                new System.Collections.Generic.KeyValuePair<string, string>("password", password),
                new System.Collections.Generic.KeyValuePair<string, string>("grant_type", "password")
            })).Result.Content.ReadAsStringAsync().Result;
            var token = JObject.Parse(answer);
            var member = Store.Members.First(m => m.ICPassportNumber == ic);
            Settings.WebAPIURL = BaseUrl;
            Settings.AccessToken = token.Value<string>("access_token");
            Settings.AccessTokenExpiration = token.Value<DateTime>(".expires");
            Settings.Username = ic;
            Settings.Password = password;
            Settings.MemberName = member.MemberName;
            Settings.MRNNo = member.MRNNo;
            Settings.MemberSegment = member.MemberSegment;
            Start();
        }

        protected Page Screen => StandInPlatform.CurrentPage(App);

        protected void WaitUntil(Func<bool> condition, string what)
        {
            Assert.True(StandInPlatform.PumpUntil(condition, Timeout), "timed out waiting for " + what + "; on screen: " + StandInPlatform.Describe(Screen));
        }

        protected T WaitFor<T>() where T : Page
        {
            WaitUntil(() => Screen is T, typeof(T).Name);
            return (T)Screen;
        }

        /// <summary>Waits for an alert or action sheet whose title or message holds the text.</summary>
        protected void WaitForAlert(string text)
        {
            // This matches any alert since the platform was reset, including earlier ones; Expect
            // looks only at alerts raised after its action.
            WaitUntil(() => StandInPlatform.Alerts.Any(a => (a.Title + " " + a.Message).Contains(text)), "alert '" + text + "'; alerts: " + string.Join(" / ", StandInPlatform.Alerts.Select(a => a.Title + ": " + a.Message)));
        }

        protected void Upload(Page page, string alert)
        {
            var file = Path.Combine(Path.GetTempPath(), "nric-" + Path.GetRandomFileName() + ".png");
            File.WriteAllBytes(file, HospitalStore.QRCodePng("NRIC"));
            CrossMedia.Current.NextPhotoPath = file;
            // The answer is queued before the click, so the action sheet the click opens gets
            // Photo Library as its answer.
            StandInPlatform.QueueAnswer("Photo Library");
            Click(page, "Btn_AddNewUpload");
            WaitUntil(() => CrossMedia.Current.NextPhotoPath == null && Named<Button>(page, "Btn_UploadPhoto").IsVisible, "the picked photo");
            Expect(() => Click(page, "Btn_UploadPhoto"), alert);
            WaitUntil(() => !Named<ActivityIndicator>(page, "ActIndicator").IsRunning, "the overlay hidden");
            File.Delete(file);
        }

        protected void Expect(Action act, string text)
        {
            // Alerts raised before the action are skipped: with 3 already shown, only the fourth
            // and later are searched.
            var n = StandInPlatform.Alerts.Count;
            act();
            WaitUntil(() => StandInPlatform.Alerts.Skip(n).Any(a => (a.Title + " " + a.Message).Contains(text)), "alert '" + text + "'");
        }

        protected void Settle() => StandInPlatform.PumpIdle(TimeSpan.FromMilliseconds(300), Timeout);

        /// <summary>A control by its x:Name, or by the field that holds it in a page built in code.</summary>
        protected static T Named<T>(Element owner, string name) where T : class
        {
            var found = owner.FindByName(name) as T;
            if (found == null)
            {
                // Pages built in code have no name scope, so the field is read by reflection;
                // private fields declared on a base class are not found this way.
                found = owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public)?.GetValue(owner) as T;
            }
            Assert.True(found != null, name + " not found on " + owner.GetType().Name);
            return found;
        }

        protected static void Tap(View view)
        {
            // ToList copies the recognizers first. Every TapGestureRecognizer on the view fires,
            // not just the first, and callers wrap Tap in Run.
            foreach (var tap in view.GestureRecognizers.OfType<TapGestureRecognizer>().ToList())
            {
                tap.SendTapped(view);
            }
        }

        protected void Click(Page page, string buttonName) => StandInPlatform.Run(() => Named<Button>(page, buttonName).SendClicked());

        protected void Type(Page page, string entryName, string text) => StandInPlatform.Run(() => Named<InputView>(page, entryName).Text = text);
    }
}
