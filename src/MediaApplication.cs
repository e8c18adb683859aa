using System;

public class MediaApplication : Xamarin.Forms.Application {

    public readonly IUserSettings Platform;
    static volatile MediaApplication instance;
    public PageNavigator Lifecycle;

    bool started = false;

    protected MediaApplication(IUserSettings userSettings) {
        this.Platform = userSettings;
        userSettings.SetRecord(this);
        instance = this;
    }

    public Coordinates.DisplayOrientation cEcranTourneDe_s16 {
        get { return Platform.GetEntry(); }
        set { Platform.SetEntry(value); }
    }

    public static MediaApplication sInstance_ts { get {return instance; }}

    protected override void OnStart() {
        if (started)
            throw new Exception(cef_qXTY2RVPG6DJ3TNT3XRVY4XV2SQ4QHJ7CDSH6D32U8X6ZS5DATXBA_ejd._820768114_ejd);
        started = true;
        ThreadAffinity.CaptureThreadId();
        base.OnStart();
    }

    protected override void OnSleep() {
        base.OnSleep();
        Lifecycle.Suspend();
    }

    protected override void OnResume() {
        base.OnResume();
        Lifecycle.Resume();
    }

}
