/*
 * Runs the main menu. On start it reports how long launch loading took and shows at most one
 * pending popup, and it shows one again on resume. Its button handlers move to the options, area
 * select or tier select screens. Single play shows the view's loading widget until gotoAreaSelect
 * hides it. Back opens a quit prompt.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class MainMenuScreen : SMScreen {
	public const float QUICKPLAY_TIME_VARIANCE_SECS = 2f;
	public const float QUICKPLAY_MAX_DATA_WITHIN_VARIANCE = 10f;

    public const string QUIT_PROMPT_HEADER_TEXT = "Quit Game";
	public const string QUIT_PROMPT_BODY_TEXT = "Are you sure you want to Quit the game?";

	private string _QuickplayLevelId;

	private AudioSource _ClickSound;

	private MainMenuScreenView _MainMenuScreenView;
	public override void Awake() {
		base.Awake();
		_MainMenuScreenView = _View as MainMenuScreenView;
	}

	public override void Start() {
		base.Start();

		// A start time of zero or less means no splash load was timed, so nothing is sent.
		// Otherwise the duration is now minus start in seconds, for example 1012 - 1000 = 12.
		if(SplashScreen._LoadingStartTime > 0){
			Analytics.getInstance().launchLoadingTime(SMUtils.getTimeSinceEpochSecs() - SplashScreen._LoadingStartTime, SplashScreen._FirstLaunch);
		}

		checkForRewardsAndPopups();
	}

	public override void Update() {
		base.Update();
	}

	public override void onBackPressed() {
		// The quit prompt opens only while this screen is current and no transition is running.
		if(ScreenManager.GetInstance().GetCurrentScreenId() != "ID_MAIN_MENU" || ScreenManager.GetInstance().TransitionInProgress()){
			return;
		}

		ScreenManager.GetInstance().createLoadingPopupScreen(
			PopupScreen.PopupType.TwoButtons,
			QUIT_PROMPT_HEADER_TEXT,
			QUIT_PROMPT_BODY_TEXT,
			"NOPE",
			delegate(){
				ScreenManager.GetInstance().PopScreen();
			},
			"YEAH",
			() => Application.Quit(),
			null,
			null,
			null
		);
	} 

	public override void OnResume() {
		checkForRewardsAndPopups();
	}

	public void onOptionsPressed() {
		ScreenManager.GetInstance().PushScreen("ID_OPTIONS", null);
	}

	public void onSinglePlayPressed() {
		_MainMenuScreenView.setLoading(true);

		Action loginTimeoutAction = () => {
			_MainMenuScreenView.setLoading(false);
			this.gotoAreaSelect();
		};

		// The completion delegate and loginTimeoutAction both end in gotoAreaSelect, so area
		// select opens whether or not the network step finishes within the timeout.
		Singleton<NetworkController>.Instance.RunUnderTimeout(ConfigFramework.GLOBAL_TIMEOUT_SECS, null, () => { this.gotoAreaSelect(); }, loginTimeoutAction, false, null, true);
	}

	public void onMultiplayerPressed() {
		this.ChangeScreenIfNetwork("ID_TIER_SELECT");
	}

	/// <summary>
	/// A notification reward offer comes first. The update popup is checked only when there is no
	/// reward, so each call opens at most one popup.
	/// </summary>
	private void checkForRewardsAndPopups(){
		LocalNotificationRewardData localNotificationReward = Singleton<LocalNotificationController>.Instance.getLocalNotificationRewardData();
		if(localNotificationReward != null){
			Singleton<LocalNotificationController>.Instance.showOfferPopup(localNotificationReward);
			return;
		}

		if(Singleton<UpdatePopupManager>.Instance.hasPopupToShow()){
			Singleton<UpdatePopupManager>.Instance.showPopup();
			return;
		}
	}

	private void afterLogin() {
		if (SocialHelper.getInstance().IsLoggedIn())
        {
            this.gotoAreaSelect();
        }
        else
        {
            _MainMenuScreenView.setLoading(false);
        }
    }

	private void gotoAreaSelect() {
		_MainMenuScreenView.setLoading(false);

		// The area select screen receives isMultiplayer as false through this table.
		Hashtable data = new Hashtable();
		data.Add("isMultiplayer", false);
		ScreenManager.GetInstance().ChangeScreen("ID_AREA_SELECT", data);
    }
}
