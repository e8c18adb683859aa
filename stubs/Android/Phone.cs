// Stand-in for the Android device itself (not rebuilt: a plain emulated phone with one UI thread that lets the app run and reports what it shows).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.Graphics;
using Android.Util;
using Xamarin.Forms.Platform.Android;
using X = Xamarin.Forms;

namespace Android.Device
{
    public sealed class Phone : IDisposable
    {
        public static Phone Current { get; private set; }
        readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
        readonly Thread ui;
        readonly CultureInfo machineCulture = CultureInfo.CurrentCulture;
        readonly List<string> log = new List<string>();
        readonly HashSet<string> granted = new HashSet<string>();
        readonly List<Activity> stack = new List<Activity>();
        readonly string dataFolder;

        public Phone(string dataFolder, string locale = null, bool tablet = false)
        {
            this.dataFolder = Directory.CreateDirectory(dataFolder).FullName;
            Resources = new Resources(tablet
                ? new DisplayMetrics { WidthPixels = 1600, HeightPixels = 2560, Xdpi = 213, Ydpi = 213, Density = 1.33f }
                : new DisplayMetrics { WidthPixels = 1080, HeightPixels = 1920, Xdpi = 420, Ydpi = 420, Density = 2.625f });
            string manifest = System.IO.Path.Combine(AppContext.BaseDirectory, "AndroidManifest.xml");
            // Without an AndroidManifest.xml next to the app, PackageName stays null, while on
            // Android every package has a name.
            if (File.Exists(manifest)) PackageName = (string)XDocument.Load(manifest).Root.Attribute("package");
            Current = this;
            ui = new Thread(() =>
            {
                SynchronizationContext.SetSynchronizationContext(new UiContext(this));
                foreach (var work in queue.GetConsumingEnumerable()) work();
            }) { IsBackground = true, Name = "Android UI" };
            ui.Start();
            SetLocale(locale);
        }

        public string PackageName { get; }
        public Resources Resources { get; }
        public Activity Foreground { get; private set; }
        public bool GrantOnRequest { get; set; } = true;
        public event Action<string> Logged;

        public IReadOnlyList<string> Log { get { lock (log) return log.ToArray(); } }
        public ISet<string> Granted => granted;
        internal bool IsGranted(string permission) { lock (granted) return granted.Contains(permission); }

        internal void Report(string line)
        {
            lock (log) log.Add(line);
            Logged?.Invoke(line);
        }

        internal Java.IO.File Folder(string name) =>
            new Java.IO.File(Directory.CreateDirectory(System.IO.Path.Combine(dataFolder, name)).FullName);

        // Work posted once the device is off is dropped.
        internal void Post(Action work)
        {
            try
            {
                queue.Add(() =>
                {
                    // An exception from posted work is only logged and the UI thread keeps
                    // running, while on Android an uncaught exception on the main thread ends the
                    // app.
                    try { work(); } catch (Exception e) { Report("error: " + e); }
                });
            }
            catch (InvalidOperationException) { }
        }

        public T Invoke<T>(Func<T> f)
        {
            if (Thread.CurrentThread == ui) return f();
            T result = default;
            ExceptionDispatchInfo error = null;
            using (var done = new ManualResetEventSlim())
            {
                queue.Add(() =>
                {
                    try { result = f(); } catch (Exception e) { error = ExceptionDispatchInfo.Capture(e); } finally { done.Set(); }
                });
                done.Wait();
            }
            error?.Throw();
            return result;
        }

        public void Invoke(Action a) => Invoke<object>(() => { a(); return null; });

        public void SetLocale(string locale) => Invoke(() =>
        {
            var culture = locale == null ? machineCulture : CultureInfo.GetCultureInfo(locale);
            // Only the UI thread's culture changes here, so other threads keep their own culture,
            // while Android changes the locale for the whole device.
            CultureInfo.CurrentCulture = culture;
            CultureInfo.CurrentUICulture = culture;
        });

        public void Launch(Assembly app) => Invoke(() =>
        {
            Application.Context = new Application();
            var main = app.GetTypes().FirstOrDefault(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true)
                ?? throw new InvalidOperationException("no [Activity(MainLauncher = true)] in " + app.GetName().Name);
            Start(main);
        });

        internal void StartActivity(Intent intent)
        {
            if (intent.Component == null) Report("intent: " + intent.Action + " " + intent.Data);
            else Start(intent.Component);
        }

        void Start(Type type)
        {
            var previous = Foreground;
            Activity activity;
            try { activity = (Activity)Activator.CreateInstance(type); }
            catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); throw; }
            Report("activity: " + type.Name);
            stack.Add(activity);
            Foreground = activity;
            if (previous != null && previous.resumed) { previous.resumed = false; previous.OnPause(); }
            activity.OnCreate(new Android.OS.Bundle());
            if (Foreground == activity && !activity.finished) Show(activity);
            if (previous == null || previous.finished) return;
            if (previous.started) { previous.started = false; previous.OnStop(); }
            if (previous.GetType().GetCustomAttribute<ActivityAttribute>()?.NoHistory == true) previous.Finish();
        }

        void Show(Activity a)
        {
            if (!a.started) { a.started = true; a.OnStart(); }
            if (!a.resumed) { a.resumed = true; a.OnResume(); }
        }

        void Hide(Activity a)
        {
            if (a.resumed) { a.resumed = false; a.OnPause(); }
            if (a.started) { a.started = false; a.OnStop(); }
        }

        internal void Finish(Activity a)
        {
            if (a.finished) return;
            a.finished = true;
            Report("finish: " + a.GetType().Name);
            // The finishing activity is paused and stopped before the one below it is started and
            // resumed, while Android stops it only after the next one has resumed. No destroy step
            // is run.
            Hide(a);
            stack.Remove(a);
            if (Foreground != a) return;
            Foreground = stack.LastOrDefault();
            if (Foreground != null) Show(Foreground);
        }

        public void Sleep() => Invoke(() => { Report("sleep"); if (Foreground != null) Hide(Foreground); });
        public void Resume() => Invoke(() => { Report("resume"); if (Foreground != null) Show(Foreground); });
        public void Back() => Invoke(() => Foreground?.OnBackPressed());

        internal void RequestPermissions(Activity activity, string[] permissions, int code)
        {
            // No dialog is shown. With GrantOnRequest every requested permission is added to
            // Granted; without it, each result only reflects what Granted already holds.
            Report("permission-request: " + code + " " + string.Join(",", permissions));
            Post(() =>
            {
                var grants = permissions.Select(p =>
                {
                    if (GrantOnRequest) lock (granted) granted.Add(p);
                    return IsGranted(p) ? Permission.Granted : Permission.Denied;
                }).ToArray();
                activity.OnRequestPermissionsResult(code, permissions, grants);
            });
        }

        static bool Hidden(X.Element e) => e is X.VisualElement v && (!v.IsVisible || v.Opacity == 0);

        static IEnumerable<(X.Element element, bool hidden)> Tree(X.Element e, bool hidden)
        {
            if (e == null) yield break;
            hidden |= Hidden(e);
            yield return (e, hidden);
            foreach (var child in e.LogicalChildren)
                foreach (var item in Tree(child, hidden)) yield return item;
        }

        public string Screen() => Invoke(() =>
        {
            var root = X.Application.Current?.MainPage;
            bool busy = Tree(root, false).Any(x => x.element is X.ActivityIndicator a && a.IsRunning && !x.hidden);
            var text = new StringBuilder("hourglass: " + (busy ? "on" : "off") + "\n");
            Describe(root, 0, false, text);
            return text.ToString();
        });

        void Describe(X.Element e, int depth, bool hidden, StringBuilder text)
        {
            if (e == null) return;
            hidden |= Hidden(e);
            bool shown = !string.IsNullOrEmpty(e.StyleId) || e.GetType().Assembly != typeof(X.Element).Assembly;
            if (shown)
            {
                text.Append(' ', depth * 2).Append(string.IsNullOrEmpty(e.StyleId) ? "-" : e.StyleId).Append(' ').Append(e.GetType().Name);
                if (hidden) text.Append(" hidden");
                if (e is X.Label label && label.Text != null) text.Append(" text=\"").Append(label.Text).Append('"');
                var renderer = e is X.VisualElement v ? Platform.GetRenderer(v) : null;
                if (renderer != null)
                {
                    var canvas = new Canvas();
                    renderer.View?.Draw(canvas);
                    foreach (var b in canvas.Drawn) text.Append(" picture=").Append(b.Source).Append(' ').Append(b.Width).Append('x').Append(b.Height);
                    if (canvas.Drawn.Count == 0) text.Append(" picture=none");
                }
                if (e is X.ScrollView sv && sv.ScrolledToElement != null) text.Append(" scrolled-to=").Append(sv.ScrolledToElement.StyleId);
                text.Append('\n');
                depth++;
            }
            foreach (var child in e.LogicalChildren) Describe(child, depth, hidden, text);
        }

        public bool Tap(string name) => Invoke(() =>
        {
            // A view faded out (Opacity 0) still takes taps, as on Android; one that is not IsVisible does not.
            var found = Tree(X.Application.Current?.MainPage, false).FirstOrDefault(x => x.element.StyleId == name && Shown(x.element)).element;
            if (found == null) return false;
            // Only TapGestureRecognizers on the found view are fired, so a tap here raises no
            // other tap handling a real touch could trigger.
            if (found is X.View view)
                foreach (var tap in view.GestureRecognizers.OfType<X.TapGestureRecognizer>().ToList()) tap.SendTapped(view);
            return true;
        });

        static bool Shown(X.Element e) => e == null || (!(e is X.VisualElement v) || v.IsVisible) && Shown(e.Parent);

        public bool WaitFor(Func<string, bool> screenCondition, int timeoutMs = 20000)
        {
            var until = DateTime.UtcNow.AddMilliseconds(timeoutMs);
            for (;;)
            {
                if (screenCondition(Screen())) return true;
                if (DateTime.UtcNow >= until) return false;
                Thread.Sleep(50);
            }
        }

        public void Dispose()
        {
            queue.CompleteAdding();
            if (Thread.CurrentThread != ui) ui.Join(TimeSpan.FromSeconds(10));
            if (Current == this) Current = null;
        }

        sealed class UiContext : SynchronizationContext
        {
            readonly Phone phone;
            public UiContext(Phone phone) { this.phone = phone; }
            public override void Post(SendOrPostCallback d, object state) => phone.Post(() => d(state));
            public override void Send(SendOrPostCallback d, object state) => phone.Invoke(() => d(state));
            public override SynchronizationContext CreateCopy() => this;
        }
    }
}
