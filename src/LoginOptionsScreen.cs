/*
 * Screen offering social sign-in buttons. Awake reads a login callback and the screen of origin
 * from the data. A platform press, when online and not yet logged in, shows loading, subscribes to
 * both the platform logger's OnLogin and SocialHelper's OnLogin, then starts the login. Success
 * arrives through SocialHelper, which runs the callback after the screen is popped. A failure on
 * either path shows a popup and drops the SocialHelper handler.
 */
using System;

public class LoginOptionsScreen : SMScreen
{
	public const string LOGIN_CALLBACK_KEY = "loginCallback";
    public const string SCREEN_ORIGIN_KEY = "screenOrigin";

	private LoginOptionsScreenView _LoginOptionsScreenView;
	
	private Action _OnLoginCallback;
    private string _ScreenOrigin;

    public LoginOptionsScreen() { }
	
	public override void Awake() {
		base.Awake();
		
		_LoginOptionsScreenView = _View as LoginOptionsScreenView;

        // The as casts give null when a key is missing or holds another type.
        _OnLoginCallback = _Data[LOGIN_CALLBACK_KEY] as Action;
        _ScreenOrigin = _Data[SCREEN_ORIGIN_KEY] as string;

        Analytics.getInstance().loginShow(_ScreenOrigin);
    }

    public override void Start()
    {
        base.Start();
    }

    public void HandleClose()
    {
        ScreenManager.GetInstance().PopScreen();
    }

    public override void onBackPressed() {
		// Back resets the splash loading time to -1 before closing.
		SplashScreen._LoadingStartTime = -1;
		HandleClose();
	}

	public void onFacebookPressed() {
		buttonPressed(SocialHelper.SocialPlatform.FACEBOOK);
	}
	
	public void onTwitterPressed() {
		buttonPressed(SocialHelper.SocialPlatform.TWITTER);
	}
	
	public void onGooglePlayPressed() {
		buttonPressed(SocialHelper.SocialPlatform.GOOGLE_PLAY);
	}
	
	/// <summary>
	/// A Game Center press does nothing here.
	/// </summary>
	public void onGameCenterPressed() {
	}
	
	private void buttonPressed(SocialHelper.SocialPlatform platform) {
		if (!(SMUtils.hasInternetConnection())) {
			ScreenManager.GetInstance().createNetworkErrorPopupScreen();
		}
		else {
			ISMLoggerInner smLoggerInner = SocialHelper.getInstance().getLoggerInner(platform);

			if (smLoggerInner.NotLoggedIn()) {
				Analytics.getInstance().loginInit(_ScreenOrigin, smLoggerInner.Name());

                // The loading start time is recorded only when opened from the splash screen.
                if (_ScreenOrigin == "ID_SPLASH_SCREEN")
				    SplashScreen._LoadingStartTime = SMUtils.getTimeSinceEpochSecs();
				
				_LoginOptionsScreenView.setLoading(true);
				
				// Handlers are added on every press; each is removed inside the callbacks.
				smLoggerInner.OnLogin += afterLoggerLogin;
                SocialHelper.getInstance().OnLogin += onSuccessfulSocialHelperLogin;

                smLoggerInner.Login();
			}
		}
	}
	
	/// <summary>
	/// Removes itself first, so it runs once per attempt. This path reports only failure; success
	/// is left to onSuccessfulSocialHelperLogin.
	/// </summary>
	private void afterLoggerLogin(ISMLoggerInner smLoggerInner) {
		smLoggerInner.OnLogin -= afterLoggerLogin;
	
		if (smLoggerInner.NotLoggedIn()) {
			unsuccessfulLoginAttempt(smLoggerInner);
		}
		
		// There is no else path as the closing of the page is handled through SocialHelpers.OnLogin callback instead...		
	}

    private void onSuccessfulSocialHelperLogin(ISMLoggerInner smLoggerInner) {
		if (smLoggerInner.NotLoggedIn()) {
			// Note similar code is coppied above, don't update one without updating both..
			// unsubscribe from loginManager
			smLoggerInner.OnLogin -= afterLoggerLogin;		// don't want to run after login  chain if we've already ran this one (it might have ran first)

            unsuccessfulLoginAttempt(smLoggerInner);
		}
		else {
			// Success removes the SocialHelper handler, hides loading, queues the callback for
			// after the transition and pops this screen.
			Analytics.getInstance().loginComplete(_ScreenOrigin, smLoggerInner.Name());

			SocialHelper.getInstance().OnLogin -= onSuccessfulSocialHelperLogin;
			
			_LoginOptionsScreenView.setLoading(false);
			
			AddPostTransitionAction(_OnLoginCallback);
			
			ScreenManager.GetInstance().PopScreen();
		}
	}
	
	/// <summary>
	/// The popup's button pops the popup. Loading is hidden and the SocialHelper handler removed,
	/// so a later press starts cleanly.
	/// </summary>
	private void unsuccessfulLoginAttempt(ISMLoggerInner smLoggerInner) {
		ScreenManager.GetInstance().createErrorPopupScreen(
			"LOGIN FAILED",
			"Sorry, there was a problem signing you in, please check your internet connection and try again later.",
			"OK",
			ScreenManager.GetInstance().PopScreen
		);
		
		_LoginOptionsScreenView.setLoading(false);
		
		SocialHelper.getInstance().OnLogin -= onSuccessfulSocialHelperLogin;
	}
}
