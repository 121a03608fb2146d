/*
 * Runs the challenge box on the level end screen. It decides whether challenges are locked, the
 * level is unfinished, a new opponent must be fetched, or the opponent from the last race can be
 * reused. It then shows that row, a no-challenge state or a no-connection state. Pressing race
 * loads the opponent's ghost under a timeout, or reuses the kept ghost, and passes ghost and row
 * to the callback given to Init. A challenge-shown event is sent once, when a row is loaded while
 * the panel is on screen, whichever of the two happens last.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

[RequireComponent(typeof(ChallengePanelView))]
public class ChallengePanel : MonoBehaviour
{
	public const float CHALLENGE_TIME_VARIANCE_SECS = 4f;
	public const float CHALLENGE_FRIEND_TIME_VARIANCE_MOD = 4f;

	private Action<Ghost, LeaderboardRow> _OnChallengeSelectedCallback;


	private ChallengePanelView _ChallengePanelView;
	private string _LevelId;

	private bool _Loading;

	private LeaderboardRow _Row;
	private Ghost _PrevChallengeGhost;

	private bool _PanelOnscreen;

	private bool _PostChallengeShownAnalytics;

	private LevelEndData _LevelEndData;

	public void Init(LevelEndData levelEndData, Action<Ghost, LeaderboardRow> onChallengeSelectedCallback)
	{
		_PostChallengeShownAnalytics = true;

		_LevelEndData = levelEndData;
		_LevelId = levelEndData._LevelId;

		// Unless the last race beat the leaderboard ghost, the previous opponent's row and ghost
		// are kept so the same challenge is offered again.
		if (!levelEndData.beatGhostType(GhostController.GhostType.Leaderboard))
		{
			_Row = levelEndData._ChallengeLBRow;
			_PrevChallengeGhost = levelEndData._ChallengeGhost;
		}

		_OnChallengeSelectedCallback = onChallengeSelectedCallback;
		_ChallengePanelView = GetComponent<ChallengePanelView>();

		_ChallengePanelView.Init(this);
		refreshChallenge();
	}

	public void refreshChallenge()
	{
		setLoading(true);
		if(IsChallengeModeLocked())
		{
			_ChallengePanelView.setChallengeModeLocked(true);
			setLoading(false);
		}
		else if (!OnlineProfile.getInstance().hasCompletedLevel(false, _LevelId))
		{
			_ChallengePanelView.setLevelIncomplete(true);
			setLoading(false);
		}
		else if(_LevelEndData.beatGhostType(GhostController.GhostType.Leaderboard) ||
			(OnlineProfile.getInstance().hasCompletedLevel(false, _LevelId) && _PrevChallengeGhost == null))
		{
			// A new opponent is fetched after beating the leaderboard ghost or when no earlier
			// ghost is kept. Otherwise the stored row is shown again, and a null row shows the
			// no-challenge or no-connection state.
			StartCoroutine( getChallengeLBRow() );
		}
		else
		{
			onChallengeLeaderboardRowLoaded( _Row, _LevelId );
		}
	}

	private IEnumerator getChallengeLBRow()
	{
		//Wait while level ghost is being uploaded; to make sure new ghost has been added to roster by time leaderboard pull occurs
		//Also wait until other recent posts have finished as causes minor DB load
		while(OnlineProfile.getInstance().getCurrUploadingGhostLevelId() == _LevelId ||
			OnlineProfile.getInstance().getCurrPostingLeaderboardLevelId() == _LevelId)
		{
			// Polls every half second until this level's ghost upload and leaderboard post are no
			// longer in progress.
			yield return new WaitForSeconds(0.5f);
		}

		// Uses a 4 second window with equal or faster times only; logged-in players first get a
		// friends window of 16 seconds.
		Singleton<ChallengeController>.Instance.getChallengeLBRow(_LevelId, CHALLENGE_TIME_VARIANCE_SECS, true,
			onChallengeLeaderboardRowLoaded);
	}

	private void onChallengeLeaderboardRowLoaded(LeaderboardRow row, string levelId)
	{
		// Guard against the events of this challenge panel leaking into other panels
		if (this == null)
		{
			// Unity's overloaded equality makes a destroyed panel compare equal to null, so a
			// result arriving after the panel is gone is dropped.
			return;
		}

		setLoading(false);

		_Row = row;

		if (row != null)
		{
			_ChallengePanelView.onChallengeLoaded(row);

			SocialHelper.LoadPictureFromRow(row, _ChallengePanelView.setChallengeImg);

			if(_PanelOnscreen && _PostChallengeShownAnalytics) 
			{
				_PostChallengeShownAnalytics = false;
				Analytics.getInstance().challengeShown(_LevelId);
			}
		}
		else
		{
			// A null row with a connection means no opponent fitted the window.
			if (SMUtils.hasInternetConnection())
			{
				_ChallengePanelView.setNoChallenges(true);
			}
			else
			{
				_ChallengePanelView.setNoConnection(true);
			}
		}
	}

	public void setLoading(bool loading)
	{
		_Loading = loading;
		_ChallengePanelView.setLoading(loading);
	}

	public void onRacePressed()
	{
		if(_PrevChallengeGhost == null)
		{
			Analytics.getInstance().challengeClicked(_LevelId);

			setLoading(true);
            Singleton<NetworkController>.Instance.RunUnderTimeout<Ghost>(ConfigFramework.GLOBAL_TIMEOUT_SECS,
                onFinishedWrapper => Singleton<WelnoRo.SMGhostLoader>.Instance.loadGhost(_Row, false, onFinishedWrapper),
                ghost => onGhostLoaded(ghost),
                () => onGhostLoaded(null),
                false
                );
        }
        else
		{
			// The kept ghost is reused without downloading.
			onGhostLoaded(_PrevChallengeGhost);
        }
	}

	public void onGhostLoaded(Ghost ghost)
	{
		if(ghost != null)
		{
			_OnChallengeSelectedCallback(ghost, _Row);
		}
		else
		{
			Analytics.getInstance().challengeLoadGhostFail(_LevelId);
			setLoading(false);
			// Loading is cleared before the error popup, whose button closes it with PopScreen.
			ScreenManager.GetInstance().createErrorPopupScreen( MasterText.GetText(MasterText.TextID.GhostDownloadingFailText), MasterText.GetText(MasterText.TextID.GhostDownloadingFailTextBody), MasterText.GetText(MasterText.TextID.OkButton), () => {
				ScreenManager.GetInstance().PopScreen();
			}, null );
		}
	}

	public void afterLogin()
	{
		refreshChallenge();
	}

	public void OnNewPanelShown(bool shown)
	{
		_PanelOnscreen = shown;
		if (_PanelOnscreen && _PostChallengeShownAnalytics && _Row != null)
		{
			_PostChallengeShownAnalytics = false;
			Analytics.getInstance().challengeShown(_LevelId);
		}
	}

	public bool IsChallengeModeLocked()
	{
		// Challenges unlock once the level at the configured index in the level list is completed.
		string levelSceneId = LevelsConfig.getInstance().LEVELS_DATA[Config.CHALLENGE_MODE_LEVEL_UNLOCK_INDEX]._LevelSceneId;
		return !OnlineProfile.getInstance().hasCompletedLevel(false, levelSceneId);
	}

	public string getChallengeModeLevelUnlockLevelName()
	{
		return LevelsConfig.getInstance().LEVELS_DATA[Config.CHALLENGE_MODE_LEVEL_UNLOCK_INDEX]._LevelName;
	}
}
