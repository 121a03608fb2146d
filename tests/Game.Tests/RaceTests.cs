using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

/// <summary>The splash's Play, the tutorial, the car select, the race and its results.</summary>
public class RaceTests
{
    /// <summary>First launch: Play loads the tutorial level, whose car select shows over the HUD.</summary>
    private const string TO_CAR_SELECT = Logged.PLAY;
    /// <summary>A later launch: from the main menu to the car select of the first track.</summary>
    private const string TO_LEVEL_LATER = Logged.PLAY + "tap onSinglePlayPressed\nwait 1\ntap desert1\nwait 1\ntap _Btn 0\nwait 8\n";
    /// <summary>
    /// From the results to the online panel, its Menu to the track select, and the first track's car select, in a
    /// fresh level scene (the tutorial's HUD keeps its boost button hidden).
    /// </summary>
    private const string TO_FIRST_TRACK = "tap OnNextPressed\nwait 2\ntap OnMenuPressed\nwait 3\ntap _Btn 0\nwait 8\n";

    private static CarSelectScreenView CarSelect()
    {
        return ScreenManager.GetInstance().GetCurrentScreen().GetComponent<CarSelectScreenView>();
    }

    /// <summary>From the results: retry to the car select, then race.</summary>
    private static void RetryAndRace()
    {
        Play.Do("tap HandleRetry\nwait 3");
        Logged.Race();
    }

    /// <summary>
    /// The first launch races the tutorial; a later one passes the force-version check
    /// (the server config's force version is the build's) and opens the main menu.
    /// </summary>
    [Fact]
    public void PlayGoesToTheTutorialOnFirstLaunchAndToTheMainMenuLater()
    {
        string dir = Fresh.NewDataDir();
        Fresh.Run(dir, () =>
        {
            Assert.EndsWith("screens: ID_HUD ID_CAR_SELECT\n", Play.Start(TO_CAR_SELECT + "screens"));
            Assert.Equal(Config.FIRST_LEVEL_ID, CoreGameController.getInstance().getLevelId());
            Assert.True(CoreGameController.getInstance().isTutorialLevel());
            Assert.Equal(0, Engine.ExceptionCount);
        });
        Fresh.Run(dir, () =>
        {
            Assert.EndsWith("screens: ID_PREGAME_BG ID_MAIN_MENU\n", Play.Start(TO_CAR_SELECT + "screens"));
            Assert.Equal(Application.version, ConfigFramework.getForceVersion());
            Assert.Equal(0, Engine.ExceptionCount);
        });
    }

    /// <summary>
    /// The splash's gate: a server force version other than the build's blocks the main menu with the
    /// update popup, whose button opens the store and leads nowhere else.
    /// </summary>
    [Fact]
    public void ForceVersionOtherThanTheBuildsBlocksTheMainMenu()
    {
        string dir = Fresh.NewDataDir();
        Fresh.Run(dir, () => Play.Start("wait 3"));
        Fresh.Run(dir, () =>
        {
            Play.Start("wait 3");
            ConfigFramework.FORCE_VERSION_ANDROID = "9.9";
            string output = Play.Do("tap onPlayPressed\nwait 5\nscreens\nshow");
            Assert.Contains("screens: ID_PREGAME_BG ID_SPLASH_SCREEN ID_ERROR_POPUP\n", output);
            Assert.Contains("UPDATE REQUIRED", output);
            output = Logged.Do("tap onMiddleButtonPress\nwait 2\nscreens");
            Assert.Contains("OpenURL " + ConfigFramework.getAppstoreLink(), output);
            Assert.DoesNotContain("ID_MAIN_MENU", output);
            Assert.Equal(0, Engine.ExceptionCount);
        });
    }

    /// <summary>
    /// In the tutorial race the first trigger box pushes the left-turn prompt (auto drive
    /// ends); its close handler pops it and the race plays on; the next three prompts close
    /// themselves, the boost pickup's showing the HUD's boost button; the last, the boost's, waits
    /// for its boost button, which closes it and boosts the car to the goal.
    /// </summary>
    [Fact]
    public void TutorialBoxesPushThePromptsAndTheirHandlersCloseThem()
    {
        Fresh.Run(() =>
        {
            string output = Play.Start(TO_CAR_SELECT + "tap HandleNextClicked\nwait 5\nscreens\nshow");
            Assert.Contains("screens: ID_HUD ID_TUTORIAL\n_InfoText: Tap to turn left!", output);
            CoreGameController game = CoreGameController.getInstance();
            Assert.True(game.isState(CoreGameController.State.Paused));
            Assert.Equal("screens: ID_HUD\n", Play.Do("tap HandleCloseScreen\nwait 1\nscreens"));
            Assert.True(game.isState(CoreGameController.State.Playing));
            Assert.True(game.getCarPosition().y > 11f);
            // The level has no checkpoint box, so the car's trigger call is made here.
            game.TutorialBoxHit(TutorialController.TutorialStage.Checkpoint, UnityEngine.Object.FindObjectOfType<TutorialController>()._TutorialBoxs[0]);
            Assert.Contains("_InfoText: Good Job! You also went through a checkpoint.", Play.Do("wait 0.1\nshow"));
            Assert.Equal("screens: ID_HUD\n", Play.Do("wait 3.5\nscreens"));

            output = Play.Do("wait 5.5\nscreens\nshow");
            Assert.Contains("screens: ID_HUD ID_TUTORIAL\n_InfoText: Tap to turn right!", output);
            Assert.Throws<ArgumentException>(() => Play.Do("tap CloseAndBoost"));
            Assert.Equal("screens: ID_HUD\n", Play.Do("wait 2\nscreens"));
            Assert.Contains("_InfoText: Hold for longer turn!", Play.Do("wait 1\nshow"));
            HUDScreenView hud = UnityEngine.Object.FindObjectOfType<HUDScreenView>();
            Assert.False(hud._BoostButton.gameObject.activeSelf);
            Play.Do("wait 4.5");
            Assert.Equal(TutorialController.TutorialStage.BoostPickup, game.getTutorialStage());
            Assert.True(hud._BoostButton.gameObject.activeSelf);

            Assert.Equal("screens: ID_HUD ID_TUTORIAL\n", Play.Do("wait 8\nscreens"));
            Assert.Equal(TutorialController.TutorialStage.ActivateBoost, game.getTutorialStage());
            Assert.Contains("_InfoText: Your Turbo Boost is charged!", Play.Do("show"));
            int speed = game.getSpeedMPH();
            Assert.Equal("screens: ID_HUD\n", Play.Do("tap CloseAndBoost\nwait 0.5\nscreens"));
            Assert.True(game.getSpeedMPH() > speed);
            Assert.Equal("screens: ID_HUD ID_GAME_OVER\n", Play.Do("wait 10\nscreens"));
            Assert.Equal(0, Engine.ExceptionCount);
        });
    }

    /// <summary>
    /// The carousel steps to the next and previous car; a locked car shows its price and
    /// the buy button, not the race button; Next on an owned car starts the race after the countdown.
    /// </summary>
    [Fact]
    public void CarSelectStepsThroughCarsLockedOnesCannotRace()
    {
        Fresh.Run(() =>
        {
            Assert.Contains("_CarNameText: Roadster\n", Play.Start(TO_CAR_SELECT + "show"));
            Assert.True(CarSelect()._RaceButton.gameObject.activeSelf);
            Assert.False(CarSelect()._BuyButton.gameObject.activeSelf);
            // Defines._DisableCarSkins (on) hides the skins button.
            Assert.False(CarSelect()._CardBtn.gameObject.activeSelf);

            string output = Play.Do("tap ButtonScrollToNextCar true\nwait 2\nshow");
            Assert.Contains("_CarNameText: Hatchback\n", output);
            Assert.Contains("_BuyButtonPriceText: 1500\n", output);
            Assert.False(CarSelect()._RaceButton.gameObject.activeSelf);
            Assert.True(CarSelect()._BuyButton.gameObject.activeSelf);
            // The locked car's race button is not offered, so its handler can't be reached.
            Assert.Throws<System.ArgumentException>(() => Play.Do("tap HandleNextClicked"));

            Assert.Contains("_CarNameText: Roadster\n", Play.Do("tap ButtonScrollToNextCar false\nwait 2\nshow"));
            Assert.True(CarSelect()._RaceButton.gameObject.activeSelf);
            Assert.Equal("screens: ID_HUD\n", Play.Do("tap HandleNextClicked\nwait 1\nscreens"));
            Assert.Equal("car8", CoreGameController.getInstance().getCarId());
            Assert.False(CoreGameController.getInstance().isState(CoreGameController.State.Playing));
            Assert.Contains("_CountdownText: GO!", Play.Do("wait 2.5\nshow"));
            Assert.True(CoreGameController.getInstance().isState(CoreGameController.State.Playing));
            Assert.Equal(0, Engine.ExceptionCount);
        });
    }

    /// <summary>
    /// On the first level raced again (no longer the tutorial): the lane's coins are
    /// picked up, the ghosts race ahead, the HUD timer runs; the boost button waits for a full
    /// meter, which the nitro sequence fills, and boost raises the speed past the car's top speed;
    /// a double tap drifts, steering left leaves the road into the wall: a crash, then the car
    /// respawns on the road, straight, and drives through the checkpoints to the goal.
    /// </summary>
    [Fact]
    public void DrivePicksUpSteersDriftsBoostsCrashesRespawnsAndFinishes()
    {
        Fresh.Run(() =>
        {
            Play.Start(TO_CAR_SELECT + Logged.TUTORIAL_RACE + TO_FIRST_TRACK);
            Logged.Race();
            CoreGameController game = CoreGameController.getInstance();
            Assert.True(game.isState(CoreGameController.State.Playing));
            Assert.Throws<ArgumentException>(() => Play.Do("wait 1.5\ntap onBoostPressed"));
            string output = Play.Do("wait 1\nshow");
            Assert.Contains("_CoinText: 3\n", output);
            Assert.Contains("_TimerSecsText: 02\n", output);
            Assert.True(game.getGhostPosition(1).y > game.getGhostPosition(0).y && game.getGhostPosition(0).y > 5f);

            int topSpeed = game.getSpeedMPH();
            Play.Do("wait 0.5\ntap _BoostButton\nwait 0.5");
            Assert.True(game.getSpeedMPH() > topSpeed);
            Assert.False(game.showSkidmarks());
            Play.Do("key RightArrow\nwait 0.05\nkey RightArrow");
            Assert.True(game.showSkidmarks());

            Play.Do("wait 1\nhold LeftArrow 1.5\nwait 0.2");
            Assert.False(game.isCarOnRoad());
            Assert.Equal(0, game.getSpeedMPH());
            // Steering held while the crashed car waits does not turn it: it respawns and drives on straight.
            Play.Do("hold LeftArrow 0.6\nwait 1");
            Assert.True(game.isCarOnRoad());
            Assert.Equal(0f, game.getCarPosition().x, 2);
            Assert.Equal("screens: ID_HUD ID_GAME_OVER\n", Play.Do("wait 10\nscreens"));
            Assert.All(UnityEngine.Object.FindObjectsOfType<Checkpoint>(), c => Assert.True(c.checkpointReached()));
            Assert.Equal(0, Engine.ExceptionCount);
        });
    }

    /// <summary>
    /// The HUD's pause and Escape push the pause screen and stop the race, its close resumes
    /// it; retry asks first (once), then restarts to the car select counting a loss; the pause
    /// screen's menu button returns to the "Main" scene's track select.
    /// </summary>
    [Fact]
    public void PauseResumesRetriesAndQuitsToTheMenu()
    {
        Fresh.Run(() =>
        {
            Play.Start(TO_CAR_SELECT + Logged.TUTORIAL_RACE);
            RetryAndRace();
            CoreGameController game = CoreGameController.getInstance();
            Assert.Equal("screens: ID_HUD ID_PAUSE\n", Play.Do("tap HandlePause\nwait 1\nscreens"));
            Assert.True(game.isState(CoreGameController.State.Paused));
            float y = game.getCarPosition().y;
            Assert.Equal("screens: ID_HUD\n", Play.Do("wait 1\ntap HandleClose\nwait 1\nscreens"));
            Assert.True(game.isState(CoreGameController.State.Playing));
            Assert.True(game.getCarPosition().y > y);

            Assert.Equal("screens: ID_HUD ID_PAUSE\n", Play.Do("key Escape\nwait 1\nscreens"));
            int losses = OnlineProfile.getInstance().GetNumberOfLossesInARow();
            string output = Play.Do("tap HandleRetry\nwait 1\nscreens\nshow");
            Assert.Contains("screens: ID_HUD ID_PAUSE ID_POPUP\n_HeaderText: RETRY", output);
            Assert.Equal("screens: ID_HUD ID_CAR_SELECT\n", Play.Do("tap onRightButtonPress\nwait 2\nscreens"));
            Assert.Equal(losses + 1, OnlineProfile.getInstance().GetNumberOfLossesInARow());

            Play.Do("tap HandleNextClicked\nwait 4\ntap HandlePause\nwait 1");
            Assert.Equal("screens: ID_HUD ID_CAR_SELECT\n", Play.Do("tap HandleRetry\nwait 2\nscreens"));
            Play.Do("tap HandleNextClicked\nwait 4\ntap HandlePause\nwait 1");
            Assert.Equal("screens: ID_PREGAME_BG ID_TRACK_SELECT\n", Play.Do("tap OnMenuBtnPressed\nwait 3\nscreens"));
            Assert.Null(CoreGameController.getInstance());
            Assert.Equal(0, Engine.ExceptionCount);
        });
    }

    /// <summary>
    /// Crossing the tutorial's goal gives the results: the rows against both ghosts, the
    /// place, the first-win bonus and the coin tally; the profile keeps the best time and ghost,
    /// the completed level, the next levels unlocked, the coins and the loss to the hard ghost.
    /// Next steps to the online panel, whose Menu leaves for the "Main" scene's track select.
    /// </summary>
    [Fact]
    public void FinishShowsTheResultsAndSavesThemNextGoesBackToTheMenu()
    {
        Fresh.Run(() =>
        {
            string output = Play.Start(TO_CAR_SELECT + Logged.TUTORIAL_RACE + "wait 3\nscreens\nshow");
            Assert.Contains("screens: ID_HUD ID_GAME_OVER\n", output);
            Assert.Contains("_NameText: Travis Rophy\n_TimeText: 09.60\n_NameText: You\n_TimeText: 09.95\n_NameText: Max Edal\n_TimeText: 20.50\n", output);
            Assert.Contains("_WinPlaceText: 2<sup>ND</sup> PLACE\n", output);
            Assert.Contains("_WinCoinText: + 200 COINS\n", output);
            Assert.Contains("_CurrencyText: 203\n", output);
            OnlineProfile profile = OnlineProfile.getInstance();
            Assert.Equal(9.95f, profile.getBestTime("1-0", 1));
            Assert.True(File.Exists(Path.Combine(Engine.DataDir, "me", "1-0.tier.1.gst")));
            Assert.True(profile.hasCompletedLevel(false, "1-0"));
            Assert.False(profile.hasCompletedLevel(true, "1-0"));
            Assert.True(profile.isLevelUnlocked("1-1"));
            Assert.Equal(225 + 203, CurrencyController.getInstance().getSoftCurrency());
            Assert.Equal(1, profile.GetNumberOfLossesInARow());

            Assert.Equal("screens: ID_HUD ID_GAME_OVER\n", Play.Do("tap OnNextPressed\nwait 2\nscreens"));
            Assert.Equal("screens: ID_PREGAME_BG ID_TRACK_SELECT\n", Play.Do("tap OnMenuPressed\nwait 3\nscreens"));
            Assert.Equal(0, Engine.ExceptionCount);
        });
    }

    /// <summary>
    /// The results' rules over three more runs of the level: a slower time keeps the best time and its
    /// ghost, and a second basic win pays no bonus; a faster one (boosted) beats both ghosts: first
    /// place, the advanced bonus once, a new best time and ghost, the loss streak reset; a crash
    /// loses to the hard ghost again and counts a loss.
    /// </summary>
    [Fact]
    public void ResultsKeepTheBestTimePayFirstWinBonusesOnceAndCountLosses()
    {
        Fresh.Run(() =>
        {
            Play.Start(TO_CAR_SELECT + Logged.TUTORIAL_RACE);
            OnlineProfile profile = OnlineProfile.getInstance();
            string ghostFile = Path.Combine(Engine.DataDir, "me", "1-0.tier.1.gst");
            byte[] ghost = File.ReadAllBytes(ghostFile);
            int coins = CurrencyController.getInstance().getSoftCurrency();

            Play.Do(TO_FIRST_TRACK);
            Logged.Race();
            Assert.Contains("_WinPlaceText: 2<sup>ND</sup> PLACE\n", Play.Do("wait 30\nshow"));
            Assert.Equal(9.95f, profile.getBestTime("1-0", 1));
            Assert.Equal(ghost, File.ReadAllBytes(ghostFile));
            Assert.Equal(coins + 3, CurrencyController.getInstance().getSoftCurrency());
            Assert.Equal(2, profile.GetNumberOfLossesInARow());

            RetryAndRace();
            Assert.Contains("_WinPlaceText: 1<sup>ST</sup> PLACE\n", Play.Do("wait 3\ntap _BoostButton\nwait 30\nshow"));
            Assert.True(profile.getBestTime("1-0", 1) < 9.6f);
            Assert.NotEqual(ghost, File.ReadAllBytes(ghostFile));
            Assert.True(profile.hasCompletedLevel(true, "1-0"));
            Assert.Equal(coins + 3 + 3 + 300, CurrencyController.getInstance().getSoftCurrency());
            Assert.Equal(0, profile.GetNumberOfLossesInARow());

            RetryAndRace();
            Assert.Contains("_WinPlaceText: 2<sup>ND</sup> PLACE\n", Play.Do("hold LeftArrow 1.5\nwait 30\nshow"));
            Assert.True(profile.getBestTime("1-0", 1) < 9.6f);
            Assert.Equal(1, profile.GetNumberOfLossesInARow());
            Assert.Equal(0, Engine.ExceptionCount);
        });
    }

    /// <summary>
    /// Short of coins, buying the next car opens the upsell and leaves car and coins as
    /// they were; with coins bought (billing paid), buying takes the price, owns and selects the
    /// car, and once its unlock ceremony has played (the race waits for it) it can race; started again, the
    /// carousel opens on it and steps from it.
    /// </summary>
    [Fact]
    public void BuyingACarTakesItsPriceOrOpensTheUpsellWhenShort()
    {
        string dir = Fresh.NewDataDir();
        Fresh.Run(dir, () =>
        {
            string output = Play.Start(TO_CAR_SELECT + "tap ButtonScrollToNextCar true\nwait 2\ntap OnBuyPressed\nwait 1\nscreens");
            Assert.Contains("screens: ID_HUD ID_CAR_SELECT ID_SHOP_UPSELL\n", output);
            Assert.False(OnlineProfile.getInstance().isCarUnlocked("car7"));
            Assert.Equal(225, CurrencyController.getInstance().getSoftCurrency());

            OnePF.OpenIAB.TestPaid = true;
            Assert.Equal("screens: ID_HUD ID_CAR_SELECT\n", Play.Do("tap onCoinpackPurchase\nwait 2\ntap onContinuePressed\nwait 2\nscreens"));
            int coins = CurrencyController.getInstance().getSoftCurrency();
            Play.Do("tap OnBuyPressed\nwait 0.5");
            Assert.True(OnlineProfile.getInstance().isCarUnlocked("car7"));
            Assert.Equal("car7", OnlineProfile.getInstance().getSelectedCarId());
            Assert.Equal(coins - 1500, CurrencyController.getInstance().getSoftCurrency());
            Assert.True(CarSelect()._UnlockCeremonyInProgress);
            Assert.Equal("screens: ID_HUD ID_CAR_SELECT\n", Play.Do("tap HandleNextClicked\nwait 1\nscreens"));
            Play.Do("wait 2");
            Assert.False(CarSelect()._UnlockCeremonyInProgress);
            Assert.True(CarSelect()._RaceButton.gameObject.activeSelf);
            Assert.False(CarSelect()._BuyButton.gameObject.activeSelf);
            Assert.Equal("screens: ID_HUD\n", Play.Do("tap HandleNextClicked\nwait 1\nscreens"));
            Assert.Equal("car7", CoreGameController.getInstance().getCarId());
            Assert.Equal(0, Engine.ExceptionCount);
        });
        // Started again on the same data, the car select shows the bought car selected and raceable; the carousel,
        // opened on it, steps either way from it.
        Fresh.Run(dir, () =>
        {
            Assert.Contains("_CarNameText: Hatchback\n", Play.Start(TO_LEVEL_LATER + "show"));
            Assert.Equal("car7", OnlineProfile.getInstance().getSelectedCarId());
            Assert.True(CarSelect()._RaceButton.gameObject.activeSelf);
            Assert.False(CarSelect()._BuyButton.gameObject.activeSelf);
            string[] steps = { "NextCarBtn", "NextCarBtn", "PrevCarBtn", "PrevCarBtn", "NextCarBtn" };
            string[] cars = steps.Select(step => Play.Do("tap " + step + "\nwait 2\nshow").Split('\n')
                .First(line => line.StartsWith("_CarNameText: ")).Substring(14)).ToArray();
            Assert.Equal(new[] { "Coupe", "Rally", "Coupe", "Hatchback", "Coupe" }, cars);
        });
    }

    /// <summary>
    /// The engine row's upgrade button takes its cost and raises the upgrade, the row shows
    /// the next cost; its info button opens the top-speed info, the magnet row's the magnet info;
    /// short of coins, the upsell opens.
    /// </summary>
    [Fact]
    public void UpgradingACarTakesItsCostOrOpensTheUpsellWhenShort()
    {
        string dir = Fresh.NewDataDir();
        Fresh.Run(dir, () =>
        {
            Play.Start(TO_CAR_SELECT + "tap EngineUpgradeBtn\nwait 1");
            Assert.Equal(1, OnlineProfile.getInstance().getUpgradeIndex("car8_top_speed"));
            Assert.Equal(225 - 150, CurrencyController.getInstance().getSoftCurrency());
            Assert.Equal("300", CarSelect()._EngineUpgradeMenuItem._UpgradeBtnText.text);

            string output = Play.Do("tap onUpgradeInfoPressed\nwait 1\nscreens\nshow");
            Assert.Contains("screens: ID_HUD ID_CAR_SELECT ID_CAR_UPGRADE_INFO\n_HeaderText: TOP SPEED\n", output);
            // Each row's info button shows its own upgrade.
            Assert.Contains("_HeaderText: MAGNET\n", Play.Do("key Escape\nwait 1\ntap MagnetInfoBtn\nwait 1\nshow"));
            Assert.Equal("screens: ID_HUD ID_CAR_SELECT ID_SHOP_UPSELL\n", Play.Do("key Escape\nwait 1\ntap EngineUpgradeBtn\nwait 1\nscreens"));
            Assert.Equal(1, OnlineProfile.getInstance().getUpgradeIndex("car8_top_speed"));
            Assert.Equal(75, CurrencyController.getInstance().getSoftCurrency());
            Assert.Equal(0, Engine.ExceptionCount);
        });
        // Started again on the same data, the engine row still shows the next step's cost.
        Fresh.Run(dir, () =>
        {
            Play.Start(TO_LEVEL_LATER);
            Assert.Equal("300", CarSelect()._EngineUpgradeMenuItem._UpgradeBtnText.text);
            Assert.Equal(75, CurrencyController.getInstance().getSoftCurrency());
        });
    }
}
