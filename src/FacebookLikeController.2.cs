/*
 * Runs the Facebook like prompt. It decides when to push the like screen, and when a page is liked
 * it opens that page, marks it liked and grants the reward. The static actions look up the
 * singleton only when invoked, so screens can queue them without a reference to the controller.
 * Deferring writes the next level, the session count and the play time at which the prompt may
 * show again, and CheckAndShowFBLike reads these back.
 */
using UnityEngine;
using System.Collections;
using SimpleJSON;

public class FacebookLikeController : Singleton<FacebookLikeController>
{
    public static System.Action ACTION_LIKE_PUBLISHER = delegate ()
    {
        Singleton<FacebookLikeController>.Instance.LikePublisherFB();
    };

    public static System.Action ACTION_LIKE_WELNORO = delegate ()
    {
        Singleton<FacebookLikeController>.Instance.LikeWelnoRoFB();
    };

    public static System.Action ACTION_LIKE_GAME = delegate ()
    {
        Singleton<FacebookLikeController>.Instance.LikeGameFB();
    };

    public static System.Action ACTION_LIKE_LATER = delegate ()
    {
        Singleton<FacebookLikeController>.Instance.LikeLater();
    };

    public void LikePublisherFB()
    {
        // The liked flag is set before the URL opens and the reward is granted, so a repeat call
        // for the same page grants nothing.
        if (!OnlineProfile.getInstance().haveLikedPubFB())
        {
            OnlineProfile.getInstance().setLikedPublisherFB(true);
            Application.OpenURL(Config.VALREREX_FB_PAGE);
            AddRewardIncentive(EconomyConfig.FB_PUBLISHER_LIKE_INCENTIVE);
        }
    }

    public void LikeWelnoRoFB()
    {
        if (!OnlineProfile.getInstance().haveLikedWelnoRoFB())
        {
            OnlineProfile.getInstance().setLikedWelnoRoFB(true);
            Application.OpenURL(Config.WELNORO_FB_PAGE);
            AddRewardIncentive(EconomyConfig.FB_WELNORO_LIKE_INCENTIVE);
        }
    }

    public void LikeGameFB()
    {
        if (!OnlineProfile.getInstance().haveLikedGameFB())
        {
            OnlineProfile.getInstance().setLikedGameFB(true);
            Application.OpenURL(Config.FREERACING_FB_PAGE);
            AddRewardIncentive(EconomyConfig.FB_GAME_LIKE_INCENTIVE);
        }
    }

    private void AddRewardIncentive(int rewardToGive)
    {
        // The amount is added as Social currency, and a reward screen is pushed that shows the
        // same amount as coins.
        CurrencyController.getInstance().incCurrencyDisplayUnits(rewardToGive, CurrencyController.CurrencyType.Social);

        Hashtable rewardData = new Hashtable();
        rewardData.Add("AdReward", new RewardData(EconomyConfig.RewardType.Coins, null, rewardToGive, null, null));
        ScreenManager.GetInstance().PushScreen("ID_REWARD_COMPLETE", rewardData);
    }

    public void LikeLater()
    {
        // The next show level is the stored value plus the delay, not the current level plus the
        // delay.
        OnlineProfile.getInstance().SetFBLikeShowAtLevelIndex(OnlineProfile.getInstance().GetFBLikeShowAtLevelIndex() + 
            Config.FACEBOOK_LIKE_NUM_LEVELS_LATER);
        OnlineProfile.getInstance().setFBLikeShownNumSessions();
        OnlineProfile.getInstance().setFBLikeShownPlayTime(OnlineProfile.getInstance().getPlayTime());
    }

    /// <summary>
    /// Returns true only when it pushed the like screen.
    /// </summary>
    public bool CheckAndShowFBLike(int currentLevelIndex)
    {
        if (!OnlineProfile.getInstance().haveLikedAllFB())
        {
            // This is a hard floor: below the initial level nothing shows, even if the session or
            // play-time conditions are met.
            bool firstTimeShow = currentLevelIndex >= Config.FACEBOOK_LIKE_INIT_LEVEL_INDEX;
            bool laterShowByLevel = currentLevelIndex >= OnlineProfile.getInstance().GetFBLikeShowAtLevelIndex();
            bool laterShowBySession = OnlineProfile.getInstance().getNumSessions() >=
                OnlineProfile.getInstance().getFBLikeShownNumSessions() + Config.FACEBOOK_LIKE_NUM_SESSIONS_LATER;
            // The play-time difference is divided by 3600 before it is compared with the hours
            // setting; for example, a difference of 7200 gives 2.0.
            bool laterShowByPlaytime = 
                (OnlineProfile.getInstance().getPlayTime() - OnlineProfile.getInstance().getFBLikeShownPlayTime()) / 3600d >= 
                Config.FACEBOOK_LIKE_NUM_HOURS_LATER;

            if (firstTimeShow)
            {
                // Any one of the three deferral conditions is enough once the level floor is
                // reached.
                if (laterShowByLevel || laterShowBySession || laterShowByPlaytime)
                {
                    ScreenManager.GetInstance().PushScreen("ID_FB_LIKE", null);
                    return true;
                }
            }
        }
        return false;
    }
}
