/*
 * Turns gameplay, shop, ad, social and launch actions into named analytics events. Each event's
 * parameters are a string-to-string dictionary passed to AnalyticsService.GetInstance().LogEvent.
 * One instance is created on first use of getInstance and then shared. Each public method is an
 * independent call that reads player context at call time from the CarConfig, LevelsConfig,
 * OnlineProfile and CurrencyController singletons, so logged values reflect the moment of the
 * call. Apart from logging, the only state changed is two SplashScreen static fields reset by
 * launchLoadingTime, and iapComplete also forwards price and receipt data to two purchase-specific
 * logging calls.
 */
using System.Collections.Generic;

public class Analytics
{
    /// <summary>
    /// Levels whose index from LevelsConfig.getLevelIndexFromId is below this value get a second,
    /// per-level start event in levelStart; for example, index 19 qualifies and index 20 does not.
    /// </summary>
    public const int NUM_FUNNEL_LEVELS = 20;

    /// <summary>
    /// Stays null until the first getInstance call creates the shared instance.
    /// </summary>
    private static Analytics _INSTANCE;

    /// <summary>
    /// Private, so instances come only from getInstance.
    /// </summary>
    private Analytics()
    {
    }

    /// <summary>
    /// Builds the instance on the first call and returns that same object on every later call.
    /// </summary>
    public static Analytics getInstance()
    {
        if (_INSTANCE == null)
        {
            _INSTANCE = new Analytics();
        }

        return _INSTANCE;
    }

    public void firstPlayPressed()
    {
        // Uses the LogEvent overload that takes only an event name, so this event carries no
        // parameters.
        AnalyticsService.GetInstance().LogEvent("FirstPlayPressed");
    }

    /// <summary>
    /// status is logged as passed. The other three fields are the same player-context snapshot used
    /// by the login and invite events.
    /// </summary>
    public void rateGame(string status)
    {
        // Every key is added exactly once. Dictionary.Add throws ArgumentException on a repeated
        // key, so adding a key twice here would stop the event from being logged.
        Dictionary<string, string> eventData = new Dictionary<string, string>();
        eventData.Add("status", status);
        eventData.Add("HighestCarUnlocked", CarConfig.getInstance().GetHighestUnLockedCarId());
        eventData.Add("HighestLevelCompleted", LevelsConfig.getInstance().getHighestLevelCompleted());
        // Every parameter value must be a string, so numeric context such as days since install is
        // converted with ToString.
        eventData.Add("DaysSinceInstall", OnlineProfile.getInstance().getDaysSinceInstall().ToString());

        AnalyticsService.GetInstance().LogEvent("rateGame", eventData);
    }

    /// <summary>
    /// Reached from CurrencyController.incCurrencyDisplayUnits only for positive changes. The
    /// amount is the requested change as passed in.
    /// </summary>
    public void currencyEarned(int amount, CurrencyController.CurrencyType type)
    {
        Dictionary<string, string> eventData = new Dictionary<string, string>();
        eventData.Add("amount", amount.ToString());
        // type.ToString() gives the enum member name, such as Race or IAP, so renaming a
        // CurrencyType member changes the logged value.
        eventData.Add("type", type.ToString());

        AnalyticsService.GetInstance().LogEvent("currencyEarned", eventData);
    }

    /// <summary>
    /// Through incCurrencyDisplayUnits this receives the absolute value of a negative change, so
    /// the amount is positive. A change of -80 logs 80 even when the balance held only 50 and is
    /// clamped to 0.
    /// </summary>
    public void currencySpent(int amount, CurrencyController.CurrencyType type)
    {
        Dictionary<string, string> eventData = new Dictionary<string, string>();
        eventData.Add("amount", amount.ToString());
        eventData.Add("type", type.ToString());

        AnalyticsService.GetInstance().LogEvent("currencySpent", eventData);
    }

    /// <summary>
    /// The three login events share the Origin key, and loginInit and loginComplete also share
    /// SocialPlatform, so the shown, started and completed stages carry matching fields.
    /// </summary>
    public void loginShow(string fromScreen)
    {
        Dictionary<string, string> eventData = new Dictionary<string, string>();
        eventData.Add("Origin", fromScreen);
        eventData.Add("HighestCarUnlocked", CarConfig.getInstance().GetHighestUnLockedCarId());
        eventData.Add("HighestLevelCompleted", LevelsConfig.getInstance().getHighestLevelCompleted());
        eventData.Add("DaysSinceInstall", OnlineProfile.getInstance().getDaysSinceInstall().ToString());

        AnalyticsService.GetInstance().LogEvent("loginShow", eventData);
    }

    public void loginInit(string fromScreen, string socialPlatform)
    {
        Dictionary<string, string> eventData = new Dictionary<string, string>();
        eventData.Add("Origin", fromScreen);
        eventData.Add("SocialPlatform", socialPlatform);
        eventData.Add("HighestCarUnlocked", CarConfig.getInstance().GetHighestUnLockedCarId());
        eventData.Add("HighestLevelCompleted", LevelsConfig.getInstance().getHighestLevelCompleted());
        eventData.Add("DaysSinceInstall", OnlineProfile.getInstance().getDaysSinceInstall().ToString());

        AnalyticsService.GetInstance().LogEvent("loginInit", eventData);
    }

    public void loginComplete(string fromScreen, string socialPlatform)
    {
        Dictionary<string, string> eventData = new Dictionary<string, string>();
        eventData.Add("Origin", fromScreen);
        eventData.Add("SocialPlatform", socialPlatform);
        eventData.Add("HighestCarUnlocked", CarConfig.getInstance().GetHighestUnLockedCarId());
        eventData.Add("HighestLevelCompleted", LevelsConfig.getInstance().getHighestLevelCompleted());
        eventData.Add("DaysSinceInstall", OnlineProfile.getInstance().getDaysSinceInstall().ToString());

        AnalyticsService.GetInstance().LogEvent("loginComplete", eventData);
    }

    /// <summary>
    /// Carries the same payload as carUnlockedPurchase; the two differ only in event name.
    /// </summary>
    public void carUnlockedMission(string carId)
    {
        Dictionary<string, string> eventData = new Dictionary<string, string>();
        eventData.Add("HighestLevelCompleted", LevelsConfig.getInstance().getHighestLevelCompleted());
        // CoinBalance, here and in the other events, is whatever
        // CurrencyController.getSoftCurrency returns, not the controller's cached field or the
        // profile value.
        eventData.Add("CoinBalance", CurrencyController.getInstance().getSoftCurrency().ToString());
        eventData.Add("DaysSinceInstall", OnlineProfile.getInstance().getDaysSinceInstall().ToString());
        eventData.Add("CarId", carId);

        AnalyticsService.GetInstance().LogEvent("CarUnlockedMission", eventData);
    }

    public void carUnlockedPurchase(string carId)
    {
        Dictionary<string, string> eventData = new Dictionary<string, string>();
        eventData.Add("HighestLevelCompleted", LevelsConfig.getInstance().getHighestLevelCompleted());
        eventData.Add("CoinBalance", CurrencyController.getInstance().getSoftCurrency().ToString());
        eventData.Add("DaysSinceInstall", OnlineProfile.getInstance().getDaysSinceInstall().ToString());
        eventData.Add("CarId", carId);

        AnalyticsService.GetInstance().LogEvent("CarUnlockedPurchase", eventData);
    }

    public void skinPurchase(CarConfig.SkinIds skinId)
    {
        Dictionary<string, string> eventData = new Dictionary<string, string>();
        eventData.Add("HighestLevelCompleted", LevelsConfig.getInstance().getHighestLevelCompleted());
        eventData.Add("HighestCarUnlocked", CarConfig.getInstance().GetHighestUnLockedCarId());
        eventData.Add("CoinBalance", CurrencyController.getInstance().getSoftCurrency().ToString());
        eventData.Add("DaysSinceInstall", OnlineProfile.getInstance().getDaysSinceInstall().ToString());
        // skinId is logged by its enum member name.
        eventData.Add("SkinId", skinId.ToString());

        AnalyticsService.GetInstance().LogEvent("SkinPurchase", eventData);
    }

    public void upgradePurchased(string upgradeId, string carId)
    {
        Dictionary<string, string> eventData = new Dictionary<string, string>();
        eventData.Add("UpgradeId", upgradeId);
        eventData.Add("CarId", carId);

        AnalyticsService.GetInstance().LogEvent("UpgradePurchase", eventData);
    }

    public void missionComplete(string missionId, string carId)
    {
        Dictionary<string, string> eventData = new Dictionary<string, string>();
        eventData.Add("MissionId", missionId);
        eventData.Add("CarId", carId);

        AnalyticsService.GetInstance().LogEvent("MissionComplete", eventData);
    }

    /// <summary>
    /// Only ID_AREA_SELECT and ID_TRACK_SELECT are split by play mode. For example, ID_TRACK_SELECT
    /// with isMultiplayer true is logged as ID_TRACK_SELECT_MULTIPLAYER; any other origin passes
    /// through unchanged.
    /// </summary>
    public void shopOpened(string origin, System.Collections.Hashtable prevScreenData)
    {
        if ((origin == "ID_AREA_SELECT") ||
            (origin == "ID_TRACK_SELECT"))
        {
            // For these two origins, prevScreenData must be non-null and hold a boxed bool under
            // isMultiplayer. A missing key returns null from the Hashtable, and unboxing null or a
            // non-bool value throws, so ShopOpened would not be logged.
            bool multiPlay = (bool)prevScreenData["isMultiplayer"];
            if (multiPlay)
            {
                origin += "_MULTIPLAYER";
            }
            else
            {
                origin += "_SINGLEPLAYER";
            }
        }

        Dictionary<string, string> eventData = new Dictionary<string, string>();
        eventData.Add("CoinBalance", CurrencyController.getInstance().getSoftCurrency().ToString());
        eventData.Add("Origin", origin);

        AnalyticsService.GetInstance().LogEvent("ShopOpened", eventData);
    }

    /// <summary>
    /// Logs IAPInit. The item's purchase count comes from OnlineProfile.getNumPurchases at call
    /// time, and FirstPurchase is derived from that same count.
    /// </summary>
    public void iapInit(ShopItemData shopItemData, bool fromUpsellScreen)
    {
        Dictionary<string, string> eventData = new Dictionary<string, string>();
        eventData.Add("ItemId", shopItemData._Id);
        eventData.Add("HighestCarUnlocked", CarConfig.getInstance().GetHighestUnLockedCarId());
        eventData.Add("HighestLevelCompleted", LevelsConfig.getInstance().getHighestLevelCompleted());
        eventData.Add("CoinBalance", CurrencyController.getInstance().getSoftCurrency().ToString());
        eventData.Add("DaysSinceInstall", OnlineProfile.getInstance().getDaysSinceInstall().ToString());
        eventData.Add("FromUpsellScreen", fromUpsellScreen.ToString());
        int numPurchases = OnlineProfile.getInstance().getNumPurchases(shopItemData._Id);
        // bool.ToString gives True or False with a capital first letter; for example, a count of 0
        // logs FirstPurchase True and NumPurchases 0. FromUpsellScreen is formatted the same way.
        eventData.Add("FirstPurchase", (numPurchases == 0).ToString());
        eventData.Add("NumPurchases", numPurchases.ToString());

        AnalyticsService.GetInstance().LogEvent("IAPInit", eventData);
    }

    /// <summary>
    /// Logs the same payload as iapInit under IAPComplete, then passes price, item id and the
    /// receipt strings on to two more AnalyticsService purchase calls. The receipt values are only
    /// forwarded, never read here.
    /// </summary>
    public void iapComplete(ShopItemData shopItemData, string receipt, string receiptSignature, bool fromUpsellScreen)
    {
        Dictionary<string, string> eventData = new Dictionary<string, string>();
        eventData.Add("ItemId", shopItemData._Id);
        eventData.Add("HighestCarUnlocked", CarConfig.getInstance().GetHighestUnLockedCarId());
        eventData.Add("HighestLevelCompleted", LevelsConfig.getInstance().getHighestLevelCompleted());
        eventData.Add("CoinBalance", CurrencyController.getInstance().getSoftCurrency().ToString());
        eventData.Add("DaysSinceInstall", OnlineProfile.getInstance().getDaysSinceInstall().ToString());
        eventData.Add("FromUpsellScreen", fromUpsellScreen.ToString());
        int numPurchases = OnlineProfile.getInstance().getNumPurchases(shopItemData._Id);
        eventData.Add("FirstPurchase", (numPurchases == 0).ToString());
        eventData.Add("NumPurchases", numPurchases.ToString());

        AnalyticsService.GetInstance().LogEvent("IAPComplete", eventData);
        // This call takes the price as an integer number of hundredths. _Price * 100 is cast to
        // int, which drops any fraction; for example, 1.5 becomes 150. The item type coinpack and
        // cart label are fixed for every item.
        AnalyticsService.GetInstance().LogGAPurchaseEvent(
            shopItemData.getCurrencyCode(),
            (int)(shopItemData._Price * 100.0f),
            "coinpack",
            shopItemData._Id,
            "cart",
            receipt,
            receiptSignature);
        // This call receives _Price unconverted, as the float itself.
        AnalyticsService.GetInstance().LogMATPurchaseEvent(
            shopItemData.getCurrencyCode(),
            shopItemData._Id,
            shopItemData._Price,
            receipt,
            receiptSignature);
    }

    /// <summary>
    /// Same payload and field order as iapInit, logged under IAPFailed.
    /// </summary>
    public void iapFail(ShopItemData shopItemData, bool fromUpsellScreen)
    {
        Dictionary<string, string> eventData = new Dictionary<string, string>();
        eventData.Add("ItemId", shopItemData._Id);
        eventData.Add("HighestCarUnlocked", CarConfig.getInstance().GetHighestUnLockedCarId());
        eventData.Add("HighestLevelCompleted", LevelsConfig.getInstance().getHighestLevelCompleted());
        eventData.Add("CoinBalance", CurrencyController.getInstance().getSoftCurrency().ToString());
        eventData.Add("DaysSinceInstall", OnlineProfile.getInstance().getDaysSinceInstall().ToString());
        eventData.Add("FromUpsellScreen", fromUpsellScreen.ToString());
        int numPurchases = OnlineProfile.getInstance().getNumPurchases(shopItemData._Id);
        eventData.Add("FirstPurchase", (numPurchases == 0).ToString());
        eventData.Add("NumPurchases", numPurchases.ToString());

        AnalyticsService.GetInstance().LogEvent("IAPFailed", eventData);
    }

    /// <summary>
    /// The only purchase event without FromUpsellScreen, since this method takes no such argument.
    /// </summary>
    public void iapCancel(ShopItemData shopItemData)
    {
        Dictionary<string, string> eventData = new Dictionary<string, string>();
        eventData.Add("ItemId", shopItemData._Id);
        eventData.Add("HighestCarUnlocked", CarConfig.getInstance().GetHighestUnLockedCarId());
        eventData.Add("HighestLevelCompleted", LevelsConfig.getInstance().getHighestLevelCompleted());
        eventData.Add("CoinBalance", CurrencyController.getInstance().getSoftCurrency().ToString());
        eventData.Add("DaysSinceInstall", OnlineProfile.getInstance().getDaysSinceInstall().ToString());
        int numPurchases = OnlineProfile.getInstance().getNumPurchases(shopItemData._Id);
        eventData.Add("FirstPurchase", (numPurchases == 0).ToString());
        eventData.Add("NumPurchases", numPurchases.ToString());

        AnalyticsService.GetInstance().LogEvent("IAPCancelled", eventData);
    }

    public void iapHack()
    {
    }

    /// <summary>
    /// Shares its payload with maxCarSpecialOfferClicked. The car id comes from the CarData passed
    /// in, not from the profile's selected car.
    /// </summary>
    public void maxCarSpecialOfferShown(ShopItemData offerData, CarData carData)
    {
        Dictionary<string, string> eventData = new Dictionary<string, string>();
        eventData.Add("ItemId", offerData._Id);
        eventData.Add("CarId", carData._CarID);
        eventData.Add("CoinBalance", CurrencyController.getInstance().getSoftCurrency().ToString());
        eventData.Add("DaysSinceInstall", OnlineProfile.getInstance().getDaysSinceInstall().ToString());

        AnalyticsService.GetInstance().LogEvent("MaxCarSpecialOfferShown", eventData);
    }

    public void maxCarSpecialOfferClicked(ShopItemData offerData, CarData carData)
    {
        Dictionary<string, string> eventData = new Dictionary<string, string>();
        eventData.Add("ItemId", offerData._Id);
        eventData.Add("CarId", carData._CarID);
        eventData.Add("CoinBalance", CurrencyController.getInstance().getSoftCurrency().ToString());
        eventData.Add("DaysSinceInstall", OnlineProfile.getInstance().getDaysSinceInstall().ToString());

        AnalyticsService.GetInstance().LogEvent("MaxCarSpecialOfferClicked", eventData);
    }

    /// <summary>
    /// The remove-ads offer events carry no parameters.
    /// </summary>
    public void removeAdsSpecialOfferShown()
    {
        AnalyticsService.GetInstance().LogEvent("RemoveAdsSpecialOfferShown");
    }

    public void removeAdsSpecialOfferClicked()
    {
        AnalyticsService.GetInstance().LogEvent("RemoveAdsSpecialOfferClicked");
    }

    /// <summary>
    /// ViewCountTotal is the profile's watched-video count at call time, so whether it includes the
    /// current view depends on when that count is updated relative to this call.
    /// </summary>
    public void rewardVideoInit(string origin, EconomyConfig.RewardType rewardType)
    {
        Dictionary<string, string> eventData = new Dictionary<string, string>();
        eventData.Add("Origin", origin);
        eventData.Add("DaysSinceInstall", OnlineProfile.getInstance().getDaysSinceInstall().ToString());
        eventData.Add("ViewCountTotal", OnlineProfile.getInstance().getNumVideoAdsWatched().ToString());
        eventData.Add("RewardType", rewardType.ToString());

        AnalyticsService.GetInstance().LogEvent("RewardVideoInit", eventData);
    }

    public void rewardVideoComplete(string origin, EconomyConfig.RewardType rewardType)
    {
        Dictionary<string, string> eventData = new Dictionary<string, string>();
        eventData.Add("Origin", origin);
        eventData.Add("DaysSinceInstall", OnlineProfile.getInstance().getDaysSinceInstall().ToString());
        eventData.Add("ViewCountTotal", OnlineProfile.getInstance().getNumVideoAdsWatched().ToString());
        eventData.Add("RewardType", rewardType.ToString());

        AnalyticsService.GetInstance().LogEvent("RewardVideoComplete", eventData);
    }

    /// <summary>
    /// AgentOfferStyle is read from the static AdConfig._AgentOfferStyle at call time and logged by
    /// its ToString.
    /// </summary>
    public void promoAdOfferButtonShown(string levelId)
    {
        Dictionary<string, string> eventData = new Dictionary<string, string>();
        eventData.Add("LevelId", levelId);
        eventData.Add("AgentOfferStyle", AdConfig._AgentOfferStyle.ToString());

        AnalyticsService.GetInstance().LogEvent("PromoAdOfferButtonShown", eventData);
    }

    public void promoAdOfferButtonClicked(string levelId, EconomyConfig.RewardType rewardType)
    {
        Dictionary<string, string> eventData = new Dictionary<string, string>();
        eventData.Add("LevelId", levelId);
        eventData.Add("RewardType", rewardType.ToString());
        eventData.Add("AgentOfferStyle", AdConfig._AgentOfferStyle.ToString());

        AnalyticsService.GetInstance().LogEvent("PromoAdOfferButtonClicked", eventData);
    }

    /// <summary>
    /// Logs a finished single-player level measured against the basic ghost, including the level's
    /// start and finish counters from the profile.
    /// </summary>
    public void levelPassedBasic(LevelEndData levelEndData)
    {
        string carId = levelEndData._CarData._CarID;
        Dictionary<string, string> eventData = new Dictionary<string, string>();
        eventData.Add("LevelId", levelEndData._LevelId);
        eventData.Add("CarId", carId);
        eventData.Add("SkinId", OnlineProfile.getInstance().getSkinId(carId).ToString());
        // Subtracts the win bonus from the total earned; for example, 120 earned with a 20 bonus
        // logs 100.
        eventData.Add("CoinsEarnedNoBonus", (levelEndData._CurrencyEarned - levelEndData._WinCoinBonusAmout).ToString());
        eventData.Add("DaysSinceInstall", OnlineProfile.getInstance().getDaysSinceInstall().ToString());
        eventData.Add("NumLevelStarts", OnlineProfile.getInstance().getNumLevelStarts(levelEndData._LevelId).ToString());
        eventData.Add("NumLevelFinishes", OnlineProfile.getInstance().getNumLevelFinishes(levelEndData._LevelId).ToString());

        // The delta is ghost time minus the player's time, so a positive value means the player
        // finished ahead. For example, a ghost time of 31.3 and a player time of 30.0 give 1.3.
        float timeDelta = levelEndData.getTimeForGhostType(GhostController.GhostType.Basic) - levelEndData._MyTime;
        // Continuing the example: 1.3 * 2 = 2.6, which rounds to 3, and 3 / 2 = 1.5. Mathf.Round
        // sends exact halves to the even integer, so 0.25 becomes 0.0 and 0.75 becomes 1.0.
        // ToString formats with the current culture's decimal separator.
        timeDelta = UnityEngine.Mathf.Round(timeDelta * 2) / 2; // round to nearest .5 secs
        eventData.Add("TimeBucket", timeDelta.ToString());

        AnalyticsService.GetInstance().LogEvent("LevelPassedBasic", eventData);
    }

    /// <summary>
    /// Always logs LevelPassedAdvanced. When isFirstAdvancedLevelComplete is true it also logs
    /// LevelPassedAdvancedFirstTime, so a first advanced pass produces two events.
    /// </summary>
    public void levelPassedAdvanced(LevelEndData levelEndData, bool isFirstAdvancedLevelComplete)
    {
        string carId = levelEndData._CarData._CarID;
        Dictionary<string, string> eventData = new Dictionary<string, string>();
        eventData.Add("LevelId", levelEndData._LevelId);
        eventData.Add("CarId", carId);
        eventData.Add("SkinId", OnlineProfile.getInstance().getSkinId(carId).ToString());
        eventData.Add("CoinsEarnedNoBonus", (levelEndData._CurrencyEarned - levelEndData._WinCoinBonusAmout).ToString());
        eventData.Add("DaysSinceInstall", OnlineProfile.getInstance().getDaysSinceInstall().ToString());
        eventData.Add("NumLevelStarts", OnlineProfile.getInstance().getNumLevelStarts(levelEndData._LevelId).ToString());
        eventData.Add("NumLevelFinishes", OnlineProfile.getInstance().getNumLevelFinishes(levelEndData._LevelId).ToString());

        AnalyticsService.GetInstance().LogEvent("LevelPassedAdvanced", eventData);

        // Writes the flag to the Unity console on every call, separately from the analytics
        // service.
        UnityEngine.Debug.Log("ANALYTICS FIRST PASS: " + isFirstAdvancedLevelComplete);

        if (isFirstAdvancedLevelComplete)
        {
            float timeDelta = levelEndData.getTimeForGhostType(GhostController.GhostType.Advanced) - levelEndData._MyTime;
            timeDelta = UnityEngine.Mathf.Round(timeDelta * 2) / 2; // round to nearest .5 secs
            // The second event reuses the same dictionary, so it carries every field of the first
            // plus TimeBucket. This key is added only after the first LogEvent call has been made.
            eventData.Add("TimeBucket", timeDelta.ToString());

            AnalyticsService.GetInstance().LogEvent("LevelPassedAdvancedFirstTime", eventData);
        }
    }

    /// <summary>
    /// GhostType is Advanced when OnlineProfile.hasCompletedLevel(false, levelId) returns true, and
    /// Basic otherwise.
    /// </summary>
    public void levelStart(string levelId, string carId)
    {
        Dictionary<string, string> eventData = new Dictionary<string, string>();
        eventData.Add("DaysSinceInstall", OnlineProfile.getInstance().getDaysSinceInstall().ToString());
        eventData.Add("LevelId", levelId);
        eventData.Add("CarId", carId);
        eventData.Add("SkinId", OnlineProfile.getInstance().getSkinId(carId).ToString());
        eventData.Add("CoinBalance", CurrencyController.getInstance().getSoftCurrency().ToString());
        if (OnlineProfile.getInstance().hasCompletedLevel(false, levelId))
        {
            eventData.Add("GhostType", "Advanced");
        }
        else
        {
            eventData.Add("GhostType", "Basic");
        }

        AnalyticsService.GetInstance().LogEvent("LevelStartSinglePlayer", eventData);

        // The same eventData is sent a second time under LevelStartSinglePlayer_ followed by the
        // level id, but only when the level's index is below NUM_FUNNEL_LEVELS.
        int funnelLevelIndex = LevelsConfig.getInstance().getLevelIndexFromId(levelId);
        if (funnelLevelIndex < NUM_FUNNEL_LEVELS)
            AnalyticsService.GetInstance().LogEvent("LevelStartSinglePlayer_" + levelId, eventData);
    }

    /// <summary>
    /// advanced selects both the logged GhostType and which ghost time the player is compared
    /// against.
    /// </summary>
    public void levelFail(LevelEndData levelEndData, bool advanced)
    {
        string carId = levelEndData._CarData._CarID;
        Dictionary<string, string> eventData = new Dictionary<string, string>();
        eventData.Add("LevelId", levelEndData._LevelId);
        eventData.Add("CarId", carId);
        eventData.Add("SkinId", OnlineProfile.getInstance().getSkinId(carId).ToString());
        eventData.Add("CoinsEarnedNoBonus", (levelEndData._CurrencyEarned - levelEndData._WinCoinBonusAmout).ToString());
        eventData.Add("DaysSinceInstall", OnlineProfile.getInstance().getDaysSinceInstall().ToString());

        float ghostTime;
        if (advanced)
        {
            eventData.Add("GhostType", "Advanced");
            ghostTime = levelEndData.getTimeForGhostType(GhostController.GhostType.Advanced);
        }
        else
        {
            eventData.Add("GhostType", "Basic");
            ghostTime = levelEndData.getTimeForGhostType(GhostController.GhostType.Basic);
        }

        // This delta is player time minus ghost time, the reverse of the passed events, so a
        // positive bucket means the player was slower. For example, 45.2 against 44.0 gives 1.2;
        // doubled that is 2.4, which rounds to 2, giving 1.0.
        float timeDelta = levelEndData._MyTime - ghostTime;
        timeDelta = UnityEngine.Mathf.Round(timeDelta * 2) / 2; // round to nearest .5 secs
        eventData.Add("TimeBucket", timeDelta.ToString());

        AnalyticsService.GetInstance().LogEvent("LevelFail", eventData);
    }

    /// <summary>
    /// Only GameType.EasyGhost maps to Basic; every other game type is logged as Advanced.
    /// </summary>
    public void levelRetryButton(string levelId, string carId, CoreGameController.GameType gameType)
    {
        Dictionary<string, string> eventData = new Dictionary<string, string>();
        eventData.Add("LevelId", levelId);
        eventData.Add("CarId", carId);
        eventData.Add("SkinId", OnlineProfile.getInstance().getSkinId(carId).ToString());
        eventData.Add("DaysSinceInstall", OnlineProfile.getInstance().getDaysSinceInstall().ToString());

        if (gameType == CoreGameController.GameType.EasyGhost)
        {
            eventData.Add("GhostType", "Basic");
        }
        else
        {
            eventData.Add("GhostType", "Advanced");
        }

        AnalyticsService.GetInstance().LogEvent("LevelRetryButton", eventData);
    }

    /// <summary>
    /// The leaderboard category is logged by its enum member name, alongside the car tier passed in
    /// by the caller.
    /// </summary>
    public void levelStartMultiplayerLeaderboard(string levelId, string carId, int carTier, LeaderboardPanel.LeaderboardCategory lbCategory)
    {
        Dictionary<string, string> eventData = new Dictionary<string, string>();
        eventData.Add("LevelId", levelId);
        eventData.Add("CarId", carId);
        eventData.Add("SkinId", OnlineProfile.getInstance().getSkinId(carId).ToString());
        eventData.Add("CarTier", carTier.ToString());
        eventData.Add("LeaderboardCategory", lbCategory.ToString());

        AnalyticsService.GetInstance().LogEvent("levelStartMultiplayerLeaderboard", eventData);
    }

    /// <summary>
    /// Unlike the multiplayer variant, this adds the level's start and finish counters from the
    /// profile.
    /// </summary>
    public void levelStartChallengeLeaderboard(string levelId, string carId, int carTier)
    {
        Dictionary<string, string> eventData = new Dictionary<string, string>();
        eventData.Add("LevelId", levelId);
        eventData.Add("CarId", carId);
        eventData.Add("SkinId", OnlineProfile.getInstance().getSkinId(carId).ToString());
        eventData.Add("CarTier", carTier.ToString());
        eventData.Add("NumLevelStarts", OnlineProfile.getInstance().getNumLevelStarts(levelId).ToString());
        eventData.Add("NumLevelFinishes", OnlineProfile.getInstance().getNumLevelFinishes(levelId).ToString());

        AnalyticsService.GetInstance().LogEvent("levelStartChallengeLeaderboard", eventData);
    }

    /// <summary>
    /// Takes no arguments and logs only highest level completed and days since install.
    /// </summary>
    public void quickplayLevelStart()
    {
        Dictionary<string, string> eventData = new Dictionary<string, string>();
        eventData.Add("HighestLevelCompleted", LevelsConfig.getInstance().getHighestLevelCompleted());
        eventData.Add("DaysSinceInstall", OnlineProfile.getInstance().getDaysSinceInstall().ToString());

        AnalyticsService.GetInstance().LogEvent("levelStartQuickplay", eventData);
    }

    /// <summary>
    /// The car comes from the profile's selected car rather than from an argument, so all three
    /// challenge events report whichever car is selected at call time.
    /// </summary>
    public void challengeShown(string levelId)
    {
        string carId = OnlineProfile.getInstance().getSelectedCarId();
        Dictionary<string, string> eventData = new Dictionary<string, string>();
        eventData.Add("LevelId", levelId);
        eventData.Add("CarId", carId);
        eventData.Add("SkinId", OnlineProfile.getInstance().getSkinId(carId).ToString());
        eventData.Add("HighestLevelCompleted", LevelsConfig.getInstance().getHighestLevelCompleted());
        eventData.Add("DaysSinceInstall", OnlineProfile.getInstance().getDaysSinceInstall().ToString());

        AnalyticsService.GetInstance().LogEvent("challengeShown", eventData);
    }

    public void challengeClicked(string levelId)
    {
        string carId = OnlineProfile.getInstance().getSelectedCarId();
        Dictionary<string, string> eventData = new Dictionary<string, string>();
        eventData.Add("LevelId", levelId);
        eventData.Add("CarId", carId);
        eventData.Add("SkinId", OnlineProfile.getInstance().getSkinId(carId).ToString());
        eventData.Add("HighestLevelCompleted", LevelsConfig.getInstance().getHighestLevelCompleted());
        eventData.Add("DaysSinceInstall", OnlineProfile.getInstance().getDaysSinceInstall().ToString());

        AnalyticsService.GetInstance().LogEvent("challengeClicked", eventData);
    }

    public void challengeLoadGhostFail(string levelId)
    {
        string carId = OnlineProfile.getInstance().getSelectedCarId();
        Dictionary<string, string> eventData = new Dictionary<string, string>();
        eventData.Add("LevelId", levelId);
        eventData.Add("CarId", carId);
        eventData.Add("SkinId", OnlineProfile.getInstance().getSkinId(carId).ToString());
        eventData.Add("HighestLevelCompleted", LevelsConfig.getInstance().getHighestLevelCompleted());
        eventData.Add("DaysSinceInstall", OnlineProfile.getInstance().getDaysSinceInstall().ToString());

        AnalyticsService.GetInstance().LogEvent("challengeLoadGhostFail", eventData);
    }

    /// <summary>
    /// Logs under the event name shareClickedInShareScreen. ScreenshotEvent is the last screenshot
    /// event string held by the game controller's screenshot controller.
    /// </summary>
    public void shareButtonInit(LevelEndData levelEndData)
    {
        Dictionary<string, string> eventData = new Dictionary<string, string>();
        eventData.Add("LevelId", levelEndData._LevelId);
        eventData.Add("DaysSinceInstall", OnlineProfile.getInstance().getDaysSinceInstall().ToString());
        eventData.Add("ScreenshotEvent", CoreGameController.getInstance()._ScreenshotController._LastScreenshotEvent);

        AnalyticsService.GetInstance().LogEvent("shareClickedInShareScreen", eventData);
    }

    /// <summary>
    /// Logs shareButtonInitSinglePlayer for the EasyGhost and HardGhost game types, and
    /// shareButtonInitMultiPlayer for every other type.
    /// </summary>
    public void sharePanelClicked(LevelEndData levelEndData)
    {
        Dictionary<string, string> eventData = new Dictionary<string, string>();
        eventData.Add("LevelId", levelEndData._LevelId);
        eventData.Add("DaysSinceInstall", OnlineProfile.getInstance().getDaysSinceInstall().ToString());
        eventData.Add("ScreenshotEvent", CoreGameController.getInstance()._ScreenshotController._LastScreenshotEvent);

        if (levelEndData._GameType == CoreGameController.GameType.EasyGhost ||
            levelEndData._GameType == CoreGameController.GameType.HardGhost)
            AnalyticsService.GetInstance().LogEvent("shareButtonInitSinglePlayer", eventData);
        else
            AnalyticsService.GetInstance().LogEvent("shareButtonInitMultiPlayer", eventData);
    }

    public void shareButtonComplete()
    {
    }

    public void shareButtonCancel()
    {
    }

    /// <summary>
    /// Sends only the shared player-context snapshot, with no details about the invite itself.
    /// </summary>
    public void inviteClicked()
    {
        Dictionary<string, string> eventData = new Dictionary<string, string>();
        eventData.Add("HighestCarUnlocked", CarConfig.getInstance().GetHighestUnLockedCarId());
        eventData.Add("HighestLevelCompleted", LevelsConfig.getInstance().getHighestLevelCompleted());
        eventData.Add("DaysSinceInstall", OnlineProfile.getInstance().getDaysSinceInstall().ToString());

        AnalyticsService.GetInstance().LogEvent("inviteClicked", eventData);
    }

    public void splashScreenAwake()
    {
        AnalyticsService.GetInstance().LogEvent("splashScreenAwake");
    }

    /// <summary>
    /// time is cast to int, which drops the fraction, so loading times are logged in whole units;
    /// for example, 3.9 logs 3.
    /// </summary>
    public void launchLoadingTime(double time, bool firstLaunch)
    {
        Dictionary<string, string> eventData = new Dictionary<string, string>();
        eventData.Add("firstLaunch", firstLaunch.ToString());
        eventData.Add("time", ((int)time).ToString());

        AnalyticsService.GetInstance().LogEvent("launchLoadingTimeBucketed", eventData);

        // Runs after logging. The logged firstLaunch comes from the argument, so these resets do
        // not affect this event, but later readers of the two SplashScreen statics see -1 and
        // false.
        SplashScreen._LoadingStartTime = -1;
        SplashScreen._FirstLaunch = false;
    }
}
