using System;
using UnityEngine.Advertisements;

public enum AdResult
{
    Finished,
    Skipped,
    Failed,
}

/// <summary>
/// Rewarded videos through Unity Ads (ConfigFramework.ADS_ENABLED and ADS_UNITY_ENABLED switch them).
/// The ShowVideo callback runs for every outcome, after the call has returned.
/// </summary>
public class AdService
{
    public const string REWARDED_VIDEO_ZONE = "rewardedVideoZone";

    private const string UNITY_ADS_GAME_ID = "YOUR_UNITY_ADS_GAME_ID";

    private static AdService _INSTANCE;

    public static AdService GetInstance()
    {
        return _INSTANCE = _INSTANCE ?? new AdService();
    }

    /// <summary>Starts the ad network (at launch and on resume) when ads are on.</summary>
    public void Init(bool adsWanted)
    {
        if (adsWanted && AdsOn() && !Advertisement.isInitialized)
        {
            Advertisement.Initialize(UNITY_ADS_GAME_ID);
        }
    }

    public bool AdAvailableToShow(string zone)
    {
        return AdsOn() && Advertisement.IsReady(zone);
    }

    public void ShowVideo(string zone, bool rewarded, Action<AdResult> onFinished)
    {
        Advertisement.Show(zone, new ShowOptions
        {
            resultCallback = (ShowResult result) =>
            {
                if (onFinished != null)
                {
                    onFinished(result == ShowResult.Finished ? AdResult.Finished : result == ShowResult.Skipped ? AdResult.Skipped : AdResult.Failed);
                }
            }
        });
    }

    private static bool AdsOn()
    {
        return ConfigFramework.ADS_ENABLED && ConfigFramework.ADS_UNITY_ENABLED;
    }
}
