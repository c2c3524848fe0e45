// Stands in for the Xamarin.Forms Android host (MainActivity's Forms.Init/LoadApplication, the renderers that
// show pages, alerts and action sheets, and the main looper), which cannot run here. The start program and the
// tests drive the app through it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace FormsPlatform
{
    public sealed class Alert
    {
        public string Kind { get; set; }        // "Alert" or "ActionSheet"
        public string Title { get; set; }
        public string Message { get; set; }
        public IReadOnlyList<string> Buttons { get; set; }
        public string Answer { get; set; }      // the button pressed (null when none)

        public override string ToString() => Kind + ": " + Title + " | " + (Kind == "Alert" ? Message : string.Join(", ", Buttons));
    }

    public static class StandInPlatform
    {
        internal static readonly MainLoop Loop = new MainLoop();
        static readonly object Subscriber = new object();
        static readonly List<Alert> alerts = new List<Alert>();
        static readonly List<string> openedUris = new List<string>();
        static readonly Queue<string> answers = new Queue<string>();
        static readonly ConditionalWeakTable<Application, object> attached = new ConditionalWeakTable<Application, object>();
        static bool initialized;

        public static Action<string> Log { get; set; } = Console.WriteLine;

        public static IReadOnlyList<Alert> Alerts => alerts;

        public static IReadOnlyList<string> OpenedUris => openedUris;

        public static void Init()
        {
            if (initialized) return;
            initialized = true;
            Device.PlatformServices = new PlatformServices();
            Device.Info = new PhoneInfo();
            Device.SetIdiom(TargetIdiom.Phone);
            DependencyService.Register<ISystemResourcesProvider, SystemResources>();
            MessagingCenter.Subscribe<Page, AlertArguments>(Subscriber, Page.AlertSignalName, (page, args) => ShowAlert(args));
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(Subscriber, Page.ActionSheetSignalName, (page, args) => ShowActionSheet(args));
        }

        // Joins an application to the screen: its main page and every page that comes later are platform-enabled.
        public static void Attach(Application app)
        {
            if (app == null || !attached.TryAdd(app, null)) return;
            app.DescendantAdded += (s, e) => Enable(e.Element as Page);
            app.ModalPushing += (s, e) => Enable(e.Modal);
            app.PropertyChanged += (s, e) => { if (e.PropertyName == nameof(Application.MainPage)) ShowMainPage(app); };
            Enable(app.MainPage);
        }

        // A new main page replaces the whole screen, as on the phone: the modal pages over the old one go.
        static void ShowMainPage(Application app)
        {
            for (var i = app.NavigationProxy.ModalStack.Count; i > 0; i--)
                app.NavigationProxy.PopModalAsync(false);
            Enable(app.MainPage);
        }

        static void Enable(Page page)
        {
            if (page == null) return;
            page.IsPlatformEnabled = true;
            foreach (var child in page.Descendants().OfType<Page>())
                child.IsPlatformEnabled = true;
        }

        // Runs work on the main thread, as the host does with OnCreate.
        public static void Run(Action action) => OnMainThread(() => { action(); return true; });

        // Pumps the main loop until condition holds; false when timeout passes first.
        public static bool PumpUntil(Func<bool> condition, TimeSpan timeout) => OnMainThread(() =>
        {
            var end = Loop.Now + timeout;
            while (true)
            {
                AttachCurrent();
                if (condition()) return true;
                var left = end - Loop.Now;
                if (left <= TimeSpan.Zero) return false;
                Loop.RunOne(left < TimeSpan.FromMilliseconds(50) ? left : TimeSpan.FromMilliseconds(50));
            }
        });

        // Pumps the main loop until nothing has run for `quiet`; false when `max` passes first.
        public static bool PumpIdle(TimeSpan quiet, TimeSpan max) => OnMainThread(() =>
        {
            var end = Loop.Now + max;
            var last = Loop.Now;
            while (true)
            {
                AttachCurrent();
                var now = Loop.Now;
                if (now - last >= quiet) return true;
                if (now >= end) return false;
                var wait = quiet - (now - last);
                if (end - now < wait) wait = end - now;
                if (Loop.RunOne(wait)) last = Loop.Now;
            }
        });

        static bool OnMainThread(Func<bool> work)
        {
            Init();
            var previous = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(Loop.Run);
            Loop.Thread = Thread.CurrentThread;
            try
            {
                var result = work();
                AttachCurrent();
                return result;
            }
            finally { SynchronizationContext.SetSynchronizationContext(previous); }
        }

        static void AttachCurrent() => Attach(Application.Current);

        // The answer the user will give to the next alert or action sheet (a button's text).
        public static void QueueAnswer(string answer) => answers.Enqueue(answer);

        // Forgets alerts, opened URIs and queued answers, and drops callbacks an earlier app left on the loop.
        public static void Reset()
        {
            alerts.Clear();
            openedUris.Clear();
            answers.Clear();
            Loop.Clear();
        }

        static void ShowAlert(AlertArguments args)
        {
            var buttons = new[] { args.Accept, args.Cancel }.Where(b => b != null).ToList();
            var answer = answers.Count > 0 ? answers.Dequeue() : args.Accept ?? args.Cancel;
            Record(new Alert { Kind = "Alert", Title = args.Title, Message = args.Message, Buttons = buttons, Answer = answer });
            Loop.Post(_ => args.SetResult(args.Accept != null && answer == args.Accept), null);
        }

        static void ShowActionSheet(ActionSheetArguments args)
        {
            var buttons = new[] { args.Destruction }.Concat(args.Buttons ?? Enumerable.Empty<string>()).Concat(new[] { args.Cancel }).Where(b => b != null).ToList();
            var answer = answers.Count > 0 ? answers.Dequeue() : args.Cancel;
            Record(new Alert { Kind = "ActionSheet", Title = args.Title, Buttons = buttons, Answer = answer });
            Loop.Post(_ => args.SetResult(answer), null);
        }

        static void Record(Alert alert)
        {
            alerts.Add(alert);
            Log(alert.ToString());
        }

        internal static void OpenUri(Uri uri)
        {
            openedUris.Add(uri.ToString());
            Log("OpenUri: " + uri);
        }

        // The page on screen: the top modal page, else the main page, down through flyout, navigation and tabbed pages.
        public static Page CurrentPage(Application app)
        {
            var page = app.NavigationProxy.ModalStack.LastOrDefault() ?? app.MainPage;
            while (true)
            {
                switch (page)
                {
                    case FlyoutPage flyout: page = flyout.Detail; break;
                    case NavigationPage navigation: page = navigation.CurrentPage; break;
                    case TabbedPage tabbed: page = tabbed.CurrentPage; break;
                    case CarouselPage carousel: page = carousel.CurrentPage; break;
                    default: return page;
                }
            }
        }

        public static string Describe(Page page) => page == null ? "(none)" : page.GetType().Name + " '" + page.Title + "'";
    }
}
