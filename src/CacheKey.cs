using System;
using System.Globalization;
using System.Threading;
using DorneLix.Sony.Constants;

public sealed class SettingsProvider
{
    /// <summary>
    /// PublicationOnly lets several threads run the factory at once on first access; one result is
    /// kept and every thread sees that same value, while extra instances are not disposed here.
    /// </summary>
    private static Lazy<IAppSettings> _lazyRegion = new Lazy<IAppSettings>(() => CurrentRegionSingleFactory(), LazyThreadSafetyMode.PublicationOnly);

    public static bool IsRegistered()
    {
        // Reading Value forces creation, so this check builds the settings on first call and is
        // false only when the factory returns null.
        return _lazyRegion.Value != null;
    }

    public static IAppSettings GetInstance()
    {
        var settings = _lazyRegion.Value;
        // A null from the factory is reported as an exception rather than returned to callers.
        if (settings == null)
        {
            throw CreateNotInitializedException();
        }

        return settings;
    }

    private static IAppSettings CurrentRegionSingleFactory()
    {
        return new DefaultAppSettings();
    }

    internal static Exception CreateNotInitializedException()
    {
        return new NotImplementedException(ConstantValue.EXCEPTION_REGION);
    }

    public static void ResetInstance()
    {
        // Only a created value is disposed and replaced; the fresh Lazy makes the next Value
        // access run the factory again.
        if (_lazyRegion != null && _lazyRegion.IsValueCreated)
        {
            _lazyRegion.Value.Dispose();

            _lazyRegion = new Lazy<IAppSettings>(() => CurrentRegionSingleFactory(), LazyThreadSafetyMode.PublicationOnly);
        }
    }
}

public sealed class CacheKey
{
    private static readonly string PINNED_KIND = RegionSettingsConstant.EAST_ASIA.Hong_Kong + "-" + RegionSettingsConstant.EAST_ASIA.Generic_Jpn;

    private static readonly string SINGAPORE = RegionSettingsConstant.EAST_ASIA.Singapore + "-" + RegionSettingsConstant.EAST_ASIA.Singapore;

    private static readonly string PUBLISHED_KIND = RegionSettingsConstant.EAST_ASIA.Singapore + "-" + RegionSettingsConstant.EAST_ASIA.Malaysia;

    private static readonly string TAIWAN = RegionSettingsConstant.EAST_ASIA.Hong_Kong + "-" + RegionSettingsConstant.EAST_ASIA.Taiwan;

    /// <summary>
    /// Holds the raw key last passed to ParseKey; the flags and hour below are derived from it.
    /// </summary>
    private string CurrentRegionSettings;
    private bool versioned;

    private bool published;
    private bool pinned;

    private int hour;

    public string GetKey()
    {
        return CurrentRegionSettings;
    }

    public void ParseKey(string region)
    {
        // Repeating the current key skips parsing, so the flags and hour keep their earlier
        // values.
        if (region == CurrentRegionSettings)
        {
            return;
        }
        else
        {
            CurrentRegionSettings = region;
        }

        // Segment 1 of the dot-split key picks the flag set, and segment 2 is read only in the
        // pinned case, so a pinned key needs at least three dot-separated parts.
        var regionSettings = GetKey().Split('.');

        var settingReg = regionSettings[1];
        // Pinned keys are never versioned; published then depends on segment 2 matching the
        // published kind.
        if (settingReg == PINNED_KIND)
        {
            SetVersioned(false);
            SetPinned(true);

            var lang = regionSettings[2];
            if (lang == PUBLISHED_KIND)
            {
                SetPublished(true);
            }
            else
            {
                SetPublished(false);
            }
        }
        else
        {
            SetPinned(false);

            // For unpinned keys, the published kind sets published and versioned, the three listed
            // kinds set versioned only, and any other value clears both.
            if (settingReg == PUBLISHED_KIND)
            {
                SetPublished(true);
                SetVersioned(true);
            }
            else if (settingReg == SINGAPORE
                || settingReg == TAIWAN
                || settingReg == RegionSettingsConstant.EAST_ASIA.Hong_Kong)
            {
                SetPublished(false);
                SetVersioned(true);
            }
            else
            {
                SetPublished(false);
                SetVersioned(false);
            }
        }

        // The hour is the two characters at offsets 14 and 15 of the second dash-split segment, so
        // a segment of "0123456789ABCD07" gives 7; a shorter segment or non-digits makes this
        // throw.
        SetHour(int.Parse(GetKey().Split('-')[1].Substring(14, 2)));
    }

    public string BuildDisplayName()
    {
        var HOUR = GetSequenceNumber();

        // Invariant formatting keeps the appended number free of culture-specific digits or signs.
        return RegionSettingsConstant.MTM_TZONE.STR_RGSETTUPD + HOUR.ToString(NumberFormatInfo.InvariantInfo);
    }

    public bool IsPublished()
    {
        return published;
    }

    private void SetPublished(bool b)
    {
        published = b;
    }

    public bool IsVersioned()
    {
        return versioned;
    }

    private void SetVersioned(bool b)
    {
        versioned = b;
    }

    public bool IsPinned()
    {
        return pinned;
    }

    private void SetPinned(bool b)
    {
        pinned = b;
    }

    public int GetSequenceNumber()
    {
        return hour;
    }

    private void SetHour(int h)
    {
        hour = h;
    }
}

public abstract class ObjectPool<TContext>
{
    private readonly System.Collections.Generic.List<SharedResource<TContext>> _items = new System.Collections.Generic.List<SharedResource<TContext>>();

    protected abstract TContext CreateItem();

    public SharedResource<TContext> Acquire()
    {
        // The scan returns the first unreferenced item in list order after taking a reference on
        // it.
        foreach (var item in _items)
        {
            if (!item.IsUnreferenced())
            {
                continue;
            }

            item.AddReference();

            return item;
        }

        // When no item is free, a new resource is created and kept in the list; items are never
        // removed here.
        var actualResult = new SharedResource<TContext> { Resource = CreateItem() };
        _items.Add(actualResult);

        return actualResult;
    }
}
