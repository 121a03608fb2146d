using System;
using System.IO;
using UnityEngine.StandIn;
using Xunit;

/// <summary>The coin shop, the upsell, rewarded videos, the offers, sharing, rating and likes.</summary>
public class ShopTests
{
    /// <summary>First launch: the tutorial's car select over the HUD, 225 coins, one level unlocked.</summary>
    private const string TO_CAR_SELECT = Logged.PLAY;
    /// <summary>From the car select of a level raced before (no tutorial): a race to the results.</summary>
    private const string RACE = "tap HandleNextClicked\nwait 3\nhold UpArrow 20\nwait 5\n";

    private static int Coins()
    {
        return CurrencyController.getInstance().getSoftCurrency();
    }

    /// <summary>
    /// The wallet opens the shop, whose rows name their packs; an unpaid coin pack gives the error popup, a
    /// paid one the coins.
    /// </summary>
    [Fact]
    public void CoinShopPurchaseUnpaidGivesErrorPaidCreditsCoins()
    {
        Fresh.Run(() =>
        {
            string output = Play.Start(TO_CAR_SELECT + "tap gotoCurrencyShop\nwait 2\nscreens\nshow\ntap _Button\nwait 2\nscreens\nshow");
            Assert.Contains("screens: ID_HUD ID_CAR_SELECT ID_CURRENCY_SHOP\n", output);
            Assert.Contains("_DescText: 1,000 Coins\n", output);
            Assert.Contains("_DescText: 25,000 Coins\n", output);
            Assert.Contains("screens: ID_HUD ID_CAR_SELECT ID_CURRENCY_SHOP ID_ERROR_POPUP", output);
            Assert.Contains("You have not been charged", output);
            Assert.Equal(225, Coins());

            OnePF.OpenIAB.TestPaid = true;
            output = Play.Do("tap onMiddleButtonPress\nwait 2\ntap _Button 2\nwait 2\nscreens\ntap onContinuePressed\nwait 2\nscreens");
            Assert.Contains("screens: ID_HUD ID_CAR_SELECT ID_REWARD_COMPLETE\nscreens: ID_HUD ID_CAR_SELECT\n", output);
            Assert.Equal(225 + 5000, Coins());
            Assert.Equal(1, OnlineProfile.getInstance().getNumPurchases("coinpack3"));
            Assert.Equal(0, Engine.ExceptionCount);
        });
    }

    /// <summary>
    /// Short of coins for a car, the upsell offers the cheapest pack that covers the
    /// shortfall (1500 - 225 -> the 2500 pack); unpaid -> error popup; "go to shop" opens the shop.
    /// </summary>
    [Fact]
    public void UpsellOffersTheSmallestCoveringPackAndLeadsToTheShop()
    {
        Fresh.Run(() =>
        {
            string output = Play.Start(TO_CAR_SELECT + "tap ButtonScrollToNextCar true\nwait 2\ntap OnBuyPressed\nwait 2\nscreens\nshow\n"
                + "tap onCoinpackPurchase\nwait 2\nscreens\ntap onMiddleButtonPress\nwait 2\ntap onGotoShop\nwait 2\nscreens");
            Assert.Contains("screens: ID_HUD ID_CAR_SELECT ID_SHOP_UPSELL\n", output);
            Assert.Contains("_DescText: 2,500 Coins\n", output);
            Assert.Contains("screens: ID_HUD ID_CAR_SELECT ID_SHOP_UPSELL ID_ERROR_POPUP", output);
            Assert.Contains("screens: ID_HUD ID_CAR_SELECT ID_CURRENCY_SHOP", output);
            Assert.Equal(225, Coins());

            OnePF.OpenIAB.TestPaid = true;
            output = Play.Do("key Escape\nwait 2\ntap OnBuyPressed\nwait 2\ntap onCoinpackPurchase\nwait 2\nscreens");
            Assert.Contains("screens: ID_HUD ID_CAR_SELECT ID_REWARD_COMPLETE", output);
            Assert.Equal(225 + 2500, Coins());
            Assert.Equal(1, OnlineProfile.getInstance().getNumPurchases("coinpack2"));
            Assert.Equal(0, Engine.ExceptionCount);
        });
    }

    /// <summary>The shop's video item pays its coins, then stays shut for its delay.</summary>
    [Fact]
    public void ShopVideoPaysCoinsThenWaitsItsDelay()
    {
        Fresh.Run(() =>
        {
            // The video item is the last row, after the five coin packs.
            string output = Play.Start(TO_CAR_SELECT + "tap gotoCurrencyShop\nwait 2\ntap _Button 5\nwait 2\nscreens\nshow");
            Assert.Contains("screens: ID_HUD ID_CAR_SELECT ID_REWARD_COMPLETE", output);
            Assert.Contains("100 Coins", output);
            Assert.Equal(325, Coins());
            Assert.Equal(1, OnlineProfile.getInstance().getNumVideoAdsWatched());

            output = Play.Do("tap onContinuePressed\nwait 2\ntap gotoCurrencyShop\nwait 2\nscreens\nshow");
            Assert.Contains("screens: ID_HUD ID_CAR_SELECT ID_CURRENCY_SHOP\n", output);
            Assert.Contains("NO ADS AVAILABLE TRY AGAIN LATER", output);
            Assert.Throws<ArgumentException>(() => Play.Do("tap _Button 5"));
            Assert.Equal(325, Coins());
            Assert.Equal(0, Engine.ExceptionCount);
        });
    }

    /// <summary>
    /// No agent offer with one level unlocked; after a race and a retry it shows, the
    /// video's reward lands on ID_REWARD_COMPLETE; a second retry within the delay shows none.
    /// </summary>
    [Fact]
    public void AgentOfferAfterRetryRewardsOnceInItsDelay()
    {
        Fresh.Run(() =>
        {
            string output = Play.Start(TO_CAR_SELECT + "screens\n" + Logged.TUTORIAL_RACE + "tap HandleRetry\nwait 5\nscreens");
            Assert.StartsWith("screens: ID_HUD ID_CAR_SELECT\n", output);
            Assert.Contains("screens: ID_HUD ID_CAR_SELECT ID_AGENT_OFFER", output);

            CarData car = CarConfig.getInstance().getCarData(OnlineProfile.getInstance().getSelectedCarId());
            int coins = Coins();
            float costToMax = OnlineProfile.getInstance().GetCostToMaxCar(car);
            output = Play.Do("tap onOfferAccepted\nwait 2\nscreens");
            Assert.Contains("screens: ID_HUD ID_CAR_SELECT ID_REWARD_COMPLETE", output);
            // The reward: an upgrade of the car, or coins.
            Assert.True(OnlineProfile.getInstance().GetCostToMaxCar(car) < costToMax || Coins() > coins);
            Assert.Equal(1, OnlineProfile.getInstance().getNumVideoAdsWatched());

            output = Play.Do("tap onContinuePressed\nwait 2\n" + RACE + "tap HandleRetry\nwait 5\nscreens");
            Assert.EndsWith("screens: ID_HUD ID_CAR_SELECT\n", output);
            Assert.Equal(0, Engine.ExceptionCount);
        });
    }

    /// <summary>The player's saved profile (PlayerPrefs) with this play time and loss streak.</summary>
    private static void SaveProfile(string dir, double playTimeSecs, int lossesInARow)
    {
        string file = Path.Combine(dir, "playerprefs.json");
        Newtonsoft.Json.Linq.JObject prefs = Newtonsoft.Json.Linq.JObject.Parse(File.ReadAllText(file));
        prefs["_PlayTime"] = playTimeSecs.ToString("0.0", System.Globalization.CultureInfo.InvariantCulture);
        prefs["_NumLossesInARow"] = lossesInARow.ToString();
        File.WriteAllText(file, prefs.ToString());
    }

    /// <summary>
    /// The car select offers to max the car (the band of its cost to max: offer3) once the profile's play
    /// time has passed the offer's delay and seven races in a row were lost; not before the delay. Unpaid -> error
    /// popup and the car unchanged; paid -> the car maxed.
    /// </summary>
    [Fact]
    public void MaxCarOfferUnpaidGivesErrorPaidMaxesTheCar()
    {
        const string TO_FIRST_TRACK = Logged.PLAY + "tap onSinglePlayPressed\nwait 2\ntap desert1\nwait 2\ntap _Btn 0\nwait 8\nscreens";
        string dir = Logged.LaunchedDataDir();
        SaveProfile(dir, 60, 7);
        Fresh.Run(dir, () => Assert.EndsWith("screens: ID_HUD ID_CAR_SELECT\n", Play.Start(TO_FIRST_TRACK)));
        SaveProfile(dir, 1100, 7);
        Fresh.Run(dir, () =>
        {
            Assert.EndsWith("screens: ID_HUD ID_CAR_SELECT ID_SPECIAL_OFFER\n", Play.Start(TO_FIRST_TRACK));
            Assert.Equal("offer3", ((ShopItemData)ScreenManager.GetInstance().getCurrentScreenData()["OFFER_DATA"])._Id);

            CarData car = CarConfig.getInstance().getCarData(OnlineProfile.getInstance().getSelectedCarId());
            string output = Play.Do("tap OnBuyPressed\nwait 2\nscreens");
            Assert.Contains("screens: ID_HUD ID_CAR_SELECT ID_SPECIAL_OFFER ID_ERROR_POPUP", output);
            Assert.True(OnlineProfile.getInstance().GetCostToMaxCar(car) > 0);

            OnePF.OpenIAB.TestPaid = true;
            output = Play.Do("tap onMiddleButtonPress\nwait 2\ntap OnBuyPressed\nwait 2\nscreens");
            Assert.EndsWith("screens: ID_HUD ID_CAR_SELECT\n", output);
            Assert.Equal(0, OnlineProfile.getInstance().GetCostToMaxCar(car));
            Assert.Equal(0, Engine.ExceptionCount);
        });
    }

    /// <summary>Brag -> share: the screenshot file, the share with it.</summary>
    [Fact]
    public void ShareWritesTheScreenshotAndSharesIt()
    {
        Fresh.Run(() =>
        {
            string output = Play.Start(TO_CAR_SELECT + Logged.TUTORIAL_RACE + "tap OnBragPressed\nwait 2\nscreens");
            Assert.Contains("screens: ID_HUD ID_GAME_OVER ID_SHARE", output);

            output = Logged.Do("tap OnSharePressed\nwait 1");
            Assert.Single(Directory.GetFiles(Engine.DataDir, "freeracing_512_512_*.png"));
            Assert.Contains("File exist : True", output);
            Assert.Contains("putExtra(, android.net.Uri.fromFile)", output);
            Assert.Contains("startActivity(android.content.Intent)", output);
            Assert.Equal(0, Engine.ExceptionCount);
        });
    }

    /// <summary>
    /// The track select asks for a rating from the 4th level unlocked; "later" moves it 3
    /// levels on; "never" stops it and lets the Facebook like show (from the 6th level), whose like
    /// pays coins; options' rate opens the store.
    /// </summary>
    [Fact]
    public void RateGameAndFacebookLikeShowByTheirRules()
    {
        string dir = Fresh.NewDataDir();
        Fresh.Run(dir, () =>
        {
            Play.Start("wait 3");
            foreach (string level in new[] { "1-1", "1-2", "2-0" })
            {
                OnlineProfile.getInstance().unlockLevel(level, false, true);
            }
        });
        Fresh.Run(dir, () =>
        {
            const string TRACKS = "tap onSinglePlayPressed\nwait 2\ntap onAreaSelected 0\nwait 3\nscreens\n";
            string output = Play.Start("wait 3\ntap onPlayPressed\nwait 5\n" + TRACKS + "tap HandleLater\nwait 2\nkey Escape\nwait 2\ntap onAreaSelected 0\nwait 3\nscreens");
            Assert.Contains("screens: ID_PREGAME_BG ID_TRACK_SELECT ID_RATE_GAME", output);
            Assert.EndsWith("screens: ID_PREGAME_BG ID_TRACK_SELECT\n", output);
            Assert.Equal(4 + 3, OnlineProfile.getInstance().GetRateGameShowAtLevelIndex());

            foreach (string level in new[] { "2-1", "2-2", "3-0" })
            {
                OnlineProfile.getInstance().unlockLevel(level, false, true);
            }
            int coins = Coins();
            output = Logged.Do("key Escape\nwait 2\nkey Escape\nwait 2\n" + TRACKS + "tap HandleNever\nwait 2\nkey Escape\nwait 2\ntap onAreaSelected 0\nwait 3\nscreens\n"
                + "tap HandlePublisherLike\nwait 2\nscreens");
            Assert.Contains("screens: ID_PREGAME_BG ID_TRACK_SELECT ID_RATE_GAME", output);
            Assert.Contains("screens: ID_PREGAME_BG ID_TRACK_SELECT ID_FB_LIKE", output);
            Assert.Contains("OpenURL " + Config.VALREREX_FB_PAGE, output);
            Assert.Contains("screens: ID_PREGAME_BG ID_TRACK_SELECT ID_REWARD_COMPLETE", output);
            Assert.Equal(coins + EconomyConfig.FB_PUBLISHER_LIKE_INCENTIVE, Coins());

            output = Logged.Do("tap onContinuePressed\nwait 2\nkey Escape\nwait 2\nkey Escape\nwait 2\ntap onOptionsPressed\nwait 2\ntap OnRateGamePressed\nwait 2");
            Assert.Contains("OpenURL " + ConfigFramework.getAppstoreLink(), output);
            Assert.Equal(0, Engine.ExceptionCount);
        });
    }
}
