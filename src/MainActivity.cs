/*
 * Hosts a Xamarin.Forms application in an Android activity and passes itself to the app as a
 * settings source. OnCreate first records storage paths and display metrics, then starts Forms, so
 * the getters are filled before the app can read them. Permission methods check the current grant
 * state and, when needed, register a PermissionRequest under a fresh request code, ask Android,
 * and await a task that OnRequestPermissionsResult completes. The class also maps orientation
 * values onto Android screen orientations and opens the app's settings or store pages.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;
using Android;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Support.V4.Content;
using Java.IO;
using Environment = System.Environment;
using Uri = Android.Net.Uri;
using Application = Android.App.Application;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(net.obrenor.Gui.PictureView), typeof(PictureViewRenderer))]

public class MainActivity2 : FormsApplicationActivity, IUserSettings, ISettingsSource {

    public bool exitFlag = false;
    /// <summary>
    /// Set in the constructor, so Current returns the most recently constructed activity, or null
    /// if none has been constructed yet.
    /// </summary>
    private static volatile MainActivity2 currentActivity;
    private Coordinates.DisplayOrientation currentDeviceOrientation;
    private MediaApplication currentApplication;
    private string internalStorage;
    private string filesDir;
    private string externalFilesDir;
    private Coordinates realDipInfo;
    private Coordinates deviceInfo;
    private Coordinates displayInfo;
    private Coordinates dipInfo;
    private double densityDpi;
    private double density;
    /// <summary>
    /// Static, so codes keep rising across activity instances; each request takes the current value
    /// and then increments it, starting from 0.
    /// </summary>
    private static int permissionRequestCode;
    /// <summary>
    /// Maps a request code to its waiting request; entries are added before the system prompt and
    /// removed once its result arrives.
    /// </summary>
    private readonly SortedDictionary<int, PermissionRequest> pendingRequests = new SortedDictionary<int, PermissionRequest>();

    public MainActivity2() {
        currentActivity = this;
    }
    /// <summary>
    /// While exitFlag is true, back presses are swallowed and the activity stays open.
    /// </summary>
    public override void OnBackPressed() {
        if (!exitFlag) {
            base.OnBackPressed();
        }
    }
    /// <summary>
    /// The "package:" data URI points the action at this app, and NewTask plus ClearTask start it
    /// in a fresh task.
    /// </summary>
    public void OpenActivityForAction(string action) {
        Intent intent = new Intent(action);
        intent.SetData(Uri.Parse("package:" + Application.Context.PackageName));
        intent.AddFlags(ActivityFlags.NewTask);
        intent.AddFlags(ActivityFlags.ClearTask);
        StartActivity(intent);
    }
    public void OpenAppSettings() {
        OpenActivityForAction("android.settings.APPLICATION_DETAILS_SETTINGS");
    }
    public void OpenStorePage(string value) {
        // A null value falls back to this app's package name.
        Device.OpenUri(new System.Uri(DependencyService.Get<IFileStorage>().GetStoreUri(value ?? Application.Context.PackageName)));
    }
    public void OpenStoreUri(string value) {
        Device.OpenUri(new System.Uri(DependencyService.Get<IFileStorage>().FormatStoreUri(value ?? Application.Context.PackageName)));
    }
    public static MainActivity2 Current() {
        return currentActivity;
    }
    public Coordinates.DisplayOrientation GetOrientation() {
        return currentDeviceOrientation;
    }
    public void SetOrientation(Coordinates.DisplayOrientation value) {
        // Repeating the current value does nothing; a value with no case below is stored but
        // leaves RequestedOrientation as it was.
        if (value == currentDeviceOrientation) return;
        currentDeviceOrientation = value;
        switch (value) {
            case Coordinates.DisplayOrientation.PCLandscape:
                RequestedOrientation = ScreenOrientation.Landscape;
                break;
            case Coordinates.DisplayOrientation.PCLandscapeUpsidedown:
                RequestedOrientation = ScreenOrientation.ReverseLandscape;
                break;
            case Coordinates.DisplayOrientation.PCPortrait:
                RequestedOrientation = ScreenOrientation.Portrait;
                break;
            case Coordinates.DisplayOrientation.PCPortraitUpsidedown:
                RequestedOrientation = ScreenOrientation.ReversePortrait;
                break;
        }
    }
    public MediaApplication GetApplication() {
        return currentApplication;
    }
    public void SetApplication(MediaApplication value) {
        currentApplication = value;
    }
    public void ClearApplication() {
        currentApplication = null;
    }
    protected override void OnCreate(Bundle savedInstanceState) {
        base.OnCreate(savedInstanceState);
        // Must run before LoadApplication, because the App receives this activity and may read the
        // stored paths and metrics.
        InitializeEnvironment();
        Forms.Init(this, savedInstanceState);
        LoadApplication(new net.obrenor.MediaEntity.App(this));
    }
    protected void InitializeEnvironment() {
        SetInternalPath(CacheDir.Path);
        SetFilesPath(FilesDir.Path);
        // GetExternalFilesDir can return null, and the null-conditional then stores null.
        SetExternalFilesDirPath(GetExternalFilesDir(null)?.Path);
        // Xdpi is the physical horizontal pixels per inch, not the scaled density.
        SetDensityDpi(Resources.DisplayMetrics.Xdpi);
        SetDeviceInformation(new Coordinates {
            X = Resources.DisplayMetrics.WidthPixels,
            Y = Resources.DisplayMetrics.HeightPixels
        });
        // Display information is the same Coordinates object as device information, not a separate
        // value.
        SetDisplayInformation(GetDeviceInformation());
        SetDensity(Resources.DisplayMetrics.Density);
        // Relies on SetDensity having run just above: 1080 x 1920 pixels at density 3 gives 360 x
        // 640 dip.
        SetDisplayInformationDIP(new Coordinates {
            X = (GetDeviceInformation().X / GetDensity()),
            Y = (GetDeviceInformation().Y / GetDensity())
        });
        // Pixels divided by pixels per inch, so a 1080-pixel width at an Xdpi of 420 gives about
        // 2.57.
        SetRealDisplayInformationDIP(new Coordinates {
            X = (GetDeviceInformation().X / GetDensityDpi()),
            Y = (GetDeviceInformation().Y / GetDensityDpi())
        });
    }
    public string GetInternalPath() { return internalStorage; }
    private void SetInternalPath(String value) { internalStorage = value; }
    public string GetFilesPath() { return filesDir; }
    private void SetFilesPath(String value) { filesDir = value; }
    public string GetExternalFilesDirPath() { return externalFilesDir; }
    private void SetExternalFilesDirPath(String value) { externalFilesDir = value; }
    public Coordinates GetRealDisplayInformationDIP() { return realDipInfo; }
    private void SetRealDisplayInformationDIP(Coordinates value) { realDipInfo = value; }
    public Coordinates GetDeviceInformation() { return deviceInfo; }
    private void SetDeviceInformation(Coordinates value) { deviceInfo = value; }
    public Coordinates GetDisplayInformation() { return displayInfo; }
    private void SetDisplayInformation(Coordinates value) { displayInfo = value; }
    public Coordinates GetDisplayInformationDIP() { return dipInfo; }
    private void SetDisplayInformationDIP(Coordinates value) { dipInfo = value; }
    public double GetDensityDpi() { return densityDpi; }
    private void SetDensityDpi(double value) { densityDpi = value; }
    public double GetDensity() { return density; }
    private void SetDensity(double value) { density = value; }
    /// <summary>
    /// Returns a two-letter language code such as "en", without the region.
    /// </summary>
    public string GetUserLocale() {
        return CultureInfo.CurrentCulture.TwoLetterISOLanguageName;
    }
    /// <summary>
    /// Succeeds at once only if every permission is already granted; otherwise it asks for the
    /// whole list and completes true only if all are granted.
    /// </summary>
    public async Task<bool> RequestAllPermissionsAsync(string[] permissions) {
        ThreadAffinity.EnsureCapturedThread();
        var f = false;
        foreach (var permission in permissions) {
            if (ContextCompat.CheckSelfPermission(Application.Context, permission) != Permission.Granted) {
                f = true;
                break;
            }
        }
        if (!f) {
            return true;
        }
        var request = new PermissionRequest {
            Work = PermissionRequest.PermissionRequestState.CheckPermission
        };
        // Registered before calling RequestPermissions so the callback always finds the entry for
        // this code.
        pendingRequests[permissionRequestCode] = request;
        ActivityCompat.RequestPermissions(this, permissions, permissionRequestCode++);
        return await request.completion.Task;
    }
    /// <summary>
    /// Succeeds at once if any single permission is already granted; otherwise it prompts and
    /// completes true if at least one is granted.
    /// </summary>
    public async Task<bool> CheckForPermissionAsync(string[] permissions) {
        ThreadAffinity.EnsureCapturedThread();
        foreach (var permission in permissions) {
            if (ContextCompat.CheckSelfPermission(Application.Context, permission) == Permission.Granted) {
                return true;
            }
        }
        var request = new PermissionRequest {
            Work = PermissionRequest.PermissionRequestState.RequestPermission
        };
        pendingRequests[permissionRequestCode] = request;
        ActivityCompat.RequestPermissions(this, permissions, permissionRequestCode++);
        return await request.completion.Task;
    }
    public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults) {
        // Results for codes that were never registered, or were already handled, are ignored.
        if (!pendingRequests.TryGetValue(requestCode, out var request)) return;
        switch (request.Work) {
            // True only when no result is denied, so an empty grantResults array also yields true.
            case PermissionRequest.PermissionRequestState.CheckPermission:
                var hasNotPermission = false;
                foreach (var result in grantResults) {
                    if (result != Permission.Granted) {
                        hasNotPermission = true;
                        break;
                    }
                }
                request.completion.TrySetResult(!hasNotPermission);
                break;
            // The first granted result sets true; the later TrySetResult(false) then has no
            // effect, because a TaskCompletionSource accepts only one result. It yields false only
            // when nothing was granted.
            case PermissionRequest.PermissionRequestState.RequestPermission:
                foreach (var result in grantResults) {
                    if (result == Permission.Granted) {
                        request.completion.TrySetResult(true);
                        break;
                    }
                }
                request.completion.TrySetResult(false);
                break;
        }
        // Removing the entry after completing it keeps the dictionary from growing and makes
        // repeated callbacks no-ops.
        pendingRequests.Remove(requestCode);
    }

    /// <summary>
    /// Pairs a pending prompt with the rule for judging its results; Work selects all-granted or
    /// any-granted.
    /// </summary>
    private sealed class PermissionRequest {
        public PermissionRequestState Work;
        /// <summary>
        /// Awaited by the request methods and completed once in OnRequestPermissionsResult.
        /// </summary>
        public readonly TaskCompletionSource<bool> completion = new TaskCompletionSource<bool>();

        public enum PermissionRequestState : byte {
            CheckPermission,
            RequestPermission
        }
    }
}
