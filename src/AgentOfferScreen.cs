/*
 * Offers one rewarded video ad for a reward passed in the screen data, which also carries a car
 * tier and an optional callback to run before the ad. Accepting runs that callback, pauses audio
 * and shows the video. A finished video grants the reward, updates profile counters and analytics,
 * then replaces this screen with the reward-complete screen. Any other result pops this screen.
 * Dismissing counts the dismissal and shows a remove-ads offer instead of popping when one is
 * available.
 */
using System;
using System.Collections;
using UnityEngine;
using TMPro;

public class AgentOfferScreen : SMScreen
{
    /// <summary>
    /// Keys into _Data: AD_REWARD_KEY must hold a RewardData and CAR_TIER_KEY a boxed int, because
    /// PostDataPreViewInit casts both without checking.
    /// </summary>
    public const string AD_REWARD_KEY = "AdReward";
    public const string CAR_TIER_KEY = "CarTier";
    /// <summary>
    /// Optional entry; getAdStartCallback returns null when it is absent or is not an Action.
    /// </summary>
    public const string AD_STARTED_CALLBACK_KEY = "AdStartedCallback";

    public const string REWARD_VIDEO_ANALYTICS_ORIGIN_AGENT = "AGENT_OFFER_SCREEN";

    private RewardData _AdReward;
    private int _CarTier;

    public override void Awake()
    {
        base.Awake();
    }

    protected override void PostDataPreViewInit()
    {
        base.PostDataPreViewInit();
        // "as" yields null for a wrong type, and every later _AdReward._Type read would then
        // throw.
        _AdReward = _Data[AD_REWARD_KEY] as RewardData;
        // The unboxing cast throws if the key is missing or holds anything other than an int.
        _CarTier = (int)_Data[CAR_TIER_KEY];
    }

    public override void onBackPressed()
    {
        // After the remove-ads purchase a back press does nothing at all; the view shows a Collect
        // button instead of Back.
        if(!HasPurchasedRemoveAdsOffer())
        {
            base.onBackPressed();
            OnlineProfile.getInstance().IncNumOfAgentOfferDismissals();
            // Pops only when no remove-ads offer was shown; otherwise the offer screen takes over.
            if(!ShowRemoveAdsOfferScreen(false))
            {
                ScreenManager.GetInstance().PopScreen();
            }
        }
    }

    public bool ShowRemoveAdsOfferScreen(bool force = false)
    {
        ShopItemData removeAdSpecialOffer = Singleton<SpecialOfferController>.Instance.GetRemoveAdsOfferData(force);
        if(removeAdSpecialOffer != null)
        {
            Singleton<SpecialOfferController>.Instance.ShowRemoveAdsSpecialOfferScreen(removeAdSpecialOffer);
            return true;
        }

        return false;
    }

    public void onOfferAccepted()
    {
        // The callback runs before the ad is requested, so its effects are in place while the
        // video plays.
        Action beforeAdActions = getAdStartCallback();
        if (beforeAdActions != null)
        {
            beforeAdActions();
        }

        OnlineProfile.getInstance().setAgentOfferShownTimestamp();

        AudioManager.getInstance().PauseAllAudio();
        // Audio paused here is resumed in onAdFinishCallback for every result, not only for a
        // finished video.
        AdService.GetInstance().ShowVideo(AdService.REWARDED_VIDEO_ZONE, true, onAdFinishCallback);

        Analytics.getInstance().rewardVideoInit(REWARD_VIDEO_ANALYTICS_ORIGIN_AGENT, _AdReward._Type);
    }

    public Action getAdStartCallback()
    {
        if(_Data != null && _Data.ContainsKey(AD_STARTED_CALLBACK_KEY))
        {
            return _Data[AD_STARTED_CALLBACK_KEY] as Action;
        }

        return null;
    }

    public void onAdFinishCallback(AdResult showResult)
    {
        AudioManager.getInstance().ResumeAllAudio();

        // Only a fully watched video pays out; a skipped or failed one pops the screen with no
        // reward.
        if (showResult == AdResult.Finished)
        {
            GiveAdReward();
            Analytics.getInstance().rewardVideoComplete(REWARD_VIDEO_ANALYTICS_ORIGIN_AGENT, _AdReward._Type);
            OnlineProfile.getInstance().incNumVideoAdsWatched();
        }
        else
        {
            ScreenManager.GetInstance().PopScreen();
        }
    }

    public void GiveAdReward()
    {
        if (_AdReward._Type == EconomyConfig.RewardType.Upgrade)
        {
            OnlineProfile.getInstance().incUpgradeIndex(_AdReward._RewardId);
        }
        else if (_AdReward._Type == EconomyConfig.RewardType.Skin)
        {
            OnlineProfile.getInstance().unlockSkin(_AdReward.getRewardSkinId(), _AdReward._CarModel._CarID, true);
            // A skin reward also advances the upgrade index for its reward id, the same as an
            // upgrade reward.
            OnlineProfile.getInstance().incUpgradeIndex(_AdReward._RewardId);
        }
        else //Currency Reward
        {
            CurrencyController.getInstance().incCurrencyDisplayUnits(_AdReward._RewardAmount, CurrencyController.CurrencyType.Ads);
        }

        // Counted per car tier and reward type before the screen changes.
        OnlineProfile.getInstance().incNumAdRewardsWon(_CarTier, _AdReward._Type);

        Hashtable data = new Hashtable();
        data.Add(AD_REWARD_KEY, _AdReward);
        // Replaces this screen and hands the same reward on under the same key.
        ScreenManager.GetInstance().ChangeScreen("ID_REWARD_COMPLETE", data);
    }

    public string getRewardString()
    {
        if (_AdReward._Type == EconomyConfig.RewardType.Upgrade)
        {
            return MasterText.GetText(MasterText.TextEntry.DAILY_AD_UPGRADE_REWARD);
        }
        else if (_AdReward._Type == EconomyConfig.RewardType.Skin)
        {
            return MasterText.GetText(MasterText.TextEntry.DAILY_AD_SKIN_REWARD);
        }
        else //Currency Reward
        {
            // Only the currency text includes a number: the formatted reward amount.
            return MasterText.GetText(MasterText.TextEntry.DAILY_AD_CURRENCY_REWARD, SMUtils.formatNumber(_AdReward._RewardAmount, false));
        }
    }

    public EconomyConfig.RewardType getRewardType()
    {
        return _AdReward._Type;
    }

    public bool HasPurchasedRemoveAdsOffer()
    {
        return OnlineProfile.getInstance().HasPurchasedRemoveAdsOffer();
    }
}
