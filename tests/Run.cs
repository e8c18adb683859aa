using System;
using System.IO;
using Android.Device;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts the app on the device stand-in with a new data folder, and waits for what a person would see.
static class Run
{
    /// <summary>
    /// Each call gives a fresh folder, so starts share saved state only when a test passes the same
    /// folder twice.
    /// </summary>
    public static string NewFolder() => Path.Combine(Path.GetTempPath(), "dornelix-test-" + Guid.NewGuid().ToString("N"));

    public static Emulator Start(bool offline = false, string locale = "fr-FR", string data = null) =>
        new Emulator(data ?? NewFolder(), offline, locale);

    public static void See(this Phone phone, string text) =>
        Assert.True(phone.WaitFor(screen => screen.Contains(text)), "not seen: " + text + "\n" + phone.Screen());

    /// <summary>
    /// Fails with the current screen when the view cannot be tapped, then waits for the text the
    /// tap should bring.
    /// </summary>
    public static void Tap(this Emulator emulator, string name, string then)
    {
        Assert.True(emulator.Phone.Tap(name), "no view " + name + "\n" + emulator.Phone.Screen());
        emulator.Phone.See(then);
    }
}
