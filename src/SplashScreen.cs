/*
 * Runs the first screen. Play starts an additive load of the first race level on a first launch,
 * or of the Main scene otherwise; login goes through the login options screen first. Update polls
 * the load and, at full progress, runs a one-shot callback chosen before the load began. The
 * first-launch path tears down the preloader screens. The main-menu path waits for server config,
 * then checks a forced version and either shows an update popup or pushes the main menu.
 */
using System;
using System.Collections;
using UnityEngine;

public class SplashScreen : SMScreen
{
    private SplashScreenView _SplashScreenView;

    private AsyncOperation _LoadOp;
    
    /// <summary>
    /// Set once the load finishes; from then on Update switches to waiting on server config.
    /// </summary>
    private bool _IsSceneLoaded;
	/// <summary>
	/// Must be assigned before doInitialLoad so it is in place when the load completes.
	/// </summary>
	private Action _OnSceneLoadCompleteCallback;

	/// <summary>
	/// Set in Start from the device, and may be replaced after login from the synced profile.
	/// </summary>
	public static bool _FirstLaunch;

    private bool _WaitingOnOnlineProfile;

    /// <summary>
    /// Limits the first-press analytics event to one per screen instance, whether play or login
    /// comes first.
    /// </summary>
    private bool _FirstPressPlayAnalyticSent;

	/// <summary>
	/// Seconds since epoch when loading began; -1 until play or login is pressed.
	/// </summary>
	public static double _LoadingStartTime = -1;

    public override void Awake()
    {
		Analytics.getInstance().splashScreenAwake();
        base.Awake();
        _FirstPressPlayAnalyticSent = false;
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

    private void doInitialLoad()
    {
        _SplashScreenView.setLoading(true);
		if (_FirstLaunch)
        {
            // On first launch the profile is initialised and single-player easy-ghost start data
            // is set before the level load begins.
            OnlineProfile.getInstance().init();
            CoreGameController.setLevelStartData(CoreGameController.MenuEntryType.SinglePlayer, CoreGameController.GameType.EasyGhost);
            _LoadOp = Application.LoadLevelAdditiveAsync(Config.FIRST_LEVEL_ID);
        }
        else
        {
            _LoadOp = Application.LoadLevelAdditiveAsync("Main");
        }
    }
	
	private void onSceneLoadComplete()
    {
        _IsSceneLoaded = true;
        if (_OnSceneLoadCompleteCallback != null)
        {
            _OnSceneLoadCompleteCallback();
            // Clearing after the call means a later completion cannot rerun it.
            _OnSceneLoadCompleteCallback = null;
        }
    }

	public override void onBackPressed()
	{
		//tell it to not quit when backing out of other screens
		if (ScreenManager.GetInstance().GetCurrentScreenId() == "ID_SPLASH_SCREEN" && ScreenManager.GetInstance().TransitionInProgress() == false)
		{
			// NOPE pops the popup; YEAH quits the application.
			ScreenManager.GetInstance().createLoadingPopupScreen(PopupScreen.PopupType.TwoButtons, "Quit Game", "Are you sure you want to Quit the game?", "NOPE", ScreenManager.GetInstance().PopScreen, "YEAH", Application.Quit);
		}
	}

    public void onPlayPressed()
    {
		_LoadingStartTime = SMUtils.getTimeSinceEpochSecs();
        if (_FirstLaunch && _FirstPressPlayAnalyticSent == false)
        {
            _FirstPressPlayAnalyticSent = true;
            Analytics.getInstance().firstPlayPressed();
        }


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
        if (_FirstLaunch && _FirstPressPlayAnalyticSent == false)
        {
            _FirstPressPlayAnalyticSent = true;
            Analytics.getInstance().firstPlayPressed();
        }

        LoadIfNetwork(_onLoginPressed);
    }

    public void _onLoginPressed()
    {
        // Clears the loading state before pushing the login options, which call afterLogin when
        // done.
        _SplashScreenView.setLoading(false);
        _LoadingStartTime = SMUtils.getTimeSinceEpochSecs();
        Hashtable loginData = new Hashtable();
		loginData.Add("loginCallback", new Action(this.afterLogin));
        loginData.Add("screenOrigin", "ID_SPLASH_SCREEN");
        ScreenManager.GetInstance().PushScreen("ID_LOGIN_OPTIONS", loginData);
    }

	public bool IsSceneLoaded()
	{
		return _IsSceneLoaded;
	}

	public bool IsOnlineProfileLoaded()
	{
        return Singleton<ServerConfig>.Instance.isLoaded();
	}

    public override void Update()
    {
        base.Update();
        if (_IsSceneLoaded == false)
        {
            // The completion is seen on the first frame the operation reports progress of exactly
            // 1.0.
            if (_LoadOp != null && _LoadOp.progress == 1.0f)
            {
                onSceneLoadComplete();
            }
        }
        else
        {
            // Only the main-menu path sets this, so a first launch never reaches the version
            // check.
            if(_WaitingOnOnlineProfile)
            {
                if(IsOnlineProfileLoaded())
                {
                    _WaitingOnOnlineProfile = false;

			        string forceVersion = ConfigFramework.getForceVersion();
			        // A null force version skips the check. Any other bundle version triggers the
			        // popup, whose button only opens the store link and never continues to the
			        // menu.
			        if(forceVersion != null && SMApplicationHelper.BundleVersion() != forceVersion)
			        {
				        ScreenManager.GetInstance().createErrorPopupScreen(MasterText.GetText("FORCE_VERSION_TITLE"), MasterText.GetText("FORCE_VERSION_CONTENT"), MasterText.GetText("UPDATE"), 
					        () => 
					        {
						        Application.OpenURL(ConfigFramework.getAppstoreLink());
					        }, 
					        null
				        );
			        }
			        else
			        {
						ScreenManager.GetInstance().PushScreen("ID_PREGAME_BG");
                        ScreenManager.GetInstance().PushScreen("ID_MAIN_MENU");
						removePreloaderElements();
			        }
                }
            }
        }
    }

	private void afterLogin()
	{
		// If login did not succeed, nothing happens and the splash stays as it is.
		if (SocialHelper.getInstance().IsLoggedIn())
		{
			_SplashScreenView.setLoading(true);
			OnlineProfile.getInstance().OnSync(
                ()=>
                {
                    _SplashScreenView.setLoading(false);
                    // First-launch status is re-read from the synced profile, so the profile
                    // rather than the device decides which scene loads.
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
                }
            );
		}
	}

    public bool shouldShowLoginBtn()
    {
        // Login stays hidden once a load has started, even if the player is logged out.
        return !SocialHelper.getInstance().IsLoggedIn() && _LoadOp == null;
    }

    private void gotoIngameFirstLaunch()
    {
        AudioManager.getInstance().StopAudio("ID_INTRO_MUSIC");
        AudioManager.getInstance().StopAudio("ID_PREGAME_MUSIC");
        removePreloaderElements();
    }

	private void gotoMainMenu()
    {
        _WaitingOnOnlineProfile = true;
    }

	private void removePreloaderElements()
	{
		ScreenPrefabs[] screenPrefabs = GameObject.FindObjectsOfType<ScreenPrefabs>();
		// Walks backwards over the found objects and immediately destroys only those flagged as
		// preloader.
		for (int index = screenPrefabs.Length - 1; index >= 0; index--)
		{
			if (screenPrefabs[index]._Preloader == true)
			{
				GameObject.DestroyImmediate(screenPrefabs[index].gameObject);
			}
		}
		ScreenManager.GetInstance().RemoveScreenById("ID_PREGAME_BG");
		ScreenManager.GetInstance().RemoveScreenById("ID_SPLASH_SCREEN");
		
		ScreenManager._FromPreloader = false;
	}
}
