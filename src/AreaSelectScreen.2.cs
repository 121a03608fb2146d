/*
 * Area selection for single player and multiplayer, steered by the "isMultiplayer" flag and an
 * optional "tier" in the screen data. Picking an area sends level type, mode and tier to track
 * select, and only multiplayer goes through the network check. Quickplay fetches a random
 * challenge leaderboard row. With a row it loads that ghost under a timeout and starts the level
 * against it; without one it picks a random unlocked level against an easy or hard ghost. After
 * transitions finish, it hands off to the view for the unlock ceremony or the area-complete popup.
 */
using UnityEngine;
using System.Collections;
using GameSparks.Core;
using System;
using System.Linq;
using UnityEngine.UI;

using SimpleJSON;

public class AreaSelectScreen : SMScreen
{
    public const float QUICKPLAY_TIME_VARIANCE_SECS = 2f;

    private AreaSelectScreenView _AreaSelectScreenView;

    // For Quickplay.
    private string _QuickplayLevelId;
    private int _QuickplayCarTier;
    private LeaderboardRow _LeaderboardRow;

	public override void Awake() 
    {
        base.Awake();
        _AreaSelectScreenView = _View as AreaSelectScreenView;
	}

    public override void Start()
    {
        base.Start();
    }

    protected override void OnAllTransitionsOnComplete()
    {
        base.OnAllTransitionsOnComplete();

        var newlyCompleteArea = OnlineProfile.getInstance().getAreaNewlyUnlocked();
        // The value is 1-based and 0 means none. A value of 3 centers on panel index 2 and
        // animates it. The view reads ceremony objects at panelIndex - 1, so a value of 1 is left
        // out and goes to the else branch.
        if (newlyCompleteArea > 1)
        {
            _AreaSelectScreenView.centerScrollOnIndex(newlyCompleteArea - 1);
            _AreaSelectScreenView.BeginAreaUnlockCeremony(newlyCompleteArea - 1);
        }
        else
        {
            // Even without a ceremony, a newly completed area still gets its popup.
            _AreaSelectScreenView.PushAreaComplete();
        }
    }

    public override void Update()
    {
        base.Update();
    }

    public override void onBackPressed()
    {
        if (isMultiplayer())
        {
            ScreenManager.GetInstance().ChangeScreen("ID_TIER_SELECT", null);
        }
        else
        {
            ScreenManager.GetInstance().ChangeScreen("ID_MAIN_MENU", null);
        }
    }

    public void onQuickplayPressed()
    {
        LoadIfNetwork(() => 
        {
            // getSpecificTier gives -1 when the data has no tier.
            Singleton<ChallengeController>.Instance.getRandomChallengeLBRow(getSpecificTier(), 
                                                                            QUICKPLAY_TIME_VARIANCE_SECS, 
                                                                            false, 
                                                                            onLeaderboardRowLoaded);
        });
    }

    public void onAreaSelected(int levelTypeSelected)
    {
        var isMp = isMultiplayer();
        var data = new Hashtable();
        // The int from the button is cast to the LevelType enum.
        data.Add("levelType", (LevelsConfig.LevelType)levelTypeSelected);
        data.Add("isMultiplayer", isMp);

        if (isMp)
        {
            data.Add("tier", getSpecificTier());
            ChangeScreenIfNetwork("ID_TRACK_SELECT", data);
        }
        else
        {
            ScreenManager.GetInstance().ChangeScreen("ID_TRACK_SELECT", data);
        }
    }

    public void onComingSoonSelected()
    {
        ScreenManager.GetInstance().createPopupScreen(PopupScreen.PopupType.OneButton,
                                                      MasterText.GetText(34),
                                                      MasterText.GetText(35),
                                                      null, null, null, null, null,
                                                      () => { ScreenManager.GetInstance().PopScreen(); },
                                                      null);
    }

    public bool isAreaLocked(int areaIndex)
    {
        // Areas unlock in index order: with 2 unlocked, indices 0 and 1 are open and 2 and above
        // are locked.
        return areaIndex >= OnlineProfile.getInstance().getNumAreasUnlocked();
    }

    public void onLeaderboardRowLoaded(LeaderboardRow row, string levelId, int carTier)
    {
        // The row is stored even when null, and it is later handed to setLevelStartData with the
        // loaded ghost.
        _LeaderboardRow = row;

        if (row != null)
        {
            _QuickplayLevelId = levelId;
            _QuickplayCarTier = carTier;
            // The loader is given the wrapper callback. A loaded ghost goes to
            // onQuickplayGhostLoaded, and the no-argument callback passes null there, which shows
            // the error popup.
            Singleton<NetworkController>.Instance.RunUnderTimeout<Ghost>(ConfigFramework.GLOBAL_TIMEOUT_SECS, 
                (onFinishedWrapper) => { Singleton<WelnoRo.SMGhostLoader>.Instance.loadGhost(row, false, onFinishedWrapper); }, 
                (ghost) => { onQuickplayGhostLoaded(ghost); }, 
                () => { onQuickplayGhostLoaded(null); }, 
                showFeedback: false);
        }
        else
        {
            doQuickplayFallback();
        }
    }

    public void doQuickplayFallback()
    {
        // Select from Subset of Levels Player has Completed or Unlocked, Enter Quickplay For Easy Ghosts against Others If Relevant Who Would be Eligible for Same Levels
        var unlockedLevelIds = OnlineProfile.getInstance().getLevelIdsUnlocked(false/*doDownloadableFilter*/);
        // Random.Range with ints excludes the upper bound, so any list index can be picked; an
        // empty list makes the lookup throw.
        _QuickplayLevelId = unlockedLevelIds[UnityEngine.Random.Range(0, unlockedLevelIds.Count)];
        CoreGameController.GameType quickplayType;
        // Levels already completed get the hard ghost and the rest get the easy one.
        if (OnlineProfile.getInstance().hasCompletedLevel(false, _QuickplayLevelId))
        {
            quickplayType = CoreGameController.GameType.Quickplay_HardGhost;
        }
        else
        {
            quickplayType = CoreGameController.GameType.Quickplay_EasyGhost;
        }
        // This fallback runs with no ghost, tier 0 and no leaderboard category.
        CoreGameController.setLevelStartData(CoreGameController.MenuEntryType.Quickplay, 
                                             quickplayType, 
                                             null /* ghost */,
                                             0 /* carTier */,
                                             LeaderboardPanel.LeaderboardCategory.None,
                                             null);
        // The music stop is queued to run after the transition that ChangeScene starts.
        AddPostTransitionAction(() => AudioManager.getInstance().StopAllMusic(true));
        ChangeScene(_QuickplayLevelId);
    }

    public void onQuickplayGhostLoaded(Ghost ghost)
    {
        if (ghost != null)
        {
            CoreGameController.setLevelStartData(CoreGameController.MenuEntryType.Quickplay,
                                                 CoreGameController.GameType.Quickplay,
                                                 ghost,
                                                 CarConfig.getInstance().getCarData(ghost._CarId)._TierNum,
                                                 LeaderboardPanel.LeaderboardCategory.World,
                                                 _LeaderboardRow);
            AddPostTransitionAction(() => AudioManager.getInstance().StopAllMusic(true));
            ChangeScene(_QuickplayLevelId);
        }
        else
        {
            // Loading is turned off so the screen can be used again behind the error popup, whose
            // button pops it.
            _AreaSelectScreenView.setLoading(false);
            ScreenManager.GetInstance().createErrorPopupScreen(MasterText.GetText(55),
                                                               MasterText.GetText(56),
                                                               MasterText.GetText(57),
                                                               () => { ScreenManager.GetInstance().PopScreen(); },
                                                               null);
        }
    }

    public int getSpecificTier()
    {
        if (_Data.Contains("tier"))
        {
            // Unboxes the stored tier; -1 stands for no specific tier.
            return (int)_Data["tier"];
        }
        return -1;
    }

    public bool isMultiplayer()
    {
        // Unboxing throws if "isMultiplayer" is missing, so every caller's data must include it.
        return (bool)_Data["isMultiplayer"];
    }
}
