/*
 * Keeps device-level settings in PlayerPrefs through static methods: a first-launch marker and the
 * music and sound-effect toggles. Each getter writes a default of enabled when its key is missing.
 * Each setter saves PlayerPrefs at once so the value persists across launches.
 */
using UnityEngine;

public class DeviceProfileBase
{
    public const string HAS_PREVIOUSLY_LAUNCHED = "profile_prev_launched";
    public const string MUSIC_ENABLED_KEY = "profile_music_enabled";
    public const string SFX_ENABLED_KEY = "profile_sfx_enabled";

    public DeviceProfileBase () { }

    /// <summary>
    /// Returns true only on the call that finds the key missing. That call writes the key, so every
    /// later call, including those in later launches, returns false.
    /// </summary>
    public static bool isFirstLaunch() {
        if (!PlayerPrefs.HasKey(HAS_PREVIOUSLY_LAUNCHED))
        {
            PlayerPrefs.SetInt(HAS_PREVIOUSLY_LAUNCHED, 1);
            PlayerPrefs.Save();
            return true;
        }
        return false;
    }

    public static bool isSfxEnabled()
    {
        if (!PlayerPrefs.HasKey(SFX_ENABLED_KEY))
            SetSfxEnabled(true);
        // Any stored value other than zero counts as enabled.
        return PlayerPrefs.GetInt(SFX_ENABLED_KEY) != 0;
    }

    public static void SetSfxEnabled(bool enabled)
    {
        PlayerPrefs.SetInt(SFX_ENABLED_KEY, enabled ? 1 : 0);
        PlayerPrefs.Save();
    }

    public static bool isMusicEnabled()
    {
        if (!PlayerPrefs.HasKey(MUSIC_ENABLED_KEY))
            SetMusicEnabled(true);
        return PlayerPrefs.GetInt(MUSIC_ENABLED_KEY) != 0;
    }

    public static void SetMusicEnabled(bool enabled)
    {
        PlayerPrefs.SetInt(MUSIC_ENABLED_KEY, enabled ? 1 : 0);
        PlayerPrefs.Save();
    }
}
