/*
 * Drives the end-of-race results screen: it takes the level's end data from the screen's data
 * dictionary, logs level failures and works out the player's finishing place for its view.
 * PostDataPreViewInit must run before Start, which hands the same data to the leaderboard and
 * challenge panels. Button handlers either pop the screen and queue a restart action, or leave for
 * the main menu. Panel changes are passed on to the view and to both panels.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
public class GameOverScreen : SMScreen
{
	public const string 			LEVEL_END_DATA_KEY									= "levelData";
	public const int 				SINGLE_PLAYER_PANELS_INDEX							= 0;
	public const int 				MULTI_PLAYER_PANELS_INDEX							= 1;

	public GameOverScreenView		_GameOverScreenView;
	private LevelEndData			_LevelEndData;
	public LeaderboardPanel			_LeaderboardPanel;
	public LeaderboardPanelView		_LeaderboardPanelView;
	public CurrencyPanel			_CurrencyPanel;
	public ChallengePanel 			_ChallengePanel;
	
	public Sprite 					_TrophySprite;
	public Sprite	 				_MedalSprite;
	public Sprite 					_CoinSprite;


	/// <summary>
	/// 1-based finishing place of the first Player entry in the race results; stays 0 when no entry
	/// is a Player.
	/// </summary>
	private int 					_MyPosition;


	public override void Awake()
	{
		base.Awake ();
		_GameOverScreenView = _View as GameOverScreenView;
	}

	public override void Start ()
	{
		base.Start();
		// The car tier is shifted down by one before reaching the leaderboard, so tier 1 is passed
		// as 0.
		_LeaderboardPanel.Init(_LevelEndData._CarTier - 1, LeaderboardPanel.LeaderboardCategory.World, _LevelEndData._LevelId, afterLoginCallback);
		_ChallengePanel.Init(_LevelEndData, StartMultiplayerChallenge);
	}

	protected override void PostDataPreViewInit ()
	{
		base.PostDataPreViewInit ();
		
		_LevelEndData = _Data[LEVEL_END_DATA_KEY] as LevelEndData;

		// A level not yet completed logs a failure when the Basic ghost was not beaten; a
		// completed one logs with the flag true when the Advanced ghost was not beaten.
		if(!OnlineProfile.getInstance().hasCompletedLevel(false, _LevelEndData._LevelId))
		{
			if(!_LevelEndData.beatGhostType(GhostController.GhostType.Basic))
			{
				Analytics.getInstance().levelFail(_LevelEndData, false);
			}
		}
		else if(!_LevelEndData.beatGhostType(GhostController.GhostType.Advanced))
		{
			Analytics.getInstance().levelFail(_LevelEndData, true);
		}

		// Example: a Player entry at index 2 gives place 3; the loop stops at the first match.
		for(int i=0; i<_LevelEndData._RaceResultData.Count; i++)
		{
			if(_LevelEndData._RaceResultData[i]._GhostType == GhostController.GhostType.Player)
			{
				_MyPosition = i+1;
				break;
			}
		}
	}
	
	public float getBestTime()
	{
		return OnlineProfile.getInstance().getBestTime(_LevelEndData._LevelId, _LevelEndData._CarTier);
	}

	public void OnNewPanelShown(int index, bool lastPanel)
	{
		_GameOverScreenView.OnNewPanelShown(index, lastPanel);
		// Both panels learn only whether the multiplayer panel, index 1, is now showing.
		_LeaderboardPanel.OnNewPanelShown(index == MULTI_PLAYER_PANELS_INDEX);
		_ChallengePanel.OnNewPanelShown(index == MULTI_PLAYER_PANELS_INDEX);
	}

	public void HandleRetry()
	{
		ScreenManager.GetInstance().PopScreen();
		// Queues the restart on the transition-off stack right after popping;
		// StartMultiplayerChallenge ends the same way.
		_TransitionOffCompleteActionStack.Push(CoreGameController.ACTION_RESTART_GAME);
	}

	public void StartMultiplayerChallenge (Ghost ghost, LeaderboardRow row)
	{
		// The tier stays 0 unless the menu was entered from Leaderboard or Quickplay, where it
		// comes from the ghost's car.
		int carTier = 0;
		if (CoreGameController.isMenuEntryType(CoreGameController.MenuEntryType.Leaderboard) 
		    || CoreGameController.isMenuEntryType(CoreGameController.MenuEntryType.Quickplay))
		{
			carTier = CarConfig.getInstance().getCarData(ghost._CarId)._TierNum;
		}

		CoreGameController.setLevelStartData(CoreGameController.getMenuEntryType(), CoreGameController.GameType.Challenge, ghost, carTier, LeaderboardPanel.LeaderboardCategory.World, row);
		ScreenManager.GetInstance().PopScreen();
		_TransitionOffCompleteActionStack.Push(CoreGameController.ACTION_RESTART_GAME);
	}
	
	public void onNextLevelPressed()
	{
		CoreGameController.getInstance().ExitToMainMenuFromInGameScreen(this);
	}
	
	public void OnMenuBtnPressed()
	{
		// The menu button and the next-level button both exit to the main menu.
		onNextLevelPressed();
	}
	
	public void OnBragPressed()
	{
		Analytics.getInstance().sharePanelClicked(CoreGameController.getInstance().getLevelEndData());
		ScreenManager.GetInstance().PushScreen("ID_SHARE", null);
	}
	
	public void OnAdRewardPressed()
	{
		Singleton<AdRewardController>.Instance.showAdRewardPopup(ShowAdData.fromLevelEndData(_LevelEndData), OnAdRewardStarted);
	}
	
	public void OnAdRewardStarted()
	{
		_GameOverScreenView._GameOverScreenButtons.OnAdRewardStarted();
	}
	
	public LevelEndData getLevelEndData()
	{
		return _LevelEndData;
	}
	
	public void onRacerAnimComplete()
	{
	}
	
	public bool shouldShowAdOffer()
	{
		return false;
	}
	
	public int getCoinsEarned(bool includeWinBonus)
	{
		// Example: 150 earned with a 50 win bonus returns 150 here and 100 without the bonus.
		if(includeWinBonus)
		{
			return _LevelEndData._CurrencyEarned;
		}
		return _LevelEndData._CurrencyEarned - _LevelEndData._WinCoinBonusAmout;
	}

	public void afterLoginCallback()
	{
		_ChallengePanel.afterLogin();
	}

	public int getPosition()
	{
		return _MyPosition;
	}

	public string getPositionSuffixText()
	{
		if(_MyPosition == 1)
		{
			return MasterText.GetText(MasterTextData.ID.ST_POSTFIX_1);
		}
		if(_MyPosition == 2)
		{
			return MasterText.GetText(MasterTextData.ID.ST_POSTFIX_2);
		}
		if(_MyPosition == 3)
		{
			return MasterText.GetText(MasterTextData.ID.ST_POSTFIX_3);
		}
		// Places other than 1, 2 or 3, including an unset 0, all take the fourth suffix.
		return MasterText.GetText(MasterTextData.ID.ST_POSTFIX_4);
	}

	public RaceResultData getPlayerRaceDataAtPosIndex(int index)
	{
		if(index < _LevelEndData._RaceResultData.Count)
		{
			return _LevelEndData._RaceResultData[index];
		}
		// Indexes past the end of the results give null, which the view's row setup skips.
		return null;
	}

	public Sprite getAwardSprite()
	{
		// The true-flag check is tested first: a trophy there, a medal for a plain completion, a
		// coin otherwise.
		if(OnlineProfile.getInstance().hasCompletedLevel(true, _LevelEndData._LevelId))
		{
			return _TrophySprite;
		}
		else if(OnlineProfile.getInstance().hasCompletedLevel(false, _LevelEndData._LevelId))
		{
			return _MedalSprite;
		}
		else 
		{
			return _CoinSprite;
		}
	}
}
