/*
 * Entry activity that only starts MainActivity2 when created; because it is declared with
 * NoHistory, Android drops it from the back stack once the next activity covers it.
 */
using Android;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;

[Activity(Label = "DorneLix", MainLauncher = true, Icon = "@drawable/icon", NoHistory = true, Theme = "@style/fullScreen", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize, ScreenOrientation = ScreenOrientation.Landscape)]
public sealed class LauncherActivity : Activity {
    protected override void OnCreate(Bundle savedInstanceState) {

        base.OnCreate(savedInstanceState);

        StartActivity(new Intent(Android.App.Application.Context, typeof(MainActivity2)));

    }
}
