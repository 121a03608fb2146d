/*
 * Screen that hosts a leaderboard panel for one level and car tier. Awake reads the starting tier
 * and category from the screen's data table and starts the panel with the level id. Choosing an
 * entry ends in onLBEntryGhostDataLoaded, which either starts a race against that ghost or shows
 * an error popup. Arrow presses move to the next or previous level of the same type, and back
 * returns to track selection while nothing is loading.
 */
using UnityEngine;
using System.Collections;
using GameSparks.Core;
using GameSparks.Api.Responses;
using GameSparks.Api.Requests;
using TMPro;

public class LeaderboardScreen : SMScreen
{
	/// <summary>
	/// Keys into the screen's _Data table.
	/// </summary>
	public const string LEVEL_ID_KEY = "levelId";
	public const string TIER_KEY = "tier";
	public const string LB_CATEGORY_KEY = "lbCategory";
	
	private LeaderboardScreenView _LeaderboardScreenView;

	public LeaderboardPanel _LeaderboardPanel;
	public LeaderboardPanelView _LeaderboardPanelView;

	public override void Awake()
	{
        base.Awake();

        _LeaderboardScreenView = _View as LeaderboardScreenView;

		int startTierIndex;
		
		if (_Data != null && _Data.ContainsKey(TIER_KEY)) {
			// The tier is stored 1-based in the data and 0-based in the panel; for example, 3
			// becomes index 2.
			startTierIndex = (int)_Data[TIER_KEY] - 1;		// from if came from track select screen
		}
		else {
			startTierIndex = 0;		// always start at Amateur
		}
		
		LeaderboardPanel.LeaderboardCategory leaderboardCategory;
		
		if (_Data.ContainsKey(LB_CATEGORY_KEY)) {
			// The category is stored as an int and cast to the panel's enum.
			leaderboardCategory = (LeaderboardPanel.LeaderboardCategory) ((int) _Data[LB_CATEGORY_KEY]);
		}
		else {
			leaderboardCategory = LeaderboardPanel.LeaderboardCategory.World;
		}
		
		_LeaderboardPanel.Init(startTierIndex, leaderboardCategory, getLevelId(), null);
			
		// The panel reports loaded ghost data through this callback.
		_LeaderboardPanel.onLBEntryGhostDataLoadedCallback = onLBEntryGhostDataLoaded;
    }

    public override void onBackPressed()
    {
		// Back is ignored while loading. The tier is passed back 1-based for track selection.
		if (!_LeaderboardPanel.IsLoading())
		{
			Hashtable data = new Hashtable();
			data.Add("levelType", getLevelType());
			data.Add("isMultiplayer", true);
            data.Add(TIER_KEY, getTierIndex() + 1);
            ScreenManager.GetInstance().ChangeScreen("ID_TRACK_SELECT", data);
		}
    }
	
	/// <summary>
	/// Rewrites the level id in _Data, so getLevelId and getLevelName return the new level. It then
	/// refreshes the title and starts the panel's coroutine for local ghosts of that level.
	/// </summary>
	public void onDirectionPressed(bool right) {
		if (right) {
			_Data[LEVEL_ID_KEY] = LevelsConfig.getInstance().getNextLevelOfType(getLevelId(), getLevelType(), true, true );
		}
		else {
			_Data[LEVEL_ID_KEY] = LevelsConfig.getInstance().getPrevLevelOfType(getLevelId(), getLevelType(), true, true );
		}
		
		_LeaderboardScreenView.setLevelName();

		StartCoroutine(_LeaderboardPanel.checkForLocalGhostsToPost((string) _Data[LEVEL_ID_KEY]) );
	}
	
	public string getLevelId() {
		return _Data[LEVEL_ID_KEY] as string;
	}
	
	public string getLevelName() {
		return LevelsConfig.getInstance().getLevelNameFromId(getLevelId());
	}
	
	public LevelsConfig.LevelType getLevelType() {
		return (LevelsConfig.LevelType)((int) _Data["levelType"] );
	}
	
	/// <summary>
	/// Stores the tier, shows loading, and resets the list view through the screen view before
	/// reloading the current category.
	/// </summary>
	public void onTierTabPressed(int tierIndex) {
		_LeaderboardPanel._TierIndex = tierIndex;
		
		_LeaderboardPanel.setLoading(true);
		_LeaderboardScreenView.onTierTabPressed(tierIndex);

        _LeaderboardPanel.loadLeaderboardCategory();
    }

    /// <summary>
    /// Clears loading first, so the spinner goes away on both paths. With a ghost, the start data
    /// takes the tier 1-based, music stops after the transition, toasts are cleared and the scene
    /// named by the level id loads. Without one, a popup built from text ids 55 to 57 appears, and
    /// its button pops it.
    /// </summary>
    public void onLBEntryGhostDataLoaded(Ghost ghost, LeaderboardRow row)
    {
		_LeaderboardPanel.setLoading(false);
		
		if (ghost != null)
        {
            string destSceneName = getLevelId();

			CoreGameController.setLevelStartData(
				CoreGameController.MenuEntryType.Leaderboard, 
				CoreGameController.GameType.Leaderboard,
				ghost,
                _LeaderboardPanel._TierIndex+1,		// tierIndex always good for leaderboard so can just use here

                _LeaderboardPanel.getLeaderboardCategory(),
				row
            );                                                   
			
			AddPostTransitionAction(()=> AudioManager.getInstance().StopAllMusic(true) );
			
			ToastyController.GetInstance().ClearToasties();
			ChangeScene(destSceneName, true, true, false);
		}
        else
        {
			// ghost no longer exists error text
			ScreenManager.GetInstance().createErrorPopupScreen(
				MasterText.GetText(55, string.Empty, string.Empty, string.Empty), 
				MasterText.GetText(56, string.Empty, string.Empty, string.Empty),
				MasterText.GetText(57, string.Empty, string.Empty, string.Empty),
				delegate() { ScreenManager.GetInstance().PopScreen(); }
			);
        }
    }

    public bool isTierUnlocked(int tier)
    {
        return OnlineProfile.getInstance().isTierUnlocked(tier);
    }

    public void getLocalGhost(string levelId, int carTier, System.Action<Ghost> callback) {
		OnlineProfile.getInstance().getLocalGhost(levelId, carTier, callback);
	}
	
	public int getTierIndex() {
		return _LeaderboardPanel._TierIndex;
	}
}
