/*
 * Runs the main menu. On start it reports the launch loading time, then shows at most one pending
 * popup, with a local-notification reward offer taking priority over an update popup. OnResume
 * repeats that check. The buttons open options or change to area select, passing an isMultiplayer
 * flag in the screen data. Single play first shows the view's loading widget and runs through
 * NetworkController.RunUnderTimeout; both callbacks passed there end in gotoAreaSelect, which
 * hides the widget again. Back raises a quit confirmation popup.
 */
using System;
using UnityEngine;

public class MainMenuScreen : SMScreen
{
    public const float QUICKPLAY_TIME_VARIANCE_SECS = 2.0f;
    public const float QUICKPLAY_MAX_DATA_WITHIN_VARIANCE = 10.0f;

    public const string QUIT_PROMPT_HEADER_TEXT = "Quit Game";
    public const string QUIT_PROMPT_BODY_TEXT = "Are you sure you want to Quit the game?";

    private string _QuickplayLevelId;
    private AudioSource _ClickSound;
    private MainMenuScreenView _MainMenuScreenView;

    public MainMenuScreen()
    {

    }

    public override void Awake()
    {
        base.Awake();
        // The view attached to this screen must be a MainMenuScreenView; any other type leaves
        // this null, and every later setLoading call would then throw.
        _MainMenuScreenView = _View as MainMenuScreenView;
    }

    public override void Start()
    {
        base.Start();

        // Runs only when the splash screen recorded a positive start time. The reported duration
        // is the current epoch seconds minus that start, so a start of 1000 and a now of 1004
        // reports 4.
        if (SplashScreen._LoadingStartTime > 0) { Analytics.getInstance().launchLoadingTime(SMUtils.getTimeSinceEpochSecs() - SplashScreen._LoadingStartTime, SplashScreen._FirstLaunch); }

        checkForRewardsAndPopups();
    }

    public override void Update()
    {
        base.Update();
    }

    public override void onBackPressed()
    {
        // Does nothing unless the main menu is the current screen and no transition is running, so
        // a back press during a transition or under another screen is ignored here.
        if (ScreenManager.GetInstance().GetCurrentScreenId() == ScreenIDConfig.ID_MAIN_MENU && !ScreenManager.GetInstance().TransitionInProgress())
        {
            // "NOPE" pops the popup and returns to the menu; "YEAH" quits the application.
            ScreenManager.GetInstance().createLoadingPopupScreen(PopupScreen.PopupType.TwoButtons, QUIT_PROMPT_HEADER_TEXT, QUIT_PROMPT_BODY_TEXT, "NOPE", delegate()
            {
                ScreenManager.GetInstance().PopScreen();
            }, "YEAH", delegate()
            {
                Application.Quit();
            });
        }
    }

    public override void OnResume()
    {
        // Applies the same one-popup-at-most priority check each time the screen resumes.
        checkForRewardsAndPopups();
    }

    public void onOptionsPressed()
    {
        ScreenManager.GetInstance().PushScreen(ScreenIDConfig.ID_OPTIONS);
    }

    public void onSinglePlayPressed()
    {
        _MainMenuScreenView.setLoading(true);
        // Passed to RunUnderTimeout alongside the normal callback, and it also hides the loading
        // widget before moving to area select.
        Action forceUnlock = () =>
        {
            _MainMenuScreenView.setLoading(false);
            gotoAreaSelect(false);
        };
        Singleton<NetworkController>.Instance.RunUnderTimeout(ConfigFramework.GLOBAL_TIMEOUT_SECS, null, () =>
        {
            gotoAreaSelect(false);
        }, forceUnlock, false);
    }

    public void onMultiplayerPressed()
    {
        gotoAreaSelect(true);
    }

    private void checkForRewardsAndPopups()
    {
        LocalNotificationRewardData data = Singleton<LocalNotificationController>.Instance.getLocalNotificationRewardData();
        // The returns after each show make sure one check never opens both the reward offer and
        // the update popup.
        if (data != null)
        {
            Singleton<LocalNotificationController>.Instance.showOfferPopup(data);
            return;
        }

        if (Singleton<UpdatePopupManager>.Instance.hasPopupToShow())
        {
            Singleton<UpdatePopupManager>.Instance.showPopup();
            return;
        }
    }

    private void afterLogin()
    {
        if (SocialHelper.getInstance().IsLoggedIn())
        {
            gotoAreaSelect(false);
        }
        else
        {
            _MainMenuScreenView.setLoading(false);
        }
    }

    private void gotoAreaSelect(bool isMultiplayer)
    {
        // Hides the loading widget for every caller, including the single-play timeout paths.
        _MainMenuScreenView.setLoading(false);

        System.Collections.Hashtable data = new System.Collections.Hashtable();
        data.Add("isMultiplayer", isMultiplayer);

        // Single player changes screen directly, while multiplayer goes through the inherited
        // ChangeScreenIfNetwork with the same data.
        if (!isMultiplayer)
        {
            ScreenManager.GetInstance().ChangeScreen(ScreenIDConfig.ID_AREA_SELECT, data);
        }
        else
        {
            ChangeScreenIfNetwork(ScreenIDConfig.ID_AREA_SELECT, data);
        }
    }
}
