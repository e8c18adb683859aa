/// <summary>
/// Source of display and device metrics: an orientation that can be read and set, display and
/// device coordinates with DIP variants, density and density DPI.
/// </summary>
public interface ISettingsSource
{
    Coordinates.DisplayOrientation GetOrientation();
    void SetOrientation(Coordinates.DisplayOrientation value);
    Coordinates GetDisplayInformation();
    Coordinates GetDeviceInformation();
    Coordinates GetRealDisplayInformationDIP();
    Coordinates GetDisplayInformationDIP();
    double GetDensityDpi();
    double GetDensity();
}
