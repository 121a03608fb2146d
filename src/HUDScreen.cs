/*
 * Holds the race HUD's own state (elapsed timer, total time, boost meter, countdown second) and
 * passes it to a HUDScreenView, while live race figures such as speed, the driving-badly flag and
 * progress are read from the CoreGameController singleton. Awake registers the screen with the
 * controller and casts its view. Start runs init(false) and then hides the object, and each later
 * init shows it again. updateHUD advances the timers by Time.deltaTime when asked, toggles the
 * warning pulse only when the driving-badly flag changes, then has the view redraw. Countdown,
 * pause, retry, boost and toast events are routed through here to the view, the controller or
 * RacerToastyController.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using DG.Tweening;

public class HUDScreen : SMScreen
{
	public const float FUEL_BAR_INC_TIME = 1.50f;

	private AudioSource _CountdownSFX;

	private AudioHolder _AudioHolder;

	private HUDScreenView _HudView;

	/// <summary>
	/// Race timer in seconds. It counts up from 0 and the view shows it as seconds and hundredths.
	/// </summary>
	private float _TimeValue = 0.0f;
	private float _TotalTime;
	private float _BoostMeterValue;
	/// <summary>
	/// Set to 3 by startCountdown and lowered once per finished second. 0 shows "GO!", and below 0
	/// the countdown is hidden.
	/// </summary>
	private int _CountdownSecond;
	private int _LastResetSecond;

	public override void Awake()
	{
		base.Awake();
		// _View must be a HUDScreenView here, or the cast throws.
		_HudView = (HUDScreenView) _View;
		CoreGameController.getInstance().setHudScreen(this);
	}

	public override void Start() {
		base.Start();
		// init(false) caches RacerToastyController and resets the view before the object is hidden
		// until the next init.
		init (false);
		gameObject.SetActive(false);
	}
	
	public override void SetFocus(bool active)
	{	
		base.SetFocus(active);
	}

	/// <summary>
	/// Last driving-badly flag seen by checkWarning. Pause, unpause and the countdown also read it.
	/// </summary>
	private bool _WasDrivingBadly;
	public void updateHUD(bool updateTimers) {
		if (updateTimers) {
			updateTimeRemaining();	
			updateTotalTime();
		}

		// Runs even when timers are frozen, so the warning still follows the driving state.
		checkWarning();

		_HudView.updateHUD ();
	}
	
	private void updateTotalTime() {
		_TotalTime += Time.deltaTime;
	}

	public float getTotalTime() {
		return _TotalTime;
	}

	public void setTotalTime(float time) {
		_TotalTime = time;
	}

	private void updateTimeRemaining() {
		// Adds frame time, so despite the name the timer counts up, not down.
		setTimeValue(_TimeValue + Time.deltaTime);
	}

	//check if driving badly
	private void checkWarning() {
		bool drivingBadly = isDrivingBadly ();
		// Acts only on a change of the flag, so the pulse is not restarted every frame.
		if (_WasDrivingBadly != drivingBadly) {
			if (drivingBadly) {
				_HudView.startWarningPulse ();
			} else {
				_HudView.stopWarningPulse ();
			}
			_WasDrivingBadly = drivingBadly;
		}
	}

	public float getAccleration() {
		return CoreGameController.getInstance().getAcceleration();
	}

	public bool isDrivingBadly() {
		return CoreGameController.getInstance().isDrivingBadly();
	}

	public float secondsTillBadDrivingReset(){
		return CoreGameController.getInstance().secondsTillBadDrivingReset();
	}

	public int getSpeedMPH() {
		return CoreGameController.getInstance().getSpeedMPH();
	}

	public int getMaxSpeedMPH() {
		return CoreGameController.getInstance().getMaxSpeedMPH();
	}

	public void incTimeRemaining(float value) {
		// Clamped at zero, e.g. 2.0 plus -5.0 gives 0, not -3.
		_TimeValue = Mathf.Max(_TimeValue + value, 0);
	}

	public void setTimeValue(float value) {
		_TimeValue = value;
	}

	public void HandlePause() {
		// Only acts while Playing, so a second pause request while already Paused does nothing.
		if (CoreGameController.getInstance().isState(CoreGameController.State.Playing)) {
			ScreenManager.GetInstance().PushScreen("ID_PAUSE", null);
			CoreGameController.getInstance().setState(CoreGameController.State.Paused);

			// Freezes the pulsing warning so it can be resumed on unpause.
			if(_WasDrivingBadly) {
				_HudView.pauseWarning();
			}
		}
	}

	public void HandleUnpause() {
		if(_WasDrivingBadly) {
			_HudView.resumeWarning();
		}

	}

	public void HandleRetry() {
		if (CoreGameController.getInstance().isState(CoreGameController.State.Playing)) {
			CoreGameController.getInstance().setState(CoreGameController.State.Paused);
			// The popup appears only when OnlineProfile says so, and is then marked shown. The
			// game stays Paused until one of its two buttons calls ContinueLevel or RetryLevel.
			if (OnlineProfile.getInstance().showRetryWarning()) {
				OnlineProfile.getInstance().setRetryWarningShown();
				ScreenManager.GetInstance().createPopupScreen(PopupScreen.PopupType.TwoButtons,
				                                              MasterText.GetText(69),
				                                              MasterText.GetText(70),
				                                              MasterText.GetText(72),
				                                              () => {ContinueLevel();},
				                                              MasterText.GetText(71),
				                                              () => {RetryLevel();});
			} else {
				CoreGameController.getInstance().restartLevel(true);
			}
		}
	}

	public void RetryLevel() {
		// Pops the popup first, then defers the restart until the uncovered screen's transition
		// ends.
		ScreenManager.GetInstance().PopScreen();
		ScreenManager.GetInstance().GetCurrentScreen().AddPostTransitionAction(() => {
			CoreGameController.getInstance().restartLevel(true);
		});
	}

	public void ContinueLevel() {
		ScreenManager.GetInstance().PopScreen();
		ScreenManager.GetInstance().GetCurrentScreen().AddPostTransitionAction(() => {
			CoreGameController.getInstance().setState(CoreGameController.State.Playing);
		});
		
	}
	
	public void activateBoost()
	{
		_HudView.setBoostAvailable(true);
	}

	private RacerToastyController _RacerToastyController;
	/// <summary>
	/// init(true) reuses the cached RacerToastyController, so init(false) must have run once before
	/// or the field is still null.
	/// </summary>
	public void init(bool restarting) {
		gameObject.SetActive(true);

		if (!restarting) {
			_RacerToastyController = GetComponent<RacerToastyController>();
		}

		_RacerToastyController.init(restarting);

		_BoostMeterValue = 0.0f;
		_TimeValue = 0.0f;
		_TotalTime = 0.0f;
		_WasDrivingBadly = false;

		_HudView.reset(restarting);
	}

	public float getLevelStartTime() {
		return CoreGameController.getInstance().getLevelStartTime();
	}

	public bool isTutorialLevel() {
		return CoreGameController.getInstance().isTutorialLevel();
	}
	
	public float getTimeValue()
	{
		return _TimeValue;
	}

	public void onBoostPressed()
	{
		CoreGameController.getInstance().DoComboSpeedBoost();
		// The meter empties after each boost and must refill before the button enables again.
		setBoostMeter(0.0f);
	}

	public void setBoostMeter(float value)
	{
		_BoostMeterValue = value;
	}

	public void incBoostMeter(float amount) {
		// Clamped to 0–1. The view enables the boost button only when the meter is exactly 1.
		_BoostMeterValue = Mathf.Clamp (_BoostMeterValue + amount, 0.0f, 1.0f);
	}

	public float getBoostMeterValue()
	{
		return _BoostMeterValue;
	}

	public float getSliderValue(){
		return _HudView.getSliderValue ();
	}

	public float getYourProgressPercentage(){
		return CoreGameController.getInstance ().getYourLevelProgressPercentage ();
	}

	public float getOppProgressPercentage(){
		return CoreGameController.getInstance ().getOppLevelProgressPercentage ();
	}

	public void setCoinCollectedText(int value) {
		_HudView.setCoinCollected(value);
	}

	public void startCountdown() {
		_CountdownSecond = 3;
		_HudView.startCountdown(_CountdownSecond);
	}

	public void StartArrowFade() {
		_HudView.FadeTurnButtons();
	}

	public void onCountdownSecondFinish() {
		_CountdownSecond--;
		// When the player is driving badly as 0 is reached, "GO!" is skipped by going straight to
		// -1, but onCountdownComplete is still called for this countdown.
		bool skippedGo = _WasDrivingBadly && _CountdownSecond == 0;
		if(skippedGo) {
			_CountdownSecond--;
		}
		_HudView.onCountdownSecondFinishView(_CountdownSecond);
		
		// Completion fires once per countdown. Normally the step 1→0 shows "GO!" and completes,
		// and the next step 0→-1 only hides the text. When driving badly, the step goes 1→-1 and
		// completes right away.
		if (_CountdownSecond == 0 || skippedGo) {
			CoreGameController.getInstance().onCountdownComplete();
		}
	}

	public void onCountdownSecondStart() {
		// Low beep for 3, 2 and 1, high beep for 0 and below.
		if (_CountdownSecond > 0) {
			AudioManager.getInstance().PlaySfx("ID_COUNTDOWN_BEEP_LOW");
		} else {
			AudioManager.getInstance().PlaySfx("ID_COUNTDOWN_BEEP_HIGH");
		}
	}

	public void onCrash(bool rival) {
		_RacerToastyController.doCrashToasty(rival);
	}

	public void onGhostCollision() {
		//50% to be a cocky or sad bugger
		bool cockyReply = UnityEngine.Random.value >= 0.5f;
		_RacerToastyController.doTauntToasty(cockyReply);
	}

	public void onLevelComplete(bool rival) {
		//send event to racer toasty controller since it has cooldowns
		_RacerToastyController.doFinishToasty(rival);
	}

	public void updateNameIndicators(){	
		// The view moves the name arrows only while this is above 0.
		_HudView.updateNameIndicators(_CountdownSecond);
	}
}
