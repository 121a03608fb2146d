/*
 * Screen that offers a rewarded video ad for a reward passed in through its hashtable data.
 * PostDataPreViewInit caches the reward and the car tier. Accepting the offer runs an optional
 * caller callback, records the offer time, pauses audio and shows the video. onAdFinishCallback
 * grants the reward only on a finished result and then swaps to the reward-complete screen; any
 * other result just pops this screen. The view calls getRewardString to turn on the matching
 * reward icon and build the label.
 */
using System;
using System.Collections;
using UnityEngine;

using SimpleJSON;


public class AgentOfferScreen : SMScreen
{
    public const string AD_REWARD_KEY = "AdReward";
    public const string CAR_TIER_KEY = "CarTier";
    public const string AD_STARTED_CALLBACK_KEY = "AdStartedCallback";

    public const string REWARD_VIDEO_ANALYTICS_ORIGIN_AGENT = "AGENT_OFFER_SCREEN";

    private RewardData _AdReward;
    private int _CarTier;

    public GameObject _UpgradeReward;
    public GameObject _SkinReward;
    public GameObject _CoinReward;

    public override void Awake() 
    {
		base.Awake ();
	}

    protected override void PostDataPreViewInit()
    {
        base.PostDataPreViewInit();

        // _Data must hold a RewardData under AD_REWARD_KEY and a boxed int under CAR_TIER_KEY. The
        // int cast throws if that entry is missing or holds another type.
        _AdReward = _Data[AD_REWARD_KEY] as RewardData;
        _CarTier = (int)_Data[CAR_TIER_KEY];
    }

    public override void onBackPressed()
    {
        base.onBackPressed();

        ScreenManager.GetInstance().PopScreen();
    }

    public void onOfferAccepted()
    {
        var callback = getAdStartCallback();
        if (callback != null)
        {
            callback();
        }

        // The timestamp is written before the video plays, so it is recorded whatever the ad
        // result turns out to be.
        OnlineProfile.getInstance().setAgentOfferShownTimestamp();

        // Audio stays paused until onAdFinishCallback, which resumes it first for every result.
        AudioManager.getInstance().PauseAllAudio();
        AdService.GetInstance().ShowVideo(AdService.REWARDED_VIDEO_ZONE, true, onAdFinishCallback);
        Analytics.getInstance().rewardVideoInit(REWARD_VIDEO_ANALYTICS_ORIGIN_AGENT, _AdReward._Type);
    }

    /// <summary>
    /// Returns null when there is no data, the key is absent, or the stored value is not a
    /// System.Action.
    /// </summary>
    public System.Action getAdStartCallback()
    {
        if (_Data != null && _Data.ContainsKey(AD_STARTED_CALLBACK_KEY))
        {
            return _Data[AD_STARTED_CALLBACK_KEY] as System.Action;
        }
        return null;
    }

	public void onAdFinishCallback(AdResult showResult) 
    {
        AudioManager.getInstance().ResumeAllAudio();
        if (showResult == AdResult.Finished)
        {
            if (_AdReward._Type == EconomyConfig.RewardType.Upgrade)
            {
                OnlineProfile.getInstance().incUpgradeIndex(_AdReward._RewardId);
            }
            else if (_AdReward._Type == EconomyConfig.RewardType.Skin)
            {
                // A skin reward unlocks the skin for the reward's car and also advances the same
                // upgrade index that an upgrade reward uses.
                OnlineProfile.getInstance().unlockSkin(_AdReward.getRewardSkinId(), _AdReward._CarModel._CarID, true);
                OnlineProfile.getInstance().incUpgradeIndex(_AdReward._RewardId);
            }
            else
            {
                // Every type other than Upgrade and Skin is paid out as a currency amount.
                CurrencyController.getInstance().incCurrencyDisplayUnits(_AdReward._RewardAmount, CurrencyController.CurrencyType.Ads);
            }

            OnlineProfile.getInstance().incNumAdRewardsWon(_CarTier, _AdReward._Type);

            var screenData = new Hashtable();
            // The reward is passed on under the same key, so the complete screen reads it the same
            // way this screen did.
            screenData.Add(AD_REWARD_KEY, _AdReward);
            ScreenManager.GetInstance().ChangeScreen("ID_REWARD_COMPLETE", screenData);
            Analytics.getInstance().rewardVideoComplete(REWARD_VIDEO_ANALYTICS_ORIGIN_AGENT, _AdReward._Type);
            OnlineProfile.getInstance().incNumVideoAdsWatched();
        }
        else
        {
            ScreenManager.GetInstance().PopScreen();
        }
    }

    /// <summary>
    /// Besides returning text, this turns on one of the three reward objects. The other two are not
    /// switched off here.
    /// </summary>
    public string getRewardString()
    {
        if (_AdReward._Type == EconomyConfig.RewardType.Upgrade)
        {
            _UpgradeReward.SetActive(true);
            return MasterText.GetText(10);
        }
        else if (_AdReward._Type == EconomyConfig.RewardType.Skin)
        {
            _SkinReward.SetActive(true);
            return MasterText.GetText(11);
        }
        else
        {
            _CoinReward.SetActive(true);
            return MasterText.GetText(12, SMUtils.formatNumber(_AdReward._RewardAmount));
        }
    }
}
