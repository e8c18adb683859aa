// Stand-in for Mono.Android's activities, toasts and permissions (the device and Android are not rebuilt: a plain stand-in that lets the app run).
using System;
using Android.Content;
using Android.Content.PM;
using Android.Device;
using Android.OS;
using Android.Runtime;

namespace Android.App
{
    public class Activity : Context
    {
        internal bool started, resumed, finished;
        ScreenOrientation orientation = ScreenOrientation.Unspecified;
        protected internal virtual void OnCreate(Bundle savedInstanceState) { }
        protected internal virtual void OnStart() { }
        protected internal virtual void OnResume() { }
        protected internal virtual void OnPause() { }
        protected internal virtual void OnStop() { }
        public virtual void OnBackPressed() => Finish();
        public void Finish() => Phone.Current.Finish(this);
        public ScreenOrientation RequestedOrientation
        {
            get => orientation;
            set { orientation = value; Phone.Current.Report("orientation: " + value); }
        }
        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults) { }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public bool MainLauncher { get; set; }
        public string Icon { get; set; }
        public bool NoHistory { get; set; }
        public string Theme { get; set; }
        public ConfigChanges ConfigurationChanges { get; set; }
        public ScreenOrientation ScreenOrientation { get; set; }
    }

    public class Application : Context
    {
        public static Context Context { get; set; }
    }
}

namespace Android.OS
{
    public class Bundle { }
    public interface IInterface { }
}

namespace Android.Runtime
{
    public static class ResourceIdManager { public static void UpdateIdValues() { } }

    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
    public class GeneratedEnumAttribute : Attribute { }
}

namespace Android.Widget
{
    public enum ToastLength { Short, Long }

    public class Toast
    {
        readonly string text;
        Toast(string text) { this.text = text; }
        /// <summary>
        /// MakeText ignores the context and the duration in this stub, while Android uses the
        /// duration to decide how long the toast stays up.
        /// </summary>
        public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast(text);
        /// <summary>
        /// Show only adds a line to the phone's log and nothing is drawn, unlike Android, which
        /// puts the toast on screen.
        /// </summary>
        public void Show() => Phone.Current.Report("toast: " + text);
    }
}

namespace Android.Support.V4.Content
{
    public static class ContextCompat
    {
        public static Permission CheckSelfPermission(Context context, string permission) =>
            Phone.Current.IsGranted(permission) ? Permission.Granted : Permission.Denied;
    }
}

namespace Android.Support.V4.App
{
    public static class ActivityCompat
    {
        public static void RequestPermissions(Android.App.Activity activity, string[] permissions, int requestCode) =>
            Phone.Current.RequestPermissions(activity, permissions, requestCode);
    }
}
