/*
 * Handles the options menu: audio toggles, external links, login and logout, rating, and a hidden
 * debug entry. Login pushes the login screen with a callback that pops the top screen. Logout
 * shows loading until SocialHelper calls back, then refreshes the buttons. The debug entry is a
 * tap sequence tracked in _CurState: build-number label, header, then the top-right, bottom-left
 * and bottom-right screen corners in that order. Each tap must be the state right after the
 * current one, and steps after the first must come within five seconds of the build-number tap.
 * Finishing the sequence pushes the debug screen.
 */
using System;
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

public class OptionsScreen : SMScreen
{
#pragma warning disable 0414
    private OptionsScreenView _OptionsScreenView;
    /// <summary>
    /// Starts at NONE; with _TimeToComplete it forms the debug tap sequence state.
    /// </summary>
    private OptionsDebugState _CurState;
    private DateTime _TimeToComplete;
#pragma warning restore 0414

    /// <summary>
    /// The three corner hit areas checked on each mouse press, built once in DebugAwake.
    /// </summary>
    private List<StateStruct> clickLinks;

    public OptionsScreen() : base()
    {
    }

    //---------------------------------------------------
    // Unity Methods
    //---------------------------------------------------

    public override void Awake()
    {
        base.Awake();
        _OptionsScreenView = _View as OptionsScreenView;
        DebugAwake();
    }

    public override void Update()
    {
        base.Update();
        DebugUpdate();
    }

    //---------------------------------------------------
    // Core
    //---------------------------------------------------

    public override void onBackPressed()
    {
        ScreenManager.GetInstance().PopScreen();
    }

    public void ToggleSfx()
    {
        // The click sound plays only when the toggle has just turned effects on.
        AudioManager.getInstance().ToggleSfxEnabled();
        if (AudioManager.getInstance().isSfxEnabled())
        {
            AudioManager.getInstance().PlayButtonClickAudio();
        }
    }

    public void ToggleMusic()
    {
        AudioManager.getInstance().ToggleMusicEnabled();
        if (AudioManager.getInstance().isMusicEnabled())
        {
            // Music restarts with the pregame track only when the toggle has just turned music on.
            AudioManager.getInstance().PlayMusic(AudioConfig.ID_PREGAME_MUSIC, false, true);
        }
    }

    public void OnCreditsPressed()
    {
        ScreenManager.GetInstance().ChangeScreen(ScreenIDConfig.ID_CREDITS);
    }

    public void OnMoreGamesPressed()
    {
        // A null or empty URL makes the button do nothing.
        if (!string.IsNullOrEmpty(Config.MORE_GAMES_URL))
        {
            Application.OpenURL(Config.MORE_GAMES_URL);
        }
    }

    public void OnLoginPressed()
    {
        Hashtable data = new Hashtable();
        // Handed to the login screen in the screen data under "loginCallback", together with this
        // screen's id as "screenOrigin".
        Action loginCallback = () =>
        {
            afterLogin();
        };
        data.Add("loginCallback", loginCallback);
        data.Add("screenOrigin", ScreenIDConfig.ID_OPTIONS);
        ScreenManager.GetInstance().PushScreen(ScreenIDConfig.ID_LOGIN_OPTIONS, data);
    }

    public void OnLogoutPressed()
    {
        // The loading widget stays visible until the logout callback has refreshed the login and
        // logout buttons.
        _OptionsScreenView.setLoading(true);
        SocialHelper.getInstance().Logout(() =>
        {
            _OptionsScreenView.updateLogInOutBtns();
            _OptionsScreenView.setLoading(false);
        });
    }

    public void OnRateGamePressed()
    {
        // Registers the rate-game action on this screen before popping it.
        AddPostTransitionAction(RateGameController.ACTION_RATE_GAME);
        ScreenManager.GetInstance().PopScreen();
    }

    public void OnFBLikePressed()
    {
        Application.OpenURL(Config.FREERACING_FB_PAGE);
    }

    public void OnPrivacyPressed()
    {
        Application.OpenURL(Config.PRIVACY_POLICY_URL);
    }

    public void OnGooglePlayAchievementsPressed()
    {
        Singleton<SMGooglePlay>.Instance.ShowAchievements();
    }

    public bool IsLoggedIn()
    {
        return SocialHelper.getInstance().IsLoggedIn();
    }

    public bool HaveRatedGame()
    {
        return OnlineProfile.getInstance().haveRatedGame();
    }

    public bool HaveLikedAllFBPromos()
    {
        return OnlineProfile.getInstance().haveLikedAllFB();
    }

    private void afterLogin()
    {
        ScreenManager.GetInstance().PopScreen();
    }

    //---------------------------------------------------
    // Debug For Build Number
    //---------------------------------------------------

    void DebugAwake()
    {
        // The corner squares are a tenth of the screen height, using integer division, so a
        // 1080-pixel-high screen gives 108-pixel squares.
        int clickSize = Screen.height / 10;
        Debug.Log("screen click size set to " + clickSize);
        clickLinks = new List<StateStruct>
        {
            new StateStruct
            {
                // The rects use Unity's screen coordinates, which start at the bottom-left, so a y
                // of height minus size is the top edge.
                current = OptionsDebugState.TOPRIGHT,
                rect = new Rect(Screen.width - clickSize, Screen.height - clickSize, clickSize, clickSize)
            },
            new StateStruct
            {
                current = OptionsDebugState.BOTTOMLEFT,
                rect = new Rect(0, 0, clickSize, clickSize)
            },
            new StateStruct
            {
                current = OptionsDebugState.BOTTOMRIGHT,
                rect = new Rect(Screen.width - clickSize, 0, clickSize, clickSize)
            }
        };
    }
    public void OnBuildNumPressed()
    {
        SetCurState(OptionsDebugState.BUILDNUM);
    }

    public void OnHeaderPressed()
    {
        SetCurState(OptionsDebugState.HEADER);
    }

    void DebugUpdate()
    {
        // Only presses inside a corner rect change the state; presses elsewhere leave it
        // untouched.
        if (Input.GetMouseButtonDown(0))
        {
            foreach (var item in clickLinks)
            {
                if (item.rect.Contains(Input.mousePosition))
                {
                    SetCurState(item.current);
                    return;
                }
            }
        }
    }

    private void SetCurState(OptionsDebugState state)
    {
        // A tap resets to NONE unless it is the next state after the current one. It also resets
        // when the sequence is past NONE and the five-second window has expired. For example, at
        // HEADER a BUILDNUM tap resets to NONE rather than restarting at BUILDNUM.
        if (_CurState != state-1 ||
            ((int)_CurState > 0 && DateTime.Now > _TimeToComplete))
        {
            _CurState = OptionsDebugState.NONE;
        }
        else
        {
            if (state == OptionsDebugState.BUILDNUM) 
            {
                // The window starts at the BUILDNUM tap, which is the only valid step from NONE.
                _TimeToComplete = DateTime.Now.Add(TimeSpan.FromSeconds(5));
            }
            _CurState = state;
            if (_CurState == OptionsDebugState.BOTTOMRIGHT)
            {
                showDebugScreen();
            }
        }
        Debug.Log("State: " + SMUtils.GetEnumName<OptionsDebugState>(_CurState));
    }

    private void showDebugScreen()
    {
        ScreenManager.GetInstance().PushScreen(ScreenIDConfig.ID_DEBUG);
    }

    /// <summary>
    /// The values are ordered so that each step's required predecessor is its own value minus one.
    /// </summary>
    enum OptionsDebugState
    {
        NONE = 0,
        BUILDNUM = 1,
        HEADER = 2,
        TOPRIGHT = 3,
        BOTTOMLEFT = 4,
        BOTTOMRIGHT = 5
    }

    /// <summary>
    /// Pairs a corner rect with the state that a tap inside it requests.
    /// </summary>
    private class StateStruct
    {
        public OptionsDebugState current;
        public Rect rect;
    }
}
