/*
 * Handles area selection: it opens the track list for a chosen area, shows a coming-soon popup,
 * and runs quick play. Quick play asks ChallengeController for a random leaderboard row, loads
 * that row's ghost under a global timeout, and starts the level against it. With no row, it starts
 * a random unlocked level against an easy or hard ghost; a failed ghost load shows an error. After
 * transitions finish, it tells the view to play either the unlock ceremony or the area-complete
 * popup. _Data must carry a boxed bool under "isMultiplayer".
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using WelnoRo;

public class AreaSelectScreen : SMScreen
{

    public const float QUICKPLAY_TIME_VARIANCE_SECS = 2f;
    
    private AreaSelectScreenView _AreaSelectScreenView;

    private string _QuickplayLevelId;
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

        int newlyUnlockedArea = OnlineProfile.getInstance().getAreaNewlyUnlocked();
        // getAreaNewlyUnlocked is 1-based, so 0 means none, and area 1 never gets a ceremony. For
        // example, 3 centres on index 2 and starts the ceremony for panel 2. In that case the
        // ceremony calls PushAreaComplete itself when it ends.
        if(newlyUnlockedArea > 1)
        {
            //newlyUnlockedArea is base 1 index.
            _AreaSelectScreenView.centerScrollOnIndex(newlyUnlockedArea - 1);
            _AreaSelectScreenView.BeginAreaUnlockCeremony(newlyUnlockedArea - 1);
        }
        else
        {
            _AreaSelectScreenView.PushAreaComplete();
        }
    }

    public override void Update()
    {
        base.Update();
    }

    public override void onBackPressed()
    {
        ScreenManager.GetInstance().ChangeScreen ("ID_MAIN_MENU", null);
    }

    public void onQuickplayPressed()
    {
        LoadIfNetwork(delegate ()
        {
            // The row and its level id arrive in onLeaderboardRowLoaded.
            Singleton<ChallengeController>.Instance.getRandomChallengeLBRow(QUICKPLAY_TIME_VARIANCE_SECS, false,
                new ChallengeController.OnLeaderboardRowLoadedDelegate (onLeaderboardRowLoaded));
        });
    }

    public void onAreaSelected(int levelTypeSelected)
    {
        bool isMulti = isMultiplayer();

        Hashtable data = new Hashtable();
        // The int from the button is cast to LevelType, so each button's argument must match that
        // enum's values.
        data.Add("levelType", (LevelsConfig.LevelType)levelTypeSelected);
        data.Add("isMultiplayer", isMulti);

        // Multiplayer goes through ChangeScreenIfNetwork; single player changes screens directly.
        if (isMulti)
        {
            ChangeScreenIfNetwork("ID_TRACK_SELECT", data);
        }
        else
        {
            ScreenManager.GetInstance().ChangeScreen("ID_TRACK_SELECT", data);
        }
    }

    public void onComingSoonSelected()
    {
        //show a popup saying "coming soon"
        ScreenManager.GetInstance().createPopupScreen(PopupScreen.PopupType.OneButton,
            MasterText.GetText(MasterText.TextEntry.COMING_SOON_TITLE_TEXT), MasterText.GetText(MasterText.TextEntry.COMING_SOON_BODY_TEXT),
            null, null, null, null, null, delegate ()
            {
                ScreenManager.GetInstance().PopScreen();
            });
    }

    public bool isAreaLocked(int areaIndex)
    {
        // The index is 0-based and is compared with a count. With 2 areas unlocked, indices 0 and
        // 1 are open and 2 is locked.
        return areaIndex >= OnlineProfile.getInstance().getNumAreasUnlocked();
    }

    public void onLeaderboardRowLoaded(LeaderboardRow row, string levelId)
    {
        // Stored even when null; only the ghost path passes it on to setLevelStartData.
        _LeaderboardRow = row;

        if(row != null)
        {
            _QuickplayLevelId = levelId;

            // Both result delegates end in onQuickplayGhostLoaded. The final one passes null,
            // which leads to the error popup.
            Singleton<NetworkController>.Instance.RunUnderTimeout<Ghost>(ConfigFramework.GLOBAL_TIMEOUT_SECS,
                delegate (Action<Ghost> onFinishedWrapper)
                {
                    Singleton<SMGhostLoader>.Instance.loadGhost(row, false, onFinishedWrapper, false);
                },
                delegate(Ghost ghost)
                {
                    onQuickplayGhostLoaded(ghost);
                },
                delegate
                {
                    onQuickplayGhostLoaded(null);
                });
        }
        else
        {
            doQuickplayFallback();
        }
    }

    public void doQuickplayFallback()
    {
        List<string> unlockedLevelIds = OnlineProfile.getInstance().getLevelIdsUnlocked(false);

        // Random.Range with ints excludes the upper bound, so any index can be picked. This needs
        // at least one unlocked level.
        _QuickplayLevelId = unlockedLevelIds[UnityEngine.Random.Range(0, unlockedLevelIds.Count)];
        CoreGameController.GameType gameType;

        // A level already completed with false gets the hard ghost; otherwise it gets the easy
        // one.
        if (OnlineProfile.getInstance().hasCompletedLevel(false, _QuickplayLevelId))
        {
            gameType = CoreGameController.GameType.Quickplay_HardGhost;
        }
        else
        {
            gameType = CoreGameController.GameType.Quickplay_EasyGhost;
        }
                
        // No ghost and no leaderboard row are passed on this path.
        CoreGameController.setLevelStartData(CoreGameController.MenuEntryType.Quickplay, gameType, null,
            LeaderboardPanel.LeaderboardCategory.None, null);

        AddPostTransitionAction(() =>
        {
            AudioManager.getInstance().StopAllMusic(true);
        });

        ChangeScene(_QuickplayLevelId, true);
    }

    public void onQuickplayGhostLoaded(Ghost ghost)
    {
        if (ghost != null)
        {
            CoreGameController.setLevelStartData(CoreGameController.MenuEntryType.Quickplay, CoreGameController.GameType.Quickplay,
                ghost, LeaderboardPanel.LeaderboardCategory.None, _LeaderboardRow);

            // Queued before ChangeScene so the music stops after the transition.
            AddPostTransitionAction(() =>
            {
                AudioManager.getInstance().StopAllMusic(true);
            });

            ChangeScene(_QuickplayLevelId, true);
        }
        else
        {
            // Hides the loading widget before the error popup appears.
            _AreaSelectScreenView.setLoading(false);
            ScreenManager.GetInstance().createErrorPopupScreen(MasterText.GetText(MasterText.TextEntry.CANNOT_PLAY_FRIEND_GHOST_TITLE),
                MasterText.GetText(MasterText.TextEntry.CANNOT_PLAY_FRIEND_GHOST_BODY), MasterText.GetText(MasterText.TextEntry.CANNOT_PLAY_FRIEND_GHOST_OK_BTN),
                delegate()
                {
                    ScreenManager.GetInstance().PopScreen();
                });
        }
    }

    /// <summary>
    /// The unboxing cast throws if "isMultiplayer" is missing or is not a bool.
    /// </summary>
    public bool isMultiplayer() { return (bool)_Data["isMultiplayer"]; }
}
