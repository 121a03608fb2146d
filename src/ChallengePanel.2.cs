/*
 * Runs the challenge panel shown after a level ends. It either reuses the previous challenge row
 * and ghost or asks ChallengeController for a new opponent. Fetching waits until this level's
 * ghost upload and leaderboard post have finished. The panel shows loading, incomplete,
 * no-challenge or no-connection states through ChallengePanelView. On race it loads the opponent's
 * ghost and hands the ghost and row to the callback. A challenge-shown analytics event fires once,
 * when the panel is on screen and a row is loaded.
 */
using UnityEngine;
using System;
using System.Collections;

[RequireComponent(typeof(ChallengePanelView))]
public class ChallengePanel : MonoBehaviour
{
	public const float CHALLENGE_TIME_VARIANCE_SECS = 4f;

	private Action<Ghost, LeaderboardRow> _OnChallengeSelectedCallback;
	private ChallengePanelView _ChallengePanelView;
	private string _LevelId;
	private int _CarTier;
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
		_CarTier = levelEndData._CarTier;
		// The previous row and ghost are kept only if the leaderboard ghost was not beaten.
		// Otherwise they stay null, which makes refreshChallenge fetch a new opponent.
		if (!levelEndData.beatGhostType(GhostController.GhostType.Leaderboard))
		{
			_Row = levelEndData._ChallengeLBRow;
			_PrevChallengeGhost =  levelEndData._ChallengeGhost;
		}
		_OnChallengeSelectedCallback = onChallengeSelectedCallback;
		_ChallengePanelView = GetComponent<ChallengePanelView>();
		_ChallengePanelView.Init(this);

		refreshChallenge();
	}

	public void refreshChallenge()
	{
		// Entering the loading state hides every other state, so each branch below decides what
		// shows next.
		setLoading(true);

		if(!OnlineProfile.getInstance().hasCompletedLevel(false, _LevelId))
		{
			// Player has not completed the chosen level yet.
			_ChallengePanelView.setLevelIncomplete(true);
			setLoading(false);
		}
		else if(_LevelEndData.beatGhostType(GhostController.GhostType.Leaderboard) ||
				(OnlineProfile.getInstance().hasCompletedLevel(false, _LevelId) && _PrevChallengeGhost == null))
		{
			// Player beat the ghost, or has no previous challenge ghost
			StartCoroutine(getChallengeLBRow());
		}
		else
		{
			// Player specified a ghost
			onChallengeLeaderboardRowLoaded(_Row, _LevelId, _CarTier);
		}
	}

	private IEnumerator getChallengeLBRow()
	{
		// Wait for race/endRecord ghost upload and LB submission to go through
		while (OnlineProfile.getInstance().getCurrUploadingGhostLevelId() == _LevelId ||
			OnlineProfile.getInstance().getCurrPostingLeaderboardLevelId() == _LevelId)
		{
			yield return new WaitForSeconds(0.5f);
		}

		Singleton<ChallengeController>.Instance.getChallengeLBRow(
			_LevelId, _CarTier, CHALLENGE_TIME_VARIANCE_SECS, true, onChallengeLeaderboardRowLoaded);
	}

	private void onChallengeLeaderboardRowLoaded(LeaderboardRow row, string levelId, int carTier)
	{
		// Unity's overloaded equality makes a destroyed panel compare equal to null here.
		if (this == null)
		{
			// We destroyed the panel while waiting for a Leaderboard GET
			return;
		}

		setLoading(false);
		_Row = row;
		if (row != null)
		{
			_ChallengePanelView.onChallengeLoaded(row);
			SocialHelper.LoadPictureFromRow(row, _ChallengePanelView.setChallengeImg);

			// Race Analytics
			if (_PanelOnscreen && _PostChallengeShownAnalytics)
			{
				_PostChallengeShownAnalytics = false;
				Analytics.getInstance().challengeShown(_LevelId, _CarTier);
			}
		}
		else
		{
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
		// A kept previous ghost is reused directly without going to the network.
		if (_PrevChallengeGhost == null)
		{
			// We only expect this onRacePressed when we have a valid row loaded.
			Analytics.getInstance().challengeClicked(_LevelId, _CarTier);
			setLoading(true);
			
			Singleton<NetworkController>.Instance.RunUnderTimeout(ConfigFramework.GLOBAL_TIMEOUT_SECS, (Action<Ghost> onFinishedWrapper) =>
			{
				Singleton<WelnoRo.SMGhostLoader>.Instance.loadGhost(_Row, false, onFinishedWrapper);
			},
			(Ghost ghost) =>
			{
				onGhostLoaded(ghost);
			},
			() =>
			{
				onGhostLoaded(null);
			},
			false);
		}
		else
		{
			onGhostLoaded(_PrevChallengeGhost);
		}
	}

	public void onGhostLoaded(Ghost ghost)
	{
		if (ghost != null)
		{
			_OnChallengeSelectedCallback(ghost, _Row);
		}
		else
		{
			Analytics.getInstance().challengeLoadGhostFail(_LevelId, _CarTier);
			setLoading(false);
			// A failed or timed-out ghost load shows an error popup and leaves loading off, so the
			// player can press race again.
			ScreenManager.GetInstance().createErrorPopupScreen(
				MasterText.GetText(TextId.ERROR_LOADING_GHOST_TITLE),
				MasterText.GetText(TextId.ERROR_LOADING_GHOST_DESC),
				MasterText.GetText(TextId.BTN_OK),
				() =>
				{
					ScreenManager.GetInstance().PopScreen();
				});
		}
	}

	public void afterLogin()
	{
		// Refreshes after login because being signed in changes which leaderboard query is used.
		refreshChallenge();
	}

	public void OnNewPanelShown(bool shown)
	{
		_PanelOnscreen = shown;
		if (_PanelOnscreen &&
		    _PostChallengeShownAnalytics &&
		    _Row != null)
		{
			_PostChallengeShownAnalytics = false;
			Analytics.getInstance().challengeShown(_LevelId, _CarTier);
		}
	}
}
