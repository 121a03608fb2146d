using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Builds analytics events from the current profile, car and level state and forwards them to
/// AnalyticsService. Lazily created singleton with no locking, so it is meant to be used from the
/// main thread.
/// </summary>
public partial class Analytics {
	/// <summary>
	/// Caps the per-level funnel events in levelStart: only levels whose index is below this get a
	/// level-specific event name.
	/// </summary>
	public const int NUM_FUNNEL_LEVELS = 20; // Solo level fuctions are only called for first N levels
	
	private static Analytics _INSTANCE;
	private Analytics () {
	}
	
	/// <summary>
	/// Creates the instance on first call; later calls return the same object.
	/// </summary>
	public static Analytics getInstance () {
		if (_INSTANCE == null) {
			_INSTANCE = new Analytics ();
		}
		
		return _INSTANCE;
	}
	
	public void firstPlayPressed() {
		AnalyticsService.GetInstance().LogEvent("FirstPlayPressed");
	}
	
	public void rateGame (string status) {
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		parameters.Add("status", status);
		// Each lookup runs at call time, so the event records the state at the moment of the call,
		// not the state when the screen opened.
		parameters.Add("HighestCarUnlocked", CarConfig.getInstance().GetHighestUnLockedCarId());
		parameters.Add("HighestLevelCompleted", LevelsConfig.getInstance().getHighestLevelCompleted());
		parameters.Add("DaysSinceInstall", OnlineProfile.getInstance().getDaysSinceInstall().ToString());
		AnalyticsService.GetInstance().LogEvent("rateGame", parameters);	
	}


	
	/// <summary>
	/// Called by CurrencyController for positive deltas only; amount is always above zero from
	/// there.
	/// </summary>
	public void currencyEarned (int amount, CurrencyController.CurrencyType type) {
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		parameters.Add("amount", amount.ToString());
		parameters.Add("type", type.ToString());
		AnalyticsService.GetInstance().LogEvent("currencyEarned", parameters);


	}
	
	/// <summary>
	/// Called with the absolute value of a negative delta, so amount is positive here too.
	/// </summary>
	public void currencySpent (int amount, CurrencyController.CurrencyType type) {
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		parameters.Add("amount", amount.ToString());
		parameters.Add("type", type.ToString());
		AnalyticsService.GetInstance().LogEvent("currencySpent", parameters);
		
		
	}
	
	public void loginShow (string fromScreen) {
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		parameters.Add("Origin", fromScreen);
		parameters.Add("HighestCarUnlocked", CarConfig.getInstance().GetHighestUnLockedCarId());
		parameters.Add("HighestLevelCompleted", LevelsConfig.getInstance().getHighestLevelCompleted());
		parameters.Add("DaysSinceInstall", OnlineProfile.getInstance().getDaysSinceInstall().ToString());
		AnalyticsService.GetInstance().LogEvent("loginShow", parameters);
		
		
	}
	
	public void loginInit (string fromScreen, string socialPlatform) {
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		parameters.Add("Origin", fromScreen);
		parameters.Add("SocialPlatform", socialPlatform );
		parameters.Add("HighestCarUnlocked", CarConfig.getInstance().GetHighestUnLockedCarId());
		parameters.Add("HighestLevelCompleted", LevelsConfig.getInstance().getHighestLevelCompleted());
		parameters.Add("DaysSinceInstall", OnlineProfile.getInstance().getDaysSinceInstall().ToString());
		AnalyticsService.GetInstance().LogEvent("loginInit", parameters);
		
		
	}
	
	public void loginComplete (string fromScreen, string socialPlatform) {
		Dictionary<string, string> parameters = new Dictionary<string, string>();	
		parameters.Add("Origin", fromScreen);
		parameters.Add("SocialPlatform", socialPlatform);
		parameters.Add("HighestCarUnlocked", CarConfig.getInstance().GetHighestUnLockedCarId());
		parameters.Add("HighestLevelCompleted", LevelsConfig.getInstance().getHighestLevelCompleted());
		parameters.Add("DaysSinceInstall", OnlineProfile.getInstance().getDaysSinceInstall().ToString());
		AnalyticsService.GetInstance().LogEvent("loginComplete", parameters);
		
		
	}
	
	/** Car/Skin/Upgrades **/
	
	public void carUnlockedMission (string carId) {
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		parameters.Add("HighestLevelCompleted", LevelsConfig.getInstance().getHighestLevelCompleted());
		parameters.Add("CoinBalance", CurrencyController.getInstance().getSoftCurrency().ToString());
		parameters.Add("DaysSinceInstall", OnlineProfile.getInstance().getDaysSinceInstall().ToString());
		parameters.Add("CarId", carId);
		AnalyticsService.GetInstance().LogEvent("CarUnlockedMission", parameters);
		
		
	}
	
	public void carUnlockedPurchase (string carId) {
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		parameters.Add("HighestLevelCompleted", LevelsConfig.getInstance().getHighestLevelCompleted());
		parameters.Add("CoinBalance", CurrencyController.getInstance().getSoftCurrency().ToString());
		parameters.Add("DaysSinceInstall", OnlineProfile.getInstance().getDaysSinceInstall().ToString());
		parameters.Add("CarId", carId);
		AnalyticsService.GetInstance().LogEvent("CarUnlockedPurchase", parameters);
		
		
	}
	
	public void skinPurchase (CarConfig.SkinIds skinId) {	
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		parameters.Add("HighestLevelCompleted", LevelsConfig.getInstance().getHighestLevelCompleted());
		parameters.Add("HighestCarUnlocked", CarConfig.getInstance().GetHighestUnLockedCarId());
		parameters.Add("CoinBalance", CurrencyController.getInstance().getSoftCurrency().ToString());
		parameters.Add("DaysSinceInstall", OnlineProfile.getInstance().getDaysSinceInstall().ToString());
		parameters.Add("SkinId", skinId.ToString());
		AnalyticsService.GetInstance().LogEvent("SkinPurchase", parameters);

	}
	
	public void upgradePurchased (string upgradeId, string carId) {
		Dictionary<string, string> parameters = new Dictionary<string, string>();		
		parameters.Add("UpgradeId", upgradeId);
		parameters.Add("CarId", carId);		
		AnalyticsService.GetInstance().LogEvent("UpgradePurchase", parameters);		
	}
	
	public void missionComplete (string missionId, string carId) {
		Dictionary<string, string> parameters = new Dictionary<string, string>();		
		parameters.Add("MissionId", missionId);
		parameters.Add("CarId", carId);		
		AnalyticsService.GetInstance().LogEvent("MissionComplete", parameters);		
	}
	
	
	/** IAP **/
	public void shopOpened (string origin, Hashtable prevScreenData) {
		// Derive correct origin from previous screen & data
		if (origin == "ID_AREA_SELECT" || 
				origin == "ID_TRACK_SELECT" ) {
			// Throws if prevScreenData is null or lacks an "isMultiplayer" entry, or if that entry
			// is not a bool; callers from these two screens must supply it.
			bool isMultiplayer = (bool) prevScreenData["isMultiplayer"];		
			// Splits the two select screens into separate origins, e.g. "ID_TRACK_SELECT" becomes
			// "ID_TRACK_SELECT_MULTIPLAYER".
			if (isMultiplayer) {
				origin += "_MULTIPLAYER";
			} else {
				origin += "_SINGLEPLAYER";
			}
			
		}
		
		Dictionary<string, string> parameters = new Dictionary<string, string>();		
		parameters.Add("CoinBalance", CurrencyController.getInstance().getSoftCurrency().ToString());
		parameters.Add("Origin", origin); 
		AnalyticsService.GetInstance().LogEvent("ShopOpened", parameters);		
	}
	
	public void iapInit (ShopItemData shopItemData, bool fromUpsellScreen) {
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		parameters.Add("ItemId", shopItemData._Id);
		parameters.Add("HighestCarUnlocked", CarConfig.getInstance().GetHighestUnLockedCarId());
		parameters.Add("HighestLevelCompleted", LevelsConfig.getInstance().getHighestLevelCompleted());
		parameters.Add("CoinBalance", CurrencyController.getInstance().getSoftCurrency().ToString());
		parameters.Add("DaysSinceInstall", OnlineProfile.getInstance().getDaysSinceInstall().ToString());
		parameters.Add("FromUpsellScreen", fromUpsellScreen.ToString());
		// The count is read before the purchase is recorded, so zero means this would be the first
		// purchase of this item.
		int numPurchases = OnlineProfile.getInstance().getNumPurchases(shopItemData._Id);
		parameters.Add("FirstPurchase", (numPurchases == 0).ToString());
		parameters.Add("NumPurchases", numPurchases.ToString());
		AnalyticsService.GetInstance().LogEvent("IAPInit", parameters);
	}
	
	public void iapComplete (ShopItemData shopItemData, string receipt, string receiptSignature, bool fromUpsellScreen) {
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		parameters.Add("ItemId", shopItemData._Id);
		parameters.Add("HighestCarUnlocked", CarConfig.getInstance().GetHighestUnLockedCarId());
		parameters.Add("HighestLevelCompleted", LevelsConfig.getInstance().getHighestLevelCompleted());
		parameters.Add("CoinBalance", CurrencyController.getInstance().getSoftCurrency().ToString());
		parameters.Add("DaysSinceInstall", OnlineProfile.getInstance().getDaysSinceInstall().ToString());
		parameters.Add("FromUpsellScreen", fromUpsellScreen.ToString());
		// FirstPurchase stays correct only if the purchase count has not been incremented before
		// this call.
		int numPurchases = OnlineProfile.getInstance().getNumPurchases(shopItemData._Id);
		parameters.Add("FirstPurchase", (numPurchases == 0).ToString());
		parameters.Add("NumPurchases", numPurchases.ToString());
		AnalyticsService.GetInstance().LogEvent("IAPComplete", parameters);
		
		// Track all IAP events as purchase events
		AnalyticsService.GetInstance().LogGAPurchaseEvent(shopItemData.getCurrencyCode(), (int) (shopItemData._Price * 100), "coinpack", shopItemData._Id, "cart", receipt, receiptSignature);
		
		// Track dollar purchases with MAT
				AnalyticsService.GetInstance().LogMATPurchaseEvent(shopItemData.getCurrencyCode(), shopItemData._Id, shopItemData._Price, receipt, receiptSignature);

	}
	
	public void iapFail (ShopItemData shopItemData, bool fromUpsellScreen) {
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		parameters.Add("ItemId", shopItemData._Id);
		parameters.Add("HighestCarUnlocked", CarConfig.getInstance().GetHighestUnLockedCarId());
		parameters.Add("HighestLevelCompleted", LevelsConfig.getInstance().getHighestLevelCompleted());
		parameters.Add("CoinBalance", CurrencyController.getInstance().getSoftCurrency().ToString());
		parameters.Add("DaysSinceInstall", OnlineProfile.getInstance().getDaysSinceInstall().ToString());
		parameters.Add("FromUpsellScreen", fromUpsellScreen.ToString());
		int numPurchases = OnlineProfile.getInstance().getNumPurchases(shopItemData._Id);
		parameters.Add("FirstPurchase", (numPurchases == 0).ToString());
		parameters.Add("NumPurchases", numPurchases.ToString());
		AnalyticsService.GetInstance().LogEvent("IAPFailed", parameters);
	}
	
	public void iapCancel (ShopItemData shopItemData) {
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		parameters.Add("ItemId", shopItemData._Id);
		parameters.Add("HighestCarUnlocked", CarConfig.getInstance().GetHighestUnLockedCarId());
		parameters.Add("HighestLevelCompleted", LevelsConfig.getInstance().getHighestLevelCompleted());
		parameters.Add("CoinBalance", CurrencyController.getInstance().getSoftCurrency().ToString());
		parameters.Add("DaysSinceInstall", OnlineProfile.getInstance().getDaysSinceInstall().ToString());
		int numPurchases = OnlineProfile.getInstance().getNumPurchases(shopItemData._Id);
		parameters.Add("FirstPurchase", (numPurchases == 0).ToString());
		parameters.Add("NumPurchases", numPurchases.ToString());
		AnalyticsService.GetInstance().LogEvent("IAPCancelled", parameters);
		
	}
	
	public void iapHack () {
				
	}
	
	public void maxCarSpecialOfferShown (ShopItemData offerData, CarData carData) {
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		parameters.Add("ItemId", offerData._Id);
		parameters.Add("CarId", carData._CarID);
		parameters.Add("CoinBalance", CurrencyController.getInstance().getSoftCurrency().ToString());
		parameters.Add("DaysSinceInstall", OnlineProfile.getInstance().getDaysSinceInstall().ToString());
		AnalyticsService.GetInstance().LogEvent("MaxCarSpecialOfferShown", parameters);
	}
	
	public void maxCarSpecialOfferClicked (ShopItemData offerData, CarData carData) {
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		parameters.Add("ItemId", offerData._Id);
		parameters.Add("CarId", carData._CarID);
		parameters.Add("CoinBalance", CurrencyController.getInstance().getSoftCurrency().ToString());
		parameters.Add("DaysSinceInstall", OnlineProfile.getInstance().getDaysSinceInstall().ToString());
		AnalyticsService.GetInstance().LogEvent("MaxCarSpecialOfferClicked", parameters);
		
		}
	
	
	/** Rewarded Video **/
	
	public void rewardVideoInit (string origin, EconomyConfig.RewardType rewardType) {
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		parameters.Add("Origin", origin);
		parameters.Add("DaysSinceInstall", OnlineProfile.getInstance().getDaysSinceInstall().ToString());
		parameters.Add("ViewCountTotal", OnlineProfile.getInstance().getNumVideoAdsWatched().ToString() );
		parameters.Add("RewardType", rewardType.ToString());
		
		AnalyticsService.GetInstance().LogEvent("RewardVideoInit", parameters);
		 
		
		
	}
	
	public void rewardVideoComplete (string origin, EconomyConfig.RewardType rewardType) {
		
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		parameters.Add("Origin", origin);
		parameters.Add("DaysSinceInstall", OnlineProfile.getInstance().getDaysSinceInstall().ToString());
		parameters.Add("ViewCountTotal", OnlineProfile.getInstance().getNumVideoAdsWatched().ToString() );
		parameters.Add("RewardType", rewardType.ToString());
		
		AnalyticsService.GetInstance().LogEvent("RewardVideoComplete", parameters);		
		
	}
	
	
	public void promoAdOfferButtonShown (string levelId) {
		
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		parameters.Add("LevelId", levelId);
		parameters.Add("AgentOfferStyle", AdConfig._AgentOfferStyle.ToString());
		
		AnalyticsService.GetInstance().LogEvent("PromoAdOfferButtonShown", parameters);
				
	}
	
		public void promoAdOfferButtonClicked (string levelId, EconomyConfig.RewardType rewardType) {
		
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		parameters.Add("LevelId", levelId);
		parameters.Add("RewardType", rewardType.ToString());		
		parameters.Add("AgentOfferStyle", AdConfig._AgentOfferStyle.ToString());
		
		AnalyticsService.GetInstance().LogEvent("PromoAdOfferButtonClicked", parameters);
				
	}
	
	
	
	/** Single player **/
	
	public void levelPassedBasic (LevelEndData levelEndData) {
		
		// Basic analytics
		string carId = levelEndData._CarData._CarID;
			
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		parameters.Add("LevelId", levelEndData._LevelId);
		parameters.Add("CarId", carId);
		parameters.Add("SkinId", OnlineProfile.getInstance().getSkinId(carId).ToString());
		// Leaves out the win bonus, e.g. 150 earned with a 50 bonus reports 100.
		parameters.Add("CoinsEarnedNoBonus", (levelEndData._CurrencyEarned - levelEndData._WinCoinBonusAmout).ToString());
		parameters.Add("DaysSinceInstall", OnlineProfile.getInstance().getDaysSinceInstall().ToString());
		parameters.Add("NumLevelStarts", OnlineProfile.getInstance().getNumLevelStarts(levelEndData._LevelId).ToString() );
		parameters.Add("NumLevelFinishes", OnlineProfile.getInstance().getNumLevelFinishes(levelEndData._LevelId).ToString() );
		
		// With time bucket
		float timeDiff = levelEndData.getTimeForGhostType(GhostController.GhostType.Basic) - levelEndData._MyTime;
		// Rounds to the nearest half unit: a diff of 1.3 gives 2.6, which rounds to 3, then 1.5.
		float timeBucket = 0.5f * Mathf.Round (2 * timeDiff);
		parameters.Add("TimeBucket", timeBucket.ToString());
		
		AnalyticsService.GetInstance().LogEvent("LevelPassedBasic", parameters);
		
	}
	
	public void levelPassedAdvanced (LevelEndData levelEndData, bool isFirstAdvancedLevelComplete) {
		
		// Basic analytics
		string carId = levelEndData._CarData._CarID;
			
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		parameters.Add("LevelId", levelEndData._LevelId);
		parameters.Add("CarId", carId);
		parameters.Add("SkinId", OnlineProfile.getInstance().getSkinId(carId).ToString());
		parameters.Add("CoinsEarnedNoBonus", (levelEndData._CurrencyEarned - levelEndData._WinCoinBonusAmout).ToString());
		parameters.Add("DaysSinceInstall", OnlineProfile.getInstance().getDaysSinceInstall().ToString());
		parameters.Add("NumLevelStarts", OnlineProfile.getInstance().getNumLevelStarts(levelEndData._LevelId).ToString() );
		parameters.Add("NumLevelFinishes", OnlineProfile.getInstance().getNumLevelFinishes(levelEndData._LevelId).ToString() );

		// This call gets the dictionary before TimeBucket is added; the first-time event below
		// reuses and extends the same dictionary.
		AnalyticsService.GetInstance().LogEvent("LevelPassedAdvanced", parameters);
		
		Debug.Log("ANALYTICS FIRST PASS: " + isFirstAdvancedLevelComplete);
		if (isFirstAdvancedLevelComplete) {
			// Track events for first time the player finishes an advanced level
			
					
			// With time bucket
			float timeDiff = levelEndData.getTimeForGhostType(GhostController.GhostType.Advanced) - levelEndData._MyTime;
			float timeBucket = 0.5f * Mathf.Round (2 * timeDiff);
			// Adding TimeBucket here is safe because the dictionary has no such key yet; a second
			// Add with the same key would throw.
			parameters.Add("TimeBucket", timeBucket.ToString());			
				
			AnalyticsService.GetInstance().LogEvent("LevelPassedAdvancedFirstTime", parameters);
			
			
		}
	}
	
	// Level Start
	
	public void levelStart (string levelId, string carId) {
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		parameters.Add("DaysSinceInstall", OnlineProfile.getInstance().getDaysSinceInstall().ToString());
		parameters.Add("LevelId", levelId);
		parameters.Add("CarId", carId);	
		parameters.Add("SkinId", OnlineProfile.getInstance().getSkinId(carId).ToString());
		parameters.Add("CoinBalance", CurrencyController.getInstance().getSoftCurrency().ToString());
		
		// If the level is already complete, the next run is against the advanced ghost.
		if (OnlineProfile.getInstance().hasCompletedLevel(false, levelId)) {
			parameters.Add("GhostType", "Advanced");
		} else {
			parameters.Add("GhostType", "Basic");
		}
		
		AnalyticsService.GetInstance().LogEvent("LevelStartSinglePlayer", parameters);
		
		
		// Level-specific funnel events if it's within the first few levels
		int levelIndex = LevelsConfig.getInstance().getLevelIndexFromId(levelId, false);
		// Also true for a negative index, so a level the lookup cannot find could still get a
		// funnel event.
		if (levelIndex < NUM_FUNNEL_LEVELS) {
			// Event name includes the level id, e.g. "LevelStartSinglePlayer_" followed by the id.
			AnalyticsService.GetInstance().LogEvent("LevelStartSinglePlayer_" + levelId, parameters);
		}		
	}
	
	// Level End
	
	public void levelFail (LevelEndData levelEndData, bool advanced) {
	
		string carId = levelEndData._CarData._CarID;
			
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		
		parameters.Add("LevelId", levelEndData._LevelId);
		parameters.Add("CarId", carId);
		parameters.Add("SkinId", OnlineProfile.getInstance().getSkinId(carId).ToString());
		parameters.Add("CoinsEarnedNoBonus", (levelEndData._CurrencyEarned - levelEndData._WinCoinBonusAmout).ToString());
		parameters.Add("DaysSinceInstall", OnlineProfile.getInstance().getDaysSinceInstall().ToString());
		
		float ghostTime;
		if (advanced) {
			parameters.Add("GhostType", "Advanced");
			ghostTime = levelEndData.getTimeForGhostType(GhostController.GhostType.Advanced);
		} else {			
			parameters.Add("GhostType", "Basic");
			ghostTime = levelEndData.getTimeForGhostType(GhostController.GhostType.Basic);
		}
			
			// With time bucket
		float timeDiff = levelEndData._MyTime - ghostTime; // score exceeds level for fail
		float timeBucket = 0.5f * Mathf.Round (2 * timeDiff);
		parameters.Add("TimeBucket", timeBucket.ToString());
			  
		AnalyticsService.GetInstance().LogEvent("LevelFail", parameters);
		
	}
	
	public void levelRetryButton (string levelId, string carId, CoreGameController.GameType gameType) {
		
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		parameters.Add("LevelId", levelId);
		parameters.Add("CarId", carId);
		parameters.Add("SkinId", OnlineProfile.getInstance().getSkinId(carId).ToString());		
		parameters.Add("DaysSinceInstall", OnlineProfile.getInstance().getDaysSinceInstall().ToString());
		
		// Every game type other than EasyGhost is reported as Advanced.
		if (gameType == CoreGameController.GameType.EasyGhost) {	
			parameters.Add("GhostType", "Basic");
		} else {
			parameters.Add("GhostType", "Advanced");	
		}
		
		AnalyticsService.GetInstance().LogEvent("LevelRetryButton", parameters);		
	
	}
	
	
	/** Multiplayer **/
	
	public void levelStartMultiplayerLeaderboard (string levelId, string carId, int carTier, LeaderboardPanel.LeaderboardCategory lbCategory) {
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		parameters.Add("LevelId", levelId);
		parameters.Add("CarId", carId);	
		parameters.Add("SkinId", OnlineProfile.getInstance().getSkinId(carId).ToString());
		parameters.Add("CarTier", carTier.ToString());		
		parameters.Add("LeaderboardCategory", lbCategory.ToString());		
		
		AnalyticsService.GetInstance().LogEvent("levelStartMultiplayerLeaderboard", parameters);
		}
	
	/** Challenge **/
	
		public void levelStartChallengeLeaderboard (string levelId, string carId, int carTier) {
			
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		parameters.Add("LevelId", levelId);
		parameters.Add("CarId", carId);	
		parameters.Add("SkinId", OnlineProfile.getInstance().getSkinId(carId).ToString());
		parameters.Add("CarTier", carTier.ToString());		
		parameters.Add("NumLevelStarts", OnlineProfile.getInstance().getNumLevelStarts(levelId).ToString() );
		parameters.Add("NumLevelFinishes", OnlineProfile.getInstance().getNumLevelFinishes(levelId).ToString() );
			
		AnalyticsService.GetInstance().LogEvent("levelStartChallengeLeaderboard", parameters);
		}

	
	/** Quickplay **/
	
	public void quickplayLevelStart () {
		Dictionary<string, string> parameters = new Dictionary<string, string>();		
		parameters.Add("HighestLevelCompleted", LevelsConfig.getInstance().getHighestLevelCompleted());
		parameters.Add("DaysSinceInstall", OnlineProfile.getInstance().getDaysSinceInstall().ToString());
		
		AnalyticsService.GetInstance().LogEvent("levelStartQuickplay", parameters);
	}
	
	public void challengeShown (string levelId, int carTier) {
		
		string carId = OnlineProfile.getInstance().getSelectedCarId();
		Dictionary<string, string> parameters = new Dictionary<string, string>();		
		parameters.Add("LevelId", levelId);
		parameters.Add("CarTier", carTier.ToString());
		parameters.Add("CarId", carId);
		parameters.Add("SkinId", OnlineProfile.getInstance().getSkinId(carId).ToString());
		parameters.Add("HighestLevelCompleted", LevelsConfig.getInstance().getHighestLevelCompleted());
		parameters.Add("DaysSinceInstall", OnlineProfile.getInstance().getDaysSinceInstall().ToString());
		
		AnalyticsService.GetInstance().LogEvent("challengeShown", parameters);
	}
	
	public void challengeClicked (string levelId, int carTier) {
		string carId = OnlineProfile.getInstance().getSelectedCarId();
		Dictionary<string, string> parameters = new Dictionary<string, string>();		
		parameters.Add("LevelId", levelId);
		parameters.Add("CarTier", carTier.ToString());
		parameters.Add("CarId", carId);
		parameters.Add("SkinId", OnlineProfile.getInstance().getSkinId(carId).ToString());
		parameters.Add("HighestLevelCompleted", LevelsConfig.getInstance().getHighestLevelCompleted());
		parameters.Add("DaysSinceInstall", OnlineProfile.getInstance().getDaysSinceInstall().ToString());
		
		AnalyticsService.GetInstance().LogEvent("challengeClicked", parameters);
	}
	
	public void challengeLoadGhostFail (string levelId, int carTier) {
		string carId = OnlineProfile.getInstance().getSelectedCarId();
		Dictionary<string, string> parameters = new Dictionary<string, string>();		
		parameters.Add("LevelId", levelId);
		parameters.Add("CarTier", carTier.ToString());
		parameters.Add("CarId", carId);
		parameters.Add("SkinId", OnlineProfile.getInstance().getSkinId(carId).ToString());
		parameters.Add("HighestLevelCompleted", LevelsConfig.getInstance().getHighestLevelCompleted());
		parameters.Add("DaysSinceInstall", OnlineProfile.getInstance().getDaysSinceInstall().ToString());
		
		AnalyticsService.GetInstance().LogEvent("challengeLoadGhostFail", parameters);
	}
	
	/** Share **/
	
	public void shareButtonInit (LevelEndData levelEndData){
		
		Dictionary<string, string> parameters = new Dictionary<string, string>();	
		parameters.Add("LevelId", levelEndData._LevelId);
		parameters.Add("DaysSinceInstall", OnlineProfile.getInstance().getDaysSinceInstall().ToString());
		parameters.Add("ScreenshotEvent", CoreGameController.getInstance()._ScreenshotController._LastScreenshotEvent);
		
		AnalyticsService.GetInstance().LogEvent("shareClickedInShareScreen", parameters);
		 
	}
	
	public void sharePanelClicked (LevelEndData levelEndData) {		
		
		Dictionary<string, string> parameters = new Dictionary<string, string>();	
		parameters.Add("LevelId", levelEndData._LevelId);
		parameters.Add("DaysSinceInstall", OnlineProfile.getInstance().getDaysSinceInstall().ToString());
		parameters.Add("ScreenshotEvent", CoreGameController.getInstance()._ScreenshotController._LastScreenshotEvent);
		
		// Only the two ghost modes count as single player; every other game type is logged as
		// multiplayer.
		if (levelEndData._GameType == CoreGameController.GameType.EasyGhost || levelEndData._GameType == CoreGameController.GameType.HardGhost) {
			AnalyticsService.GetInstance().LogEvent("shareButtonInitSinglePlayer", parameters);
		} else {
			AnalyticsService.GetInstance().LogEvent("shareButtonInitMultiPlayer", parameters);
		}
	}
	
	public void shareButtonComplete () {
		
	}
	
	public void shareButtonCancel () {
	}
	
	/** Invite **/
	
	public void inviteClicked () {
		
		Dictionary<string,string> parameters = new Dictionary<string, string>();
		parameters.Add("HighestCarUnlocked", CarConfig.getInstance().GetHighestUnLockedCarId());
		parameters.Add("HighestLevelCompleted", LevelsConfig.getInstance().getHighestLevelCompleted());
		parameters.Add("DaysSinceInstall", OnlineProfile.getInstance().getDaysSinceInstall().ToString());

		AnalyticsService.GetInstance().LogEvent("inviteClicked", parameters);
	}
	
	/** Splash Screen **/
	
	public void splashScreenAwake() {
		AnalyticsService.GetInstance().LogEvent("splashScreenAwake");
	}
	
	public void launchLoadingTime(double time, bool firstLaunch) {
		Dictionary<string,string> parameters = new Dictionary<string, string>();
		parameters.Add("firstLaunch", firstLaunch.ToString());
		// Truncates toward zero, so 3.9 becomes 3.
		parameters.Add("time", ((int) time).ToString());
	
		AnalyticsService.GetInstance().LogEvent("launchLoadingTimeBucketed", parameters);
		
		// Reset load tracking
		SplashScreen._LoadingStartTime = -1.0;
		SplashScreen._FirstLaunch = false;
		
	}

}
