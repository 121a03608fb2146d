/*
 * Decides when to show a rate-game prompt and records the player's answer in the online profile.
 * CheckAndShowRateGame pushes the rating screen once the level index reaches a configured start
 * and any of three further conditions holds. The three static actions route the yes, later and
 * never choices to the singleton instance. Yes and never mark the game as rated, which stops all
 * further prompts, while later moves the thresholds forward.
 */
using System;

public class RateGameController : Singleton<RateGameController>
{
    public RateGameController () { }

    public static Action ACTION_RATE_GAME = () => { 
        Singleton<RateGameController>.Instance.GotoRateGame();
    };
    public static Action ACTION_RATE_GAME_LATER = () => { 
        Singleton<RateGameController>.Instance.RateGameLater();
    };
    public static Action ACTION_RATE_GAME_NEVER = () => { 
        Singleton<RateGameController>.Instance.RateGameNever();
    };

    public void GotoRateGame ()
    {
        Analytics.getInstance().rateGame("yes");
        OnlineProfile.getInstance().setRatedGame(true);
        UnityEngine.Application.OpenURL(ConfigFramework.getAppstoreLink());
    }
    public void RateGameNever ()
    {
        Analytics.getInstance().rateGame("never");
        OnlineProfile.getInstance().setRatedGame(true);
    }
    public void RateGameLater ()
    {
        Analytics.getInstance().rateGame("later");
        // The level threshold moves 30 levels past its previous value, not past the current level;
        // the session and play-time baselines are reset to now.
        OnlineProfile.getInstance().SetRateGameShowAtLevelIndex(
            OnlineProfile.getInstance().GetRateGameShowAtLevelIndex() + ConfigFramework.RATE_GAME_NUM_LEVELS_LATER
        );
        OnlineProfile.getInstance().setRateGameShownNumSessions();
        OnlineProfile.getInstance().setRateGameShownPlayTime(OnlineProfile.getInstance().getPlayTime());
    }

    public bool CheckAndShowRateGame (int currentLevelIndex)
    {
        if (OnlineProfile.getInstance().haveRatedGame()) {
            return false;
        }
        // This check is required, and the other three are alternatives: with the configured
        // values, at level 12 the prompt shows if the level has reached the stored threshold, or
        // if 5 sessions or 10 hours have passed since the baselines.
        bool isInitLevelIndex = (currentLevelIndex >= ConfigFramework.RATE_GAME_INIT_LEVEL_INDEX);
        bool isValidLevelIndex = (currentLevelIndex >= OnlineProfile.getInstance().GetRateGameShowAtLevelIndex());
        bool isValidSessions = (OnlineProfile.getInstance().getNumSessions() >= 
                OnlineProfile.getInstance().getRateGameShownNumSessions() + ConfigFramework.RATE_GAME_NUM_SESSIONS_LATER);
        // Dividing by 3600 compares play time as seconds against a threshold in hours.
        bool isValidHours = ((double)(OnlineProfile.getInstance().getPlayTime() - 
                OnlineProfile.getInstance().getRateGameShownPlayTime()) / 3600.0 >= ConfigFramework.RATE_GAME_NUM_HOURS_LATER);

        if (isInitLevelIndex && (isValidLevelIndex || isValidSessions || isValidHours))
        {
            // Returns true only when the screen is pushed.
            ScreenManager.GetInstance().PushScreen("ID_RATE_GAME", null);
            return true;
        }

        return false;
    }
}
