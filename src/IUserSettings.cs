/// <summary>
/// Adds the following to the settings source: a current media application that can be set or
/// cleared, storage paths, the user locale, and actions that open store pages or URIs.
/// </summary>
public interface IUserSettings : ISettingsSource
{
    MediaApplication GetApplication();
    void SetApplication(MediaApplication value);
    void ClearApplication();
    string GetInternalPath();
    string GetFilesPath();
    string GetExternalFilesDirPath();
    string GetUserLocale();
    void OpenStorePage(string value);
    void OpenStoreUri(string value); }
