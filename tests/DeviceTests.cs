/*
 * Drives the main activity on the running phone. It checks the orientation log line, permission
 * checks and requests, the app-settings intent, and the back button under both values of exitFlag.
 * Calls on the activity go through Phone.Invoke, and their effects are read back from Phone.Log.
 */
using System.Linq;
using System.Threading.Tasks;
using net.obrenor.MediaEntity;
using Xunit;

public class DeviceTests
{
    [Fact]
    public void TheActivityTurnsTheScreenHoldsBackAsksPermissionsAndOpensItsSettings()
    {
        using (var emulator = Run.Start())
        {
            emulator.Phone.See("PageAcceuil");
            var activity = (MainActivity2)emulator.Phone.Foreground;
            emulator.Phone.Invoke(() => App.csInstanceUnique_a.cEcranTourneDe_s16 = Coordinates.DisplayOrientation.PCPortrait);
            Assert.Contains("orientation: Portrait", emulator.Phone.Log);

            Task<bool> granted = emulator.Phone.Invoke(() => activity.CheckForPermissionAsync(new[] { "android.permission.CAMERA" }));
            Assert.True(granted.Wait(5000) && granted.Result);
            // With GrantOnRequest off, the combined request ends false, yet both permissions are
            // still asked for, one log line each.
            emulator.Phone.GrantOnRequest = false;
            Task<bool> all = emulator.Phone.Invoke(() => activity.RequestAllPermissionsAsync(new[] { "android.permission.CAMERA", "android.permission.RECORD_AUDIO" }));
            Assert.True(all.Wait(5000));
            Assert.False(all.Result);
            Assert.Equal(2, emulator.Phone.Log.Count(line => line.StartsWith("permission-request: ")));
            // A result callback with code 99 and empty arrays must be handled without throwing.
            emulator.Phone.Invoke(() => activity.OnRequestPermissionsResult(99, new string[0], new Android.Content.PM.Permission[0]));

            emulator.Phone.Invoke(() => activity.OpenAppSettings());
            Assert.Contains("intent: android.settings.APPLICATION_DETAILS_SETTINGS package:net.obrenor.dornelix", emulator.Phone.Log);

            // While exitFlag is true, a back press must not finish the activity; once it is
            // cleared, the next one does.
            activity.exitFlag = true;
            emulator.Phone.Back();
            Assert.DoesNotContain("finish: MainActivity2", emulator.Phone.Log);
            activity.exitFlag = false;
            emulator.Phone.Back();
            Assert.Contains("finish: MainActivity2", emulator.Phone.Log);
        }
    }
}
