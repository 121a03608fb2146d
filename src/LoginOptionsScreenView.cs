/*
 * Screen view that shows each login button only when its platform has a logger that is not logged
 * in, and shows a loading widget that the screen toggles.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoginOptionsScreenView : SMScreenView
{
	private LoginOptionsScreen _LoginOptionsScreen;
	
	public Button _FacebookBtn;

    public Button _TwitterBtn;
	
	public Button _GameCenterBtn;

	public Button _GooglePlayBtn;
	
	public LoadingWidget _LoadingWidget;
	
	/// <summary>
	/// Hides loading before checking the buttons.
	/// </summary>
	public override void init(SMScreen screen)
	{
        base.init(screen);
		
		_LoginOptionsScreen = screen as LoginOptionsScreen;
		
		setLoading(false);
		setupButtons();
	}
	
	private void setupButtons() {
		checkButton(SocialHelper.SocialPlatform.FACEBOOK, _FacebookBtn);
		checkButton(SocialHelper.SocialPlatform.TWITTER, _TwitterBtn);
		checkButton(SocialHelper.SocialPlatform.GOOGLE_PLAY, _GooglePlayBtn);
		checkButton(SocialHelper.SocialPlatform.GAME_CENTER, _GameCenterBtn);
	}
	
	private void checkButton(SocialHelper.SocialPlatform platform, Button button) {
		ISMLoggerInner sMLoggerInner = SocialHelper.getInstance().getLoggerInner(platform);
		// A platform with no logger, or one already logged in, has its button hidden.
		button.gameObject.SetActive((sMLoggerInner != null) && sMLoggerInner.NotLoggedIn());
	}
	
    public override void setLoading(bool loading)
    {
		_LoadingWidget.gameObject.SetActive(loading);
	}
}
