/*
 * Controls the splash screen. It starts the additive load of the first scene and decides where to
 * go once that load is done. A Play press or a completed login picks a callback: first-launch
 * gameplay or the main menu. doInitialLoad then starts the load, and Update polls its progress.
 * When the load finishes, the callback runs once. The main-menu path then waits in Update until
 * the server config has loaded, checks the forced version, and only then builds the menu screens
 * and tears down the preloader.
 */
using System;
using System.Collections;
using UnityEngine;


public class SplashScreen : SMScreen
{
	/// <summary>
	/// Static; first set in Start from the device profile. After a login, afterLogin replaces it
	/// with the online profile's value.
	/// </summary>
	public static bool _FirstLaunch = false;

	private SplashScreenView _SplashScreenView;

	/// <summary>
	/// Stays at -1 until the Play or login flow stores the current epoch seconds.
	/// </summary>
	public static double _LoadingStartTime = -1f;

	/// <summary>
	/// Stays null until doInitialLoad runs. shouldShowLoginBtn uses that null to tell that no load
	/// has started yet.
	/// </summary>
	private AsyncOperation _LoadOp;
	private bool _IsSceneLoaded = false;
    private Action _OnSceneLoadCompleteCallback;
    private bool _WaitingOnOnlineProfile = false;

	private bool _FirstPressPlayAnalyticSent;

    public override void Awake()
    {
        Analytics.getInstance().splashScreenAwake();

		base.Awake ();

		_FirstPressPlayAnalyticSent = false;

        // Marks that screens are being shown from the preloader. removePreloaderElements clears
        // this flag again.
        ScreenManager._FromPreloader = true;
        _SplashScreenView = _View as SplashScreenView;
        _IsSceneLoaded = false;
        _OnSceneLoadCompleteCallback = null;
        _WaitingOnOnlineProfile = false;

		
	}

    public override void Start()
    {
        base.Start();

        _FirstLaunch = DeviceProfileBase.isFirstLaunch();
    }

    private void doInitialLoad ()
    {
        _SplashScreenView.setLoading(true);

        // On a first launch, the online profile is initialised and single-player EasyGhost start
        // data is set. The game then loads the configured first level straight away instead of the
        // "Main" scene.
        if (_FirstLaunch)
        {
            OnlineProfile.getInstance().init();
            CoreGameController.setLevelStartData(CoreGameController.MenuEntryType.SinglePlayer, CoreGameController.GameType.EasyGhost, null, 0, LeaderboardPanel.LeaderboardCategory.None, null);
            _LoadOp = Application.LoadLevelAdditiveAsync(Config.FIRST_LEVEL_ID);
        }
        else
        {
            _LoadOp = Application.LoadLevelAdditiveAsync("Main");
        }
    }


    private void onSceneLoadComplete ()
    {
        _IsSceneLoaded = true;

        if (_OnSceneLoadCompleteCallback != null)
        {
            // The callback is cleared after it runs, so the chosen destination runs only once.
            _OnSceneLoadCompleteCallback();
            _OnSceneLoadCompleteCallback = null;
        }
    }



	//=============================================
	// SMScreen overrides
	//=============================================
	public override void onBackPressed ()
	{
		// The quit prompt appears only while the splash screen is on top and no transition is
		// running. "NOPE" pops the prompt, and "YEAH" quits the application.
		if (ScreenManager.GetInstance().GetCurrentScreenId() == "ID_SPLASH_SCREEN" &&
			!ScreenManager.GetInstance().TransitionInProgress())
		{
			ScreenManager.GetInstance().createLoadingPopupScreen(PopupScreen.PopupType.TwoButtons,
                                                                                                                            "Quit Game",
                                                                                                                            "Are you sure you want to Quit the game?",
                                                                                                                            "NOPE",
                                                                                                                            new Action(ScreenManager.GetInstance().PopScreen),
                                                                                                                            "YEAH",
                                                                                                                            new Action(Application.Quit));
		}
	}

	//=============================================
	// Public functions
	//=============================================

	public void onPlayPressed()
    {
        _LoadingStartTime = SMUtils.getTimeSinceEpochSecs();
        
		// Play and login share one flag, so the first-play analytic is sent at most once per
		// screen instance, whichever button is pressed first.
		if (_FirstLaunch && !_FirstPressPlayAnalyticSent)
		{
			_FirstPressPlayAnalyticSent = true;

			Analytics.getInstance().firstPlayPressed();
		}
			
		// The destination has to be stored before doInitialLoad, because Update may find the load
		// finished and run the callback on a later frame.
		if (_FirstLaunch)
		{
			_OnSceneLoadCompleteCallback = gotoIngameFirstLaunch;
		}
		else
		{
            _OnSceneLoadCompleteCallback = gotoMainMenu;
		}

        doInitialLoad();
    }



    public void onLoginPressed()
    {
		if (_FirstLaunch && !_FirstPressPlayAnalyticSent)
		{
			_FirstPressPlayAnalyticSent = true;

			Analytics.getInstance().firstPlayPressed();
		}

        // LoadIfNetwork is given _onLoginPressed to run instead of calling it here.
        LoadIfNetwork(_onLoginPressed);
    }

    public void _onLoginPressed()
    {
		_SplashScreenView.setLoading(false);
        _LoadingStartTime = SMUtils.getTimeSinceEpochSecs();

        Hashtable dataIn = new Hashtable();
        // The login screen receives afterLogin as its callback, together with this screen's ID as
        // its origin.
        dataIn.Add("loginCallback", new Action(afterLogin));
        dataIn.Add("screenOrigin", "ID_SPLASH_SCREEN");
        ScreenManager.GetInstance().PushScreen("ID_LOGIN_OPTIONS", dataIn);
    }



    public bool IsSceneLoaded()
    {
        return _IsSceneLoaded;
    }

    public bool IsOnlineProfileLoaded()
    {
        // Reports the loaded state of ServerConfig, not of OnlineProfile.
        return Singleton<ServerConfig>.Instance.isLoaded();
    }




	//=============================================
	// MonoBehaviour functions
	//=============================================
    public override void Update()
    {
        base.Update();

        if (!_IsSceneLoaded)
        {
            // The load counts as done only when progress is exactly 1.
            if (_LoadOp != null &&
                _LoadOp.progress == 1f)
            {
                onSceneLoadComplete();
            }
        }
        // if we create the screens before scene is loaded, we could get nullrefs
        else if (_WaitingOnOnlineProfile && IsOnlineProfileLoaded())
        {
            _WaitingOnOnlineProfile = false;

            string forceVersion = ConfigFramework.getForceVersion();

            // A forced version is only checked when one is configured. Any bundle version that
            // differs from it shows a blocking update popup that opens the app store link, and the
            // menu screens are not pushed.
            if (forceVersion != null && SMApplicationHelper.BundleVersion() != forceVersion)
            {
                ScreenManager.GetInstance().createErrorPopupScreen(
                    MasterText.GetText("UPDATE_AVAILABLE"),
                    MasterText.GetText("NEW_VERSION_UPDATE"),
                    MasterText.GetText("UPDATE"),
                    () => { Application.OpenURL(ConfigFramework.getAppstoreLink()); });
            }
            else
            {
                // The background screen is pushed before the main menu, and only then is the
                // preloader removed.
                ScreenManager.GetInstance().PushScreen("ID_PREGAME_BG");
                ScreenManager.GetInstance().PushScreen("ID_MAIN_MENU");
                removePreloaderElements();
            }
        }
    }

	private void afterLogin ()
	{
		// Nothing happens if the user is still not logged in.
		if (SocialHelper.getInstance().IsLoggedIn())
		{
            _SplashScreenView.setLoading(true);

            // The loading state stays on until the profile sync finishes. Only then is the
            // first-launch flag re-read from the synced profile and the load started.
            OnlineProfile.getInstance().OnSync(() =>
            {
                _SplashScreenView.setLoading(false);

                _FirstLaunch = OnlineProfile.getInstance().IsFirstLaunch();

                if (_FirstLaunch)
                {
                    _OnSceneLoadCompleteCallback = gotoIngameFirstLaunch;
                }
                else
                {
                    _OnSceneLoadCompleteCallback = gotoMainMenu;
                }

                doInitialLoad();
            });
		}    
	}

    //=============================================
    // Helper Functions
    //=============================================

    public bool shouldShowLoginBtn ()
    {
        // The login button is offered only to a logged-out user before any scene load has started.
        return (!SocialHelper.getInstance().IsLoggedIn() && _LoadOp == null);
    }

    private void gotoIngameFirstLaunch()
    {
        AudioManager.getInstance().StopAudio("ID_INTRO_MUSIC");
        AudioManager.getInstance().StopAudio("ID_PREGAME_MUSIC");

        // The first-launch path stops the intro and pregame music and removes the preloader at
        // once. It does not wait for the server config.
        removePreloaderElements();
    }

    private void gotoMainMenu()
    {
        // Only raises the flag. Update does the rest once the server config has loaded.
        _WaitingOnOnlineProfile = true;
    }

    private void removePreloaderElements()
    {
        ScreenPrefabs[] sps = FindObjectsOfType<ScreenPrefabs>();

        for (int i = sps.Length - 1; i >= 0; i--)
        {
            // Only ScreenPrefabs objects marked as preloader objects are destroyed immediately;
            // the others stay in place.
            if (sps[i]._Preloader)
            {
                DestroyImmediate(sps[i].gameObject);
            }
        }

        ScreenManager.GetInstance().RemoveScreenById("ID_PREGAME_BG");
        ScreenManager.GetInstance().RemoveScreenById("ID_SPLASH_SCREEN");

        // Cleared last, after the preloader screens have been removed.
        ScreenManager._FromPreloader = false;
    }
}
