/*
 * Drives the track selection screen. It reads its mode from the screen data hashtable (level type,
 * multiplayer flag, optional tier) and answers progress queries for its view by forwarding them to
 * OnlineProfile. A multiplayer pick opens the leaderboard screen. A single-player pick of an
 * already completed track first fetches a challenge leaderboard row and then its ghost, each under
 * a timeout, before loading the level; other picks load at once. The target level and game type
 * are kept in fields so the asynchronous callbacks can finish the jump later through gotoLevel.
 */
using UnityEngine;
using System.Collections.Generic;
using WelnoRo;
using System;
using System.Collections;

public class TrackSelectScreen : SMScreen
{	
	public const string LEVEL_TYPE_KEY = "levelType";
	public const string IS_MULTIPLAYER_KEY = "isMultiplayer";
	public const string TIER_KEY = "tier";

	public const float CHALLENGE_ROW_LOAD_TIMEOUT = 1.5f;
	public const float CHALLENGE_GHOST_LOAD_TIMEOUT = 2f;

	#region Header variables and functions
		private AudioSource _ClickSound;

		public TrackSelectScreenView _TrackSelectScreenView;

		private string _GotoLevelId;
		private CoreGameController.GameType _GotoGameType;

	#endregion
	#region Unity Functions
		public TrackSelectScreen()
		{
		}
		public override void Awake()
		{
			_PlayTransitionSound = false;
			base.Awake();

			setLoading(false);
		}
		public override void Start()
		{
			base.Start();
		
			if (!_TrackSelectScreenView.IsCeremonyActive())
			{
				int numLevelsUnlocked = OnlineProfile.getInstance().getNumLevelsUnlocked(true);
				if (!Singleton<RateGameController>.Instance.CheckAndShowRateGame(numLevelsUnlocked))
				{
					Singleton<FacebookLikeController>.Instance.CheckAndShowFBLike(numLevelsUnlocked);
				}

			}

		}
		public override void Update()
		{
			base.Update();
		}
	#endregion
	#region other public Functions
		/// <summary>
		/// Ignored while the bonus-track unlock ceremony plays; otherwise returns to area selection
		/// with the multiplayer flag and, in multiplayer only, the tier.
		/// </summary>
		public override void onBackPressed()
		{		
			if (!_TrackSelectScreenView.IsCeremonyActive())
			{
				bool isMultiplayer = this.isMultiplayer();

				Hashtable data = new Hashtable();
				data.Add(IS_MULTIPLAYER_KEY, isMultiplayer);

				if (isMultiplayer)
				{
					data.Add(TIER_KEY, getSpecificTier());
				}
				ScreenManager.GetInstance().ChangeScreen("ID_AREA_SELECT", data);
			}
		}

		public void onTrackSelected(string levelSceneId)
		{		
			if (!_TrackSelectScreenView.IsCeremonyActive())
			{
				_GotoLevelId = levelSceneId;
			
				//Play track selected sound
				AudioManager.getInstance().PlaySfx("ID_TRACK_SELECTED", false);
			
				if (isMultiplayer())
				{
					Hashtable hashtable = new Hashtable();
					hashtable.Add("levelId", levelSceneId);
					hashtable.Add(TIER_KEY, getSpecificTier());
					hashtable.Add("lbCategory", LeaderboardPanel.LeaderboardCategory.World);
					hashtable.Add(LEVEL_TYPE_KEY, getLevelType());

					ScreenManager.GetInstance().ChangeScreen("ID_LEADERBOARD", hashtable);
				}
				else if (OnlineProfile.getInstance().hasCompletedLevel(false, levelSceneId) )
				{	
					//Load the challenge row and its ghost, then start the game.
					setLoading(true);
					_GotoGameType = CoreGameController.GameType.HardGhost;

					// -1 means the screen data carried no tier, so the player's highest unlocked
					// car tier is used instead.
					int tier = getSpecificTier();
					if (tier == -1)
					{
						tier = OnlineProfile.getInstance().getMaxCarTierUnlocked();
					}

					// The result is handled by onChallengeLeaderboardRowLoaded, which may be
					// called after this screen has been destroyed.
					Singleton<ChallengeController>.Instance.getChallengeLBRow(levelSceneId, tier, 4f, false, onChallengeLeaderboardRowLoaded, CHALLENGE_ROW_LOAD_TIMEOUT);
				}
				else
				{		
					_GotoGameType = CoreGameController.GameType.EasyGhost;
					gotoLevel();
				}
			}
		}

		/// <summary>
		/// Reads _GotoLevelId and _GotoGameType, so callers must set both first; row and ghost stay
		/// null on the fallback paths. The music stop is queued as a post-transition action so it
		/// runs after the screen transition instead of immediately.
		/// </summary>
		private void gotoLevel(LeaderboardRow lbRow = null, Ghost ghost = null)
		{		
			CoreGameController.setLevelStartData(CoreGameController.MenuEntryType.SinglePlayer, _GotoGameType, ghost, 0, LeaderboardPanel.LeaderboardCategory.World, lbRow);		

			AddPostTransitionAction(()=>
			                        {
				AudioManager.getInstance().StopAllMusic(true);
			});
			ChangeScene(_GotoLevelId);
			
			ToastyController.GetInstance().ClearToasties();
		}

		private void onChallengeLeaderboardRowLoaded(LeaderboardRow row, string levelId, int carTier)
		{
			// Unity's overloaded equality reports a destroyed MonoBehaviour as null, so this
			// catches callbacks that arrive after the screen was torn down.
			if (this == null)
			{
				//The screen is dead.
				return;
			}

			if (row != null)
			{
				//Now load the ghost too.
				Action<Ghost> onGhostLoaded = (ghost)=>{
					
					if (ghost != null)
					{
						gotoLevel(row, ghost);
					}
					else
					{
						gotoLevel();
					}

				};

				// The last callback feeds null into the same handler, so it ends like a missing
				// ghost: gotoLevel with no row or ghost, keeping the HardGhost game type already
				// chosen.
				Singleton<NetworkController>.Instance.RunUnderTimeout<Ghost>(CHALLENGE_GHOST_LOAD_TIMEOUT, (onFinished)=>{ Singleton<SMGhostLoader>.Instance.loadGhost(row, false, onFinished);}, (ghost)=>{onGhostLoaded.Invoke(ghost);}, ()=>{onGhostLoaded(null);});

			}
			else
			{
				gotoLevel();
			}
		}
	#endregion

	#region Track Public Functions
		public bool IsLevelUnlocked(string id)
		{
			return OnlineProfile.getInstance().isLevelUnlocked(id);
		}

		public bool IsLevelComplete(bool advanced, string id)
		{
			return OnlineProfile.getInstance().hasCompletedLevel(advanced, id);
		}

		public bool IsNewlyUnlockedLevel(string id)
		{
			return OnlineProfile.getInstance().isNewlyUnlockedLevel(id);
		}

		public void SetNewlyUnlockedLevelAsShown(string id)
		{
			OnlineProfile.getInstance().setNewlyUnlockedLevelAsShown(id);
		}

		/// <summary>
		/// Querying also marks a newly awarded level as shown, so this is not a pure check; the
		/// view calls it once per level and mode while building buttons.
		/// </summary>
		public bool IsNewlyAwardedLevel(bool advanced, string id)
		{
			bool isNewlyAwarded = OnlineProfile.getInstance().isNewlyAwardedLevel(advanced, id);
			if( isNewlyAwarded )
			{
				OnlineProfile.getInstance().setNewlyAwardedLevelAsShown(advanced, id);
			}
			return isNewlyAwarded;
		}

		public bool IsLevelNew(string id)
		{
			return OnlineProfile.getInstance().getNumLevelStarts(id) == 0;
		}

		/// <summary>
		/// Returns positions within _UnlockCriteria of the levels completed with the advanced flag
		/// set; for criteria [A, B, C] with only A and C completed that way, the result is [0, 2].
		/// </summary>
		public List<int> getLevelUnlockCriteriaIndices(LevelData levelData)
		{
			List<int> criteriaIndices = new List<int>();				
			int i = 0;
			foreach (string criteriaLevelId in levelData._UnlockCriteria)
			{
				if ( OnlineProfile.getInstance().hasCompletedLevel(true, criteriaLevelId) )
				{
					criteriaIndices.Add(i);
				}

				++i;
			}

			return criteriaIndices;
		}

		/// <summary>
		/// Both casts assume the screen data contains the key; unboxing a missing entry throws
		/// instead of giving a default.
		/// </summary>
		public LevelsConfig.LevelType getLevelType()
		{		
			return (LevelsConfig.LevelType) _Data[LEVEL_TYPE_KEY];
		}

		public bool isMultiplayer()
		{
			return (bool) _Data[IS_MULTIPLAYER_KEY];
		}

		public int getSpecificTier()
		{
			if (_Data.Contains(TIER_KEY))
			{
				return (int) _Data[TIER_KEY];
			}
			else
			{
				return -1;
			}
		}

		public List<LevelData> getNormalLevelsData(bool unlockedOnly)
		{
			return LevelsConfig.getInstance().getLevelDatasOfType(getLevelType(), true, false, unlockedOnly);
		}

		public List<LevelData> getBonusLevelsData(bool unlockedOnly)
		{
			return LevelsConfig.getInstance().getLevelDatasOfType(getLevelType(), false, true, unlockedOnly);
		}

		public void setLoading(bool loading)
		{
			_TrackSelectScreenView.setLoading(loading);
		}
	#endregion

}
