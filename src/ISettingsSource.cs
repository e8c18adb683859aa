public interface ISettingsSource
{
    Coordinates.DisplayOrientation GetEntry();
    void SetEntry(Coordinates.DisplayOrientation value);
    Coordinates GetPrimaryStore();
    Coordinates GetSecondaryStore();
    Coordinates GetTertiaryStore();
    Coordinates GetDefaultStore();
    double GetScale();
    double GetSecondaryScale();
}
