/*
 * Runs the social "like" prompt by deciding when it appears and handling each choice. The static
 * actions wrap the instance methods so a screen can queue them as post-transition actions. Each
 * like method acts only the first time for its target: it sets the profile flag, opens the
 * configured page URL and credits the coin incentive, then pushes the reward screen. LikeLater
 * postpones the prompt by storing the current session count and play time and moving the level
 * threshold forward. CheckAndShowFBLike compares against those stored values.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Collections;

public class FacebookLikeController : Singleton<FacebookLikeController>
{
    public static System.Action ACTION_LIKE_PUBLISHER = () => {
        Singleton<FacebookLikeController>.Instance.LikePublisherFB();
    };
    public static System.Action ACTION_LIKE_WELNORO = () => {
        Singleton<FacebookLikeController>.Instance.LikeWelnoRoFB();
    };
    public static System.Action ACTION_LIKE_GAME = () => {
        Singleton<FacebookLikeController>.Instance.LikeGameFB();
    };
    public static System.Action ACTION_LIKE_LATER = () => {
        Singleton<FacebookLikeController>.Instance.LikeLater();
    };

    public void LikePublisherFB() {
        if (!OnlineProfile.getInstance ().haveLikedPubFB ()) {
            // The flag is set before the URL opens, so a second call for this target does nothing.
            OnlineProfile.getInstance ().setLikedPublisherFB(true);
            Application.OpenURL(Config.VALREREX_FB_PAGE);
            AddRewardIncentive(EconomyConfig.FB_PUBLISHER_LIKE_INCENTIVE);
        }
    }

    public void LikeWelnoRoFB() {
        if (!OnlineProfile.getInstance ().haveLikedWelnoRoFB ()) {
            OnlineProfile.getInstance ().setLikedWelnoRoFB(true);
            Application.OpenURL(Config.WELNORO_FB_PAGE);
            AddRewardIncentive(EconomyConfig.FB_WELNORO_LIKE_INCENTIVE);
        }
    }

    public void LikeGameFB() {
        if (!OnlineProfile.getInstance ().haveLikedGameFB ()) {
            OnlineProfile.getInstance ().setLikedGameFB(true);
            Application.OpenURL(Config.FREERACING_FB_PAGE);
            AddRewardIncentive(EconomyConfig.FB_GAME_LIKE_INCENTIVE);
        }
    }

    void AddRewardIncentive(int rewardToGive) {
        CurrencyController currencyController = CurrencyController.getInstance ();		
        currencyController.incCurrencyDisplayUnits (rewardToGive, CurrencyController.CurrencyType.Social);
        
        Hashtable data = new Hashtable ();
        data.Add ("AdReward", new RewardData (EconomyConfig.RewardType.Coins, null, rewardToGive, null));
        // The reward screen is pushed rather than swapped in, so it sits above the screen that was
        // showing.
        ScreenManager.GetInstance ().PushScreen (ScreenManager.ID_REWARD_COMPLETE, data);
    }

    public void LikeLater() {
        // The step is added to the stored threshold, not to the current level, so a threshold of 5
        // with a step of 3 becomes 8.
        OnlineProfile.getInstance().SetFBLikeShowAtLevelIndex(OnlineProfile.getInstance().GetFBLikeShowAtLevelIndex() + Config.FACEBOOK_LIKE_NUM_LEVELS_LATER);
        OnlineProfile.getInstance().setFBLikeShownNumSessions();
        OnlineProfile.getInstance().setFBLikeShownPlayTime(OnlineProfile.getInstance().getPlayTime());
    }

    public bool CheckAndShowFBLike(int currentLevelIndex) {
        if (!OnlineProfile.getInstance ().haveLikedAllFB ()) {
            // The prompt needs the initial level threshold and any one of three postpone
            // conditions. For example, with 7200 s more play time since the last dismissal and a
            // two-hour setting, 7200 / 3600 = 2 >= 2, so hoursPlayedMet is true.
            bool isLevelThresholdMet = currentLevelIndex >= Config.FACEBOOK_LIKE_INIT_LEVEL_INDEX;
            bool levelIndexMet = (currentLevelIndex >= OnlineProfile.getInstance().GetFBLikeShowAtLevelIndex());
            bool sessionCountMet = (OnlineProfile.getInstance().getNumSessions() >= (OnlineProfile.getInstance().getFBLikeShownNumSessions() + Config.FACEBOOK_LIKE_NUM_SESSIONS_LATER));
            bool hoursPlayedMet = ((OnlineProfile.getInstance().getPlayTime() - OnlineProfile.getInstance().getFBLikeShownPlayTime()) / 3600.0 >= (double)Config.FACEBOOK_LIKE_NUM_HOURS_LATER);
        
            if (isLevelThresholdMet && (levelIndexMet ||  sessionCountMet || hoursPlayedMet)) {
                // Returning true tells the caller that the prompt screen was pushed.
                ScreenManager.GetInstance().PushScreen("ID_FB_LIKE", null);
                return true;
            }
        }
        return false;
    }
}
