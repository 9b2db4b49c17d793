/*
 * Adds a choice of expansion files to the platform asset settings used on Android.
 */
using System;


namespace DraviDex.Android
{
    /// <summary>
    /// Both is 0x03, which equals Main | Patch, so a test for either flag succeeds on Both.
    /// </summary>
    [Flags]
    public enum ExpansionType
    {
        None    = 0x00,
        Main    = 0x01,
        Patch   = 0x02,
        Both    = 0x03
    }


    public interface IAndroidAssetsSettings : IPlatformAssetsSettings
    {
        ExpansionType Expansion { get; set; }
    }
}
