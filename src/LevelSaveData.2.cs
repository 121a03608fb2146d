using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Per-level save record; ghost-posted flags and best times are stored per tier.
/// </summary>
[Serializable]
public class LevelSaveData {
	
	public bool _IsUnlocked;
	public bool _NewlyUnlocked; // To fanfare level unlock once
	public  Dictionary<int, bool> _PrevPostedGhosts; // tier -> posted?
	public  Dictionary<int, float> _BestTimes;
	public  bool _BasicLevelComplete; // Player has beaten a race in this level and received the basic ghost
	public  bool _AdvancedLevelComplete; // Player has beaten the advanced ghost in this level
	public  bool _NewlyAwardedBasic; // To fanfare column on area select map once
	public  bool _NewlyAwardedAdvanced; // To fanfare column on area select map once
	public  int _NumLevelStarts;
	public  int _NumLevelFinishes;
	public  int _NumPlaysBasic;
	public  int _NumPlaysAdvanced;
	public  int _NumPlaysQuickplay;
	public  int _NumPlaysMultiplayer;
	public  int _NumPlaysChallenge;
	
	public LevelSaveData() {
		_IsUnlocked = false;
		_NewlyUnlocked = false;
		_PrevPostedGhosts = new Dictionary<int, bool>();
		_BestTimes = new Dictionary<int, float>();
		_BasicLevelComplete = false;
		_AdvancedLevelComplete = false;
		_NewlyAwardedBasic = false;
		_NewlyAwardedAdvanced = false;
		
		_NumLevelStarts = 0;
		_NumLevelFinishes = 0;
		_NumPlaysBasic = 0;
		_NumPlaysAdvanced = 0;
		_NumPlaysQuickplay = 0;
		_NumPlaysMultiplayer = 0;
		_NumPlaysChallenge = 0;
		
	}
	
	public void setPrevPostGhost (int tier, bool posted) {
		_PrevPostedGhosts[tier] = posted;
	}
	
	public bool havePrevPostedGhost (int tier) {
		
		// Tiers never set count as not posted.
		if (_PrevPostedGhosts.ContainsKey(tier)) {
			return _PrevPostedGhosts[tier];
		}
		return false;
	}

	public void setBestTime (int tier, float time) {
		_BestTimes[tier] = time;
	}
	
	/// <summary>
	/// Returns 0 for a tier with no time, so a stored time of 0 looks the same as no time.
	/// </summary>
	public float getBestTime (int tier) {
		if (_BestTimes.ContainsKey(tier)) {
			return _BestTimes[tier];
		}
		return 0.0f;
	}
	
	public bool hasBestTime() {
		return (_BestTimes.Keys.Count > 0);
	}
	
	/// <summary>
	/// Depends only on the start count, not on whether the level was finished.
	/// </summary>
	public bool hasBeenPlayed () {		
		return _NumLevelStarts > 0;
				
		
	}
}
