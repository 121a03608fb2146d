using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

public class SocialTests
{
    /// <summary>
    /// Sign-in is offered only while signed out: from the splash (Twitter) it goes on to the main menu, from
    /// the options (Facebook) back to the menu, from a leaderboard's Friends tab (Google Play) back to the
    /// leaderboard, each signed in to the cloud identity and the backend player.
    /// </summary>
    [Fact]
    public void EachSignInGoesBackWhereItCameFrom()
    {
        Fresh.Run(Logged.PlayedDataDir(), () =>
        {
            Assert.Contains("ID_SPLASH_SCREEN ID_LOGIN_OPTIONS", Play.Start("wait 3\ntap onLoginPressed\nwait 1\nscreens"));
            Assert.EndsWith("screens: ID_PREGAME_BG ID_MAIN_MENU\n", Play.Do("tap onTwitterPressed\nwait 3\nscreens"));
            Assert.True(Singleton<SMTwitter>.Instance.IsLoggedIn() && AWSBridge.IsLoggedIn());
            Assert.NotNull(SocialHelper.getInstance().GSUserId);
            Play.Do("tap onOptionsPressed\nwait 1");
            Assert.Throws<ArgumentException>(() => Play.Do("tap OnLoginPressed"));

            Assert.EndsWith("ID_OPTIONS ID_LOGIN_OPTIONS\n", Play.Do("tap OnLogoutPressed\nwait 3\ntap OnLoginPressed\nwait 1\nscreens"));
            Assert.EndsWith("screens: ID_PREGAME_BG ID_MAIN_MENU\n", Play.Do("tap onFacebookPressed\nwait 3\nscreens"));
            Assert.True(SocialHelper.getInstance().IsLoggedIn() && AWSBridge.IsLoggedIn());

            Play.Do("tap onOptionsPressed\nwait 1\ntap OnLogoutPressed\nwait 3\nkey Escape\nwait 1\ntap onMultiplayerPressed\nwait 2\ntap OnTierSelected 1\nwait 2\n"
                + "tap desert1\nwait 2\ntap _Btn 0\nwait 3\ntap _FriendsTabBtn\nwait 2");
            Assert.EndsWith("ID_LEADERBOARD ID_LOGIN_OPTIONS\n", Play.Do("tap OnSocialConnectClicked\nwait 1\nscreens"));
            Assert.EndsWith("screens: ID_PREGAME_BG ID_LEADERBOARD\n", Play.Do("tap onGooglePlayPressed\nwait 3\nscreens"));
            Assert.True(SocialHelper.getInstance().IsLoggedIn() && AWSBridge.IsLoggedIn());
            Assert.False(UnityEngine.Object.FindObjectOfType<LeaderboardPanelView>()._LoginObj.activeSelf);
        });
    }

    /// <summary>
    /// Sign-in on a first launch: a new account (its cloud dataset empty) leaves the profile as it is, one launch
    /// counted, so signing in at the splash goes on into the tutorial race as Play does.
    /// </summary>
    [Fact]
    public void SigningInOnAFirstLaunchGoesIntoTheTutorial()
    {
        Fresh.Run(() =>
        {
            Assert.EndsWith("screens: ID_HUD ID_CAR_SELECT\n", Play.Start("wait 3\ntap onLoginPressed\nwait 1\ntap onTwitterPressed\nwait 10\nscreens"));
            Assert.True(OnlineProfile.getInstance().IsFirstLaunch());
            Assert.True(CoreGameController.getInstance().isTutorialLevel());
            Assert.Equal(0, Engine.ExceptionCount);
        });
    }

    /// <summary>
    /// Profile sync: a signed-in player's profile goes to the cloud dataset when the app is
    /// suspended; on a reinstall, signing in again brings it back.
    /// </summary>
    [Fact]
    public void SigningInAgainAfterAReinstallRestoresTheProfile()
    {
        // The first launch plays the tutorial race to its results: a level complete and coins won.
        string dir = Logged.PlayedDataDir();
        Fresh.Run(dir, () =>
        {
            Play.Start("wait 3\ntap onLoginPressed\nwait 1\ntap onTwitterPressed\nwait 3\npause");
            string cloud = Directory.GetFiles(Path.Combine(Engine.DataDir, "aws", "cognitosync"), "OnlineProfile.json", SearchOption.AllDirectories).Single();
            Assert.Contains("_LevelSaveDatas", File.ReadAllText(cloud));
        });
        // A reinstall: the device's own data goes, the services' (GameSparks, AWS) stays.
        File.Delete(Path.Combine(dir, "playerprefs.json"));
        Directory.Delete(Path.Combine(dir, "aws", "cognito"), true);
        Fresh.Run(dir, () =>
        {
            Play.Start("wait 3");
            Assert.False(OnlineProfile.getInstance().hasCompletedLevel(false, Config.FIRST_LEVEL_ID));
            Assert.EndsWith("screens: ID_PREGAME_BG ID_MAIN_MENU\n", Play.Do("tap onLoginPressed\nwait 1\ntap onTwitterPressed\nwait 3\nscreens"));
            Assert.True(OnlineProfile.getInstance().hasCompletedLevel(false, Config.FIRST_LEVEL_ID));
            Assert.True(OnlineProfile.getInstance().getSoftCurrency() > ConfigFramework.STARTING_SOFT_CURRENCY);
        });
    }

    /// <summary>Signing out from the options leaves every login and offers sign-in again.</summary>
    [Fact]
    public void SignOutFromTheOptions()
    {
        Fresh.Run(Logged.LaunchedDataDir(), () =>
        {
            Play.Start(Logged.PLAY + "tap onOptionsPressed\nwait 1\ntap OnLoginPressed\nwait 1\ntap onGooglePlayPressed\nwait 3\ntap onOptionsPressed\nwait 1");
            string linked = AWSBridge.userId();
            OptionsScreenView view = UnityEngine.Object.FindObjectOfType<OptionsScreenView>();
            Assert.True(view._LogoutBtn.gameObject.activeSelf);
            Play.Do("tap OnLogoutPressed\nwait 3");
            Assert.False(SocialHelper.getInstance().IsLoggedIn());
            Assert.True(view._LoginBtn.gameObject.activeSelf);
            Assert.False(view._LogoutBtn.gameObject.activeSelf);
            Assert.NotEqual(linked, AWSBridge.userId());
        });
    }

    /// <summary>
    /// The menu shows no popup under the shipped config; when the server's forced version
    /// differs from this build's, coming back to the app at the menu shows the update popup.
    /// </summary>
    [Fact]
    public void MenuShowsTheUpdatePopupWhenTheForcedVersionDiffers()
    {
        Fresh.Run(Logged.LaunchedDataDir(), () =>
        {
            Assert.EndsWith("screens: ID_PREGAME_BG ID_MAIN_MENU\n", Play.Start(Logged.PLAY + "screens"));
            ConfigFramework.FORCE_VERSION_ANDROID = "9.9";
            Assert.EndsWith("ID_MAIN_MENU ID_ERROR_POPUP\n", Play.Do("pause\nresume\nwait 1\nscreens"));
            Assert.Contains("OpenURL " + ConfigFramework.getAppstoreLink(), Logged.Do("tap onMiddleButtonPress"));
        });
    }

    /// <summary>Back on the splash and on the menu asks first; NOPE stays, YEAH quits.</summary>
    [Fact]
    public void BackAsksBeforeQuitting()
    {
        Fresh.Run(Logged.LaunchedDataDir(), () =>
        {
            string output = Play.Start("wait 3\nkey Escape\nwait 1\nshow\ntap onLeftButtonPress\nwait 1\nscreens");
            Assert.Contains("_HeaderText: Quit Game", output);
            Assert.EndsWith("screens: ID_PREGAME_BG ID_SPLASH_SCREEN\n", output);
            Assert.False(Engine.QuitRequested);
            Assert.EndsWith("ID_MAIN_MENU ID_LOADING_POPUP\n", Play.Do("tap onPlayPressed\nwait 3\nkey Escape\nwait 1\nscreens"));
            Play.Do("tap onRightButtonPress\nwait 1");
            Assert.True(Engine.QuitRequested);
            Assert.Equal(0, Engine.ExceptionCount);
        });
    }

    /// <summary>
    /// The profile (the tutorial's result), the settings (music, sound) and the sign-in
    /// survive a restart on the same data, and a later launch goes to the menu.
    /// </summary>
    [Fact]
    public void ProfileAndSettingsSurviveARestart()
    {
        string dir = Logged.PlayedDataDir();
        Fresh.Run(dir, () =>
        {
            Assert.EndsWith("screens: ID_PREGAME_BG ID_MAIN_MENU\n", Play.Start(Logged.PLAY + "screens"));
            Assert.True(OnlineProfile.getInstance().hasCompletedLevel(false, Config.FIRST_LEVEL_ID));
            Assert.True(OnlineProfile.getInstance().getSoftCurrency() > ConfigFramework.STARTING_SOFT_CURRENCY);
            Play.Do("tap onOptionsPressed\nwait 1\ntap _MusicCheckbox\ntap _SfxCheckbox\ntap OnLoginPressed\nwait 1\ntap onTwitterPressed\nwait 3");
        });
        Fresh.Run(dir, () =>
        {
            Play.Start("wait 3");
            Assert.False(AudioManager.getInstance().isMusicEnabled());
            Assert.False(AudioManager.getInstance().isSfxEnabled());
            Assert.True(Singleton<SMTwitter>.Instance.IsLoggedIn());
            Assert.True(AWSBridge.IsLoggedIn());
        });
    }
}
