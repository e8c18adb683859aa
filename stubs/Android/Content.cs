// Stand-in for Mono.Android's Context, Intent, resources and files (the device and Android are not rebuilt: a plain stand-in that lets the app run).
using System;
using System.IO;
using Android.Content.Res;
using Android.Device;
using Android.Util;

namespace Android.Content
{
    public class Context
    {
        public Resources Resources => Phone.Current.Resources;
        public AssetManager Assets { get; } = new AssetManager();
        public string PackageName => Phone.Current.PackageName;
        public Java.IO.File CacheDir => Phone.Current.Folder("cache");
        public Java.IO.File FilesDir => Phone.Current.Folder("files");
        public Java.IO.File GetExternalFilesDir(string type) => Phone.Current.Folder(type == null ? "external" : Path.Combine("external", type));
        public void StartActivity(Intent intent) => Phone.Current.StartActivity(intent);
    }

    [Flags]
    public enum ActivityFlags { NewTask = 0x10000000, ClearTask = 0x8000, ClearTop = 0x4000000 }

    public class Intent
    {
        public const string ActionView = "android.intent.action.VIEW";
        public string Action { get; }
        public Android.Net.Uri Data { get; private set; }
        public Type Component { get; }
        public ActivityFlags Flags { get; private set; }
        public Intent(string action) { Action = action; }
        public Intent(string action, Android.Net.Uri uri) { Action = action; Data = uri; }
        /// <summary>
        /// The context argument is ignored in this stub and only the type is kept, while Android
        /// builds the component name from the context's package and the class.
        /// </summary>
        public Intent(Context context, Type type) { Component = type; }
        public Intent SetData(Android.Net.Uri uri) { Data = uri; return this; }
        /// <summary>
        /// Flags are stored, but the phone never reads them when it starts an activity, so NewTask,
        /// ClearTask and ClearTop change nothing here, unlike Android.
        /// </summary>
        public Intent AddFlags(ActivityFlags flags) { Flags |= flags; return this; }
    }
}

namespace Android.Content.PM
{
    public enum Permission { Granted = 0, Denied = -1 }
    public enum ScreenOrientation { Unspecified = -1, Landscape = 0, Portrait = 1, ReverseLandscape = 8, ReversePortrait = 9 }
    [Flags]
    public enum ConfigChanges { Orientation = 128, ScreenSize = 1024 }
}

namespace Android.Content.Res
{
    public class Resources
    {
        internal Resources(DisplayMetrics metrics) { DisplayMetrics = metrics; }
        public DisplayMetrics DisplayMetrics { get; }
    }

    public class AssetManager
    {
        internal static string Folder => Path.Combine(AppContext.BaseDirectory, "Assets");
        public Stream Open(string fileName) => File.OpenRead(Path.Combine(Folder, fileName));
    }
}

namespace Android.Util
{
    public class DisplayMetrics
    {
        public int WidthPixels { get; set; }
        public int HeightPixels { get; set; }
        public float Xdpi { get; set; }
        public float Ydpi { get; set; }
        public float Density { get; set; }
    }
}

namespace Android.Net
{
    public class Uri
    {
        readonly string text;
        Uri(string text) { this.text = text; }
        public static Uri Parse(string uriString) => new Uri(uriString);
        public override string ToString() => text;
    }
}

namespace Java.IO
{
    public class File
    {
        public File(string path) { Path = path; }
        public string Path { get; }
    }
}
