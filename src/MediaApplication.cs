/*
 * Xamarin.Forms application that keeps the platform settings, registers itself with them and as
 * the static instance, forwards orientation to them, and passes sleep and resume to Lifecycle.
 */
using System;

public class MediaApplication : Xamarin.Forms.Application {

    public readonly IUserSettings Platform;
    /// <summary>
    /// Marked volatile so the instance written by the constructor is visible to threads that read
    /// sInstance_ts.
    /// </summary>
    static volatile MediaApplication instance;
    public PageNavigator Lifecycle;

    bool started = false;

    protected MediaApplication(IUserSettings userSettings) {
        this.Platform = userSettings;
        userSettings.SetApplication(this);
        instance = this;
    }

    public Coordinates.DisplayOrientation cEcranTourneDe_s16 {
        get { return Platform.GetOrientation(); }
        set { Platform.SetOrientation(value); }
    }

    public static MediaApplication sInstance_ts { get {return instance; }}

    protected override void OnStart() {
        // A second start throws; the first one records the current thread through ThreadAffinity
        // before base startup.
        if (started)
            throw new Exception(ExceptionMessages.AlreadyStarted);
        started = true;
        ThreadAffinity.CaptureThreadId();
        base.OnStart();
    }

    /// <summary>
    /// Lifecycle must be assigned before the app sleeps or resumes.
    /// </summary>
    protected override void OnSleep() {
        base.OnSleep();
        Lifecycle.Suspend();
    }

    protected override void OnResume() {
        base.OnResume();
        Lifecycle.Resume();
    }

}
