public interface IUserSettings : ISettingsSource
{
    MediaApplication GetRecord();
    void SetRecord(MediaApplication value);
    void ClearRecord();
    string GetUserName();
    string GetUserEmail();
    string GetUserToken();
    string GetUserLocale();
    void SetUserName(string value);
    void SetUserEmail(string value); }
