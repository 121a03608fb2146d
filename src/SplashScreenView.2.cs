/*
 * Splash screen view. It shows either the Play and login buttons or a loading widget. Once the
 * server config has loaded, and only if the screen allows login, it slides the login button in
 * from off screen. init moves the button off screen and remembers its layout position, and Update
 * brings it back to that position once.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class SplashScreenView : SMScreenView 
{
    private SplashScreen _SplashScreen;

    [Header("Prefab Fields")]

    public Button _LoginBtn;
    public Button _PlayBtn;

    public LoadingWidget _LoadingWidget;

    /// <summary>
    /// Set in init and cleared after the one check in Update, so the login button animation runs at
    /// most once.
    /// </summary>
    private bool _WaitingForOnlineProfile;

    private RectTransform _LoginBtnRectTrans;
    /// <summary>
    /// The login button's layout X position, recorded before the button is moved off screen.
    /// </summary>
    private float _LoginBtnX;


    //=============================================
    // SMScreenView overrides
    //=============================================
    public override void init (SMScreen screen)
    {
        base.init(screen);

        _SplashScreen = screen as SplashScreen;

        _WaitingForOnlineProfile = true;

        _LoginBtnRectTrans = _LoginBtn.GetComponent<RectTransform>();
        _LoginBtnX = _LoginBtnRectTrans.anchoredPosition.x;

        // Pushes the button right by the screen width in pixels. For example, a layout X of 120 on
        // a 1080 pixel wide screen starts the button at 1200.
        _LoginBtnRectTrans.anchoredPosition = new Vector2(_LoginBtnX + Screen.width, _LoginBtnRectTrans.anchoredPosition.y);
    }


    //=============================================
    // MonoBehaviour functions
    //=============================================
    public void Update()
    {
        // Checked every frame until the server config reports loaded, then never again.
        if (_WaitingForOnlineProfile && _SplashScreen.IsOnlineProfileLoaded())
        {
            _WaitingForOnlineProfile = false;

            if (_SplashScreen.shouldShowLoginBtn())
            {
                _LoginBtn.gameObject.SetActive(true);

                // Tweens X from its off-screen position back to the stored layout X over 0.5
                // seconds with an overshooting ease. Y is kept as it is on every step.
                iTween.ValueTo(gameObject,
                               iTween.Hash("time", 0.5f,
                                           "easetype", iTween.EaseType.easeOutBack,
                                           "from", _LoginBtnRectTrans.anchoredPosition.x,
                                           "to", _LoginBtnX,
                                           "onupdate", new Action<object>((object newVal) =>
                                           {
                                               _LoginBtnRectTrans.anchoredPosition = new Vector2((float)newVal, _LoginBtnRectTrans.anchoredPosition.y);
                                           })));
            }
        }
    }

    //=============================================
    // Helper functions
    //=============================================

    public override void setLoading (bool loading)
    {
        // Play and the loading widget are shown in opposite states. Login also requires the user
        // to be logged out, so a logged-in user never sees it.
        _PlayBtn.gameObject.SetActive(!loading);
        _LoginBtn.gameObject.SetActive(!loading && !SocialHelper.getInstance().IsLoggedIn());
        _LoadingWidget.gameObject.SetActive(loading);
    }

}
