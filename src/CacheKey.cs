using System;
using System.Globalization;
using System.Threading;
using DorneLix.Sony.Constants;

public sealed class SettingsProvider
{
    private static Lazy<IAppSettings> _lazyRegion = new Lazy<IAppSettings>(() => CurrentRegionSingleFactory(), LazyThreadSafetyMode.PublicationOnly);

    public static bool IsRegistered()
    {
        return _lazyRegion.Value != null;
    }

    public static IAppSettings GetInstance()
    {
        var settings = _lazyRegion.Value;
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
        if (_lazyRegion != null && _lazyRegion.IsValueCreated)
        {
            _lazyRegion.Value.Dispose();

            _lazyRegion = new Lazy<IAppSettings>(() => CurrentRegionSingleFactory(), LazyThreadSafetyMode.PublicationOnly);
        }
    }
}

public sealed class CacheKey
{
    #region Test

    private static readonly string GENERIC_JAPAN = RegionSettingsConstant.EAST_ASIA.Hong_Kong + "-" + RegionSettingsConstant.EAST_ASIA.Generic_Jpn;

    private static readonly string SINGAPORE = RegionSettingsConstant.EAST_ASIA.Singapore + "-" + RegionSettingsConstant.EAST_ASIA.Singapore;

    private static readonly string MALAYSIA = RegionSettingsConstant.EAST_ASIA.Singapore + "-" + RegionSettingsConstant.EAST_ASIA.Malaysia;

    private static readonly string TAIWAN = RegionSettingsConstant.EAST_ASIA.Hong_Kong + "-" + RegionSettingsConstant.EAST_ASIA.Taiwan;

    private string CurrentRegionSettings;
    private bool nonMalaysiaChi;

    private bool isMalaysiaEng;
    private bool isMalaysiaChi;

    private int hour;

    public string GetKey()
    {
        return CurrentRegionSettings;
    }

    public void ParseKey(string region)
    {
        if (region == CurrentRegionSettings)
        {
            return;
        }
        else
        {
            CurrentRegionSettings = region;
        }

        var regionSettings = GetKey().Split('.');

        var settingReg = regionSettings[1];
        if (settingReg == GENERIC_JAPAN)
        {
            SetNonMalaysiaChi(false);
            SetMalaysiaChi(true);

            var lang = regionSettings[2];
            if (lang == MALAYSIA)
            {
                SetMalaysiaEng(true);
            }
            else
            {
                SetMalaysiaEng(false);
            }
        }
        else
        {
            SetMalaysiaChi(false);

            if (settingReg == MALAYSIA)
            {
                SetMalaysiaEng(true);
                SetNonMalaysiaChi(true);
            }
            else if (settingReg == SINGAPORE
                || settingReg == TAIWAN
                || settingReg == RegionSettingsConstant.EAST_ASIA.Hong_Kong)
            {
                SetMalaysiaEng(false);
                SetNonMalaysiaChi(true);
            }
            else
            {
                SetMalaysiaEng(false);
                SetNonMalaysiaChi(false);
            }
        }

        SetHour(int.Parse(GetKey().Split('-')[1].Substring(14, 2)));
    }

    public string BuildDisplayName()
    {
        var HOUR = GetSequenceNumber();

        return RegionSettingsConstant.MTM_TZONE.STR_RGSETTUPD + HOUR.ToString(NumberFormatInfo.InvariantInfo);
    }

    public bool IsPublished()
    {
        return isMalaysiaEng;
    }

    private void SetMalaysiaEng(bool b)
    {
        isMalaysiaEng = b;
    }

    public bool IsVersioned()
    {
        return nonMalaysiaChi;
    }

    private void SetNonMalaysiaChi(bool b)
    {
        nonMalaysiaChi = b;
    }

    public bool IsPinned()
    {
        return isMalaysiaChi;
    }

    private void SetMalaysiaChi(bool b)
    {
        isMalaysiaChi = b;
    }

    public int GetSequenceNumber()
    {
        return hour;
    }

    private void SetHour(int h)
    {
        hour = h;
    }

    #endregion
}

public abstract class ObjectPool<TContext>
{
    private readonly System.Collections.Generic.List<SharedResource<TContext>> _weakRefs = new System.Collections.Generic.List<SharedResource<TContext>>();

    protected abstract TContext CreateItem();

    public SharedResource<TContext> Acquire()
    {
        foreach (var weakRef in _weakRefs)
        {
            if (!weakRef.IsUnreferenced())
            {
                continue;
            }

            weakRef.AddReference();

            return weakRef;
        }

        var actualResult = new SharedResource<TContext> { Resource = CreateItem() };
        _weakRefs.Add(actualResult);

        return actualResult;
    }
}
