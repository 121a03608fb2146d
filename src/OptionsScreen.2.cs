/*
 * Options screen. It toggles sound, opens links, and handles login, logout and rating. A hidden
 * gesture opens the debug screen. Press build number, then header, then tap the top-right,
 * bottom-left and bottom-right corners, all within five seconds of the first press. Each step must
 * be the next enum value, or the sequence resets.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using I2.Loc;
using UnityEngine.UI;

public class OptionsScreen : SMScreen {

    OptionsScreenView _OptionsScreenView;

	#region Debug
	class StateStruct {
		public OptionsDebugState current;
		public Rect rect;
	}
	private enum OptionsDebugState {
		NONE,
		BUILDNUM,
		HEADER,
		TOPRIGHT,
		BOTTOMLEFT,
		BOTTOMRIGHT
	}
	private OptionsDebugState _CurState;
	private DateTime _TimeToComplete;
	List<StateStruct> clickLinks;
	#endregion

	public override void Awake() {
		base.Awake();

		_OptionsScreenView = _View as OptionsScreenView;

		DebugAwake();
	}

	public override void Update() {
		base.Update();

		DebugUpdate();
	}

	public override void onBackPressed() {
		ScreenManager.GetInstance().PopScreen();
	}

	public void ToggleSfx() {
        AudioManager.getInstance().ToggleSfxEnabled();

        if (AudioManager.getInstance().isSfxEnabled()) {
            AudioManager.getInstance().PlayButtonClickAudio();
        }
    }

	public void ToggleMusic() {
        AudioManager.getInstance().ToggleMusicEnabled();

        if (AudioManager.getInstance().isMusicEnabled()) {
            AudioManager.getInstance().PlayMusic("ID_PREGAME_MUSIC", loop: false);
        }
    }

	public void OnCreditsPressed() {
		ScreenManager.GetInstance().ChangeScreen("ID_CREDITS");
	}

	public void OnMoreGamesPressed() {
        // A null or empty URL makes this button do nothing.
        if (!String.IsNullOrEmpty(Config.MORE_GAMES_URL)) {
            Application.OpenURL(Config.MORE_GAMES_URL);
        }
    }

	public void OnLoginPressed() {
		Hashtable data = new Hashtable();

		Action loginCallback = () => {
			afterLogin();
		};
		// The login screen gets a callback that pops back and the origin id.
		data.Add("loginCallback", loginCallback);
		data.Add("screenOrigin", "ID_OPTIONS");

		ScreenManager.GetInstance().PushScreen("ID_LOGIN_OPTIONS", data);
	}

	public void OnLogoutPressed() {
		// The loading widget stays up until the logout callback, which also swaps the login and
		// logout buttons.
		_OptionsScreenView.setLoading(true);
		SocialHelper.getInstance().Logout(
			() => {
				_OptionsScreenView.updateLogInOutBtns();
				_OptionsScreenView.setLoading(false);
			}
		);
	}

	public void OnRateGamePressed() {
		// The rate action is registered on this screen before it pops.
		AddPostTransitionAction(RateGameController.ACTION_RATE_GAME);

		ScreenManager.GetInstance().PopScreen();
	}

	public void OnFBLikePressed() {
        Application.OpenURL(Config.FREERACING_FB_PAGE);
    }

    public void OnPrivacyPressed() {
		Application.OpenURL(Config.PRIVACY_POLICY_URL);
	}

	public bool IsLoggedIn() {
		return SocialHelper.getInstance().IsLoggedIn();
	}

	public bool HaveRatedGame() {
		return OnlineProfile.getInstance().haveRatedGame();
	}

	public bool HaveLikedAllFBPromos() {
		return OnlineProfile.getInstance().haveLikedAllFB();
	}

	private void afterLogin() {
        ScreenManager.GetInstance().PopScreen();
    }


	#region Debug
	void DebugAwake() {
		// Integer division gives a square side of one tenth of the height, for example 1920 / 10 =
		// 192 pixels.
		int num = Screen.height/10;
		Debug.Log("screen click size set to "+num);
		// Mouse coordinates start at the bottom-left, so a y of height - num is the top edge.
		clickLinks = new List<StateStruct>(){
			new StateStruct(){current = OptionsDebugState.TOPRIGHT, rect = new Rect(Screen.width - num, Screen.height - num, num, num)},
			new StateStruct(){current = OptionsDebugState.BOTTOMLEFT, rect = new Rect(0, 0, num, num)},
			new StateStruct(){current = OptionsDebugState.BOTTOMRIGHT, rect = new Rect(Screen.width - num, 0, num, num)}
		};
	}

	public void OnBuildNumPressed() {
		SetCurState(OptionsDebugState.BUILDNUM);
	}
	public void OnHeaderPressed() {
		SetCurState(OptionsDebugState.HEADER);
	}
	void DebugUpdate() {
		if (Input.GetMouseButtonDown(0)) {
			// The first corner containing the tap sets the state. Taps outside every corner leave
			// it as it is.
			foreach(StateStruct rects in clickLinks){
				if(rects.rect.Contains(Input.mousePosition)){
					SetCurState(rects.current);
					return;
				}
			}
		}
	}

	void SetCurState(OptionsDebugState state) {
		// The state advances only to the next value. A wrong step, or any step after the deadline
		// once a step is made, resets it to NONE. That reset does not count as a first step, so
		// the sequence must start again from build number.
		if (_CurState+1 != state || (0 < _CurState && DateTime.Now > _TimeToComplete)) {
			_CurState = OptionsDebugState.NONE;
		}
		else {
			if (state == OptionsDebugState.BUILDNUM) {
				// The five-second window starts at the first step.
				_TimeToComplete = DateTime.Now+TimeSpan.FromSeconds(5);
			}
			_CurState = state;
			// Reaching the last step opens the debug screen. Any later press resets, because
			// nothing follows BOTTOMRIGHT.
			if(_CurState == OptionsDebugState.BOTTOMRIGHT){
				showDebugScreen();
			}
		}

		Debug.Log("State: " + SMUtils.GetEnumName<OptionsDebugState>(_CurState));
	}

	void showDebugScreen(){
		ScreenManager.GetInstance().PushScreen("ID_DEBUG");
	}
	#endregion
}
