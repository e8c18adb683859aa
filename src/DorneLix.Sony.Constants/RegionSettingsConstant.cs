using System;

namespace DorneLix.Sony.Constants
{
    // Fields of a panel-list line that CacheKey.ParseKey reads: "<language><version>-<14 characters><episode, 2 digits>...<.kind>",
    // the kind Hong_Kong-Generic_Jpn followed by ".<sub-kind>".
    public static class RegionSettingsConstant
    {
        /// <summary>
        /// One-character region codes.
        /// </summary>
        public static class EAST_ASIA
        {
            public const string Hong_Kong = "h";
            public const string Generic_Jpn = "j";
            public const string Singapore = "s";
            public const string Malaysia = "m";
            public const string Taiwan = "t";
        }

        public static class MTM_TZONE
        {
            /// <summary>
            /// Path fragment with leading and trailing slashes.
            /// </summary>
            public const string STR_RGSETTUPD = "/api/achat/offre/";
        }
    }

    public static class ConstantValue
    {
        public const string EXCEPTION_REGION = "The settings are not initialized.";
    }
}

/// <summary>
/// Only adds Dispose; DefaultAppSettings has nothing to release.
/// </summary>
public interface IAppSettings : IDisposable
{
}

public sealed class DefaultAppSettings : IAppSettings
{
    public void Dispose()
    {
    }
}
