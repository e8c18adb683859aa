public abstract class CacheApi
{
    /// <summary>
    /// Default is 0, so default(ReadMode) equals Default.
    /// </summary>
    public enum ReadMode { Default = 0, Refresh, Prefetch, Cached }
}
