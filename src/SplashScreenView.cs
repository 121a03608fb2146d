/*
 * Controls the splash buttons. Init parks the login button one screen width to the right. Update
 * waits for server config, then slides the button back to its resting x with a half-second
 * easeOutBack tween, but only if the screen says login should be offered. setLoading swaps both
 * buttons for the loading widget.
 */
using UnityEngine;
using UnityEngine.UI;

public class SplashScreenView: SMScreenView
{
    private SplashScreen _SplashScreen;
    public Button _LoginBtn;
    public Button _PlayBtn;
    public LoadingWidget _LoadingWidget;

    private bool _WaitingForOnlineProfile;

    private RectTransform _LoginBtnRectTrans;
    private float _LoginBtnX;

    public override void init(SMScreen screen)
    {
        base.init(screen);
        _SplashScreen = screen as SplashScreen;
        // Polled in Update and cleared after the first successful check, so the slide-in runs at
        // most once.
        _WaitingForOnlineProfile = true;
        _LoginBtnRectTrans = _LoginBtn.GetComponent<RectTransform>();
        // The resting x is saved before the button is moved away, so the tween has a target.
        _LoginBtnX = _LoginBtnRectTrans.anchoredPosition.x;
        _LoginBtnRectTrans.anchoredPosition = new Vector2(_LoginBtnX + Screen.width, _LoginBtnRectTrans.anchoredPosition.y);
    }

    public void Update()
    {
        if(_WaitingForOnlineProfile)
        {
            if(_SplashScreen.IsOnlineProfileLoaded())
            {
                _WaitingForOnlineProfile = false;
                if(_SplashScreen.shouldShowLoginBtn())
                {
                    _LoginBtn.gameObject.SetActive(true);

                    iTween.ValueTo(base.gameObject, iTween.Hash(
                        "time", 0.5f, 
                        "easetype", iTween.EaseType.easeOutBack, 
                        "from", _LoginBtnRectTrans.anchoredPosition.x, 
                        "to", _LoginBtnX, 
                        "onupdate", (System.Action<object>)( (object newVal) =>
                        {
                            _LoginBtnRectTrans.anchoredPosition = new Vector2((float)newVal, _LoginBtnRectTrans.anchoredPosition.y);
                        } )
                    ));
                }
            }
        }
    }

	public override void setLoading(bool loading)
	{
		_PlayBtn.gameObject.SetActive(!loading);
		// Login shows only when not loading and not logged in.
		_LoginBtn.gameObject.SetActive(!loading && !SocialHelper.getInstance().IsLoggedIn());
		_LoadingWidget.gameObject.SetActive(loading);
	}
}
