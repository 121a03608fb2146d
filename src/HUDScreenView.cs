/*
 * Draws the race HUD from values pulled off its HUDScreen: timer text, speed text and needle,
 * boost fill and button, coin count, countdown text, profile arrows, turn-button fade and a
 * pulsing warning image. init caches the Animator, the owning screen and default scales, so it
 * must run before the other methods. The warning pulse is a small state machine over PulseState
 * driven by iTween, where each tween's completion calls doWarningPulse again to pick the next
 * target until a shutdown ends it. Most redraw methods compare against a cached value and skip
 * work when nothing changed.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;

public class HUDScreenView : SMScreenView
{
    public const string ANIM_HUD_IDLE_TRIGGER = "HUDIdleTrigger";
    public const string ANIM_HUD_COUNTDOWN_TRIGGER = "HUDCountdownTrigger";
    public const string ANIM_HUD_BOOST_READY_BOOL = "HUDBoostReadyBool";

    /// <summary>
    /// The needle sits at 55 degrees at zero speed and 55 - 110 = -55 degrees at max speed.
    /// </summary>
    public const float SPEED_NEEDLE_START_ANGLE = 55.0f;
    public const float SPEED_NEEDLE_ANGLE_VARIANCE = 110.0f;
    private const int BUBBLE_OFFSET_X = 45;

    private HUDScreen _HudScreen;

    public Image _SpeedNeedleImg;
    public TextMeshProUGUI _SpeedText;
    /// <summary>
    /// Last speed drawn. setSpeed redraws only when the speed differs from this.
    /// </summary>
    private int _DisplaySpeed;

    public TextMeshProUGUI _TimerSecsText;
    public TextMeshProUGUI _TimerSplitText;
    private float _TimeValue;

    public Image _BoostMeterImg;
    public Button _BoostButton;

    public Image _WarningImg;

    private Animator _Animator;

    public Slider _CarSlider;

    public TextMeshProUGUI _CountdownText;


    public ProfileArrow _PlayerArrow;
    public ProfileArrow _GhostArrow;
    public ProfileArrow _GhostArrow2;


    public TextMeshProUGUI _CoinText;
    public RectTransform _CoinImg;
    private float _DefaultCoinScale;
    private bool _CoinPulseActive;


    //turn buttons
    public float _FadeInterval;
    public float _FadeTime;
    public GameObject _TurnButtons;
    public Image[] _TurnButtonImages;
    private Sequence fadeSeq;




    /// <summary>
    /// Each pulse half shortens the duration by duration / _PulseStepPercent, e.g. with 10 the
    /// duration goes 0.5 s, 0.45 s, 0.405 s.
    /// </summary>
    public float _PulseStepPercent;
    public float _InitialPulseDuration;
    private float _CurrentPulseDuration;

    //all about warning pulse
    private float _DefaultWarningScale;

    /// <summary>
    /// OFF means hidden. ON means pulsing. PAUSE stops the tween chain at its next completion.
    /// SHUTTING_DOWN shrinks the image once, then goes to OFF.
    /// </summary>
    public enum PulseState
    {
        OFF,
        ON,
        PAUSE,
        SHUTTING_DOWN,
    }

    //all about warning pulse
    private PulseState _WarningPulseState;

    // Use this for initialization
    public override void init(SMScreen screen)
    {
        base.init(screen);

        _Animator = GetComponent<Animator>();

        _HudScreen = (HUDScreen)_Screen;

        _TimeValue = 0.0f;

        // Images are only collected when turn buttons are shown. Otherwise _TurnButtonImages keeps
        // whatever the inspector assigned.
        if (!Config.SHOW_TURN_BUTTONS)
        {
            _TurnButtons.SetActive(false);
        }
        else
        {
            _TurnButtonImages = _TurnButtons.GetComponentsInChildren<Image>();
        }

        // Default scales are read from the scene here, before any pulse changes them, and are the
        // base for all later pulses.
        _DefaultCoinScale = _CoinImg.localScale.x;
        _DefaultWarningScale = _WarningImg.transform.localScale.x;
    }
    public void updateHUD()
    {
        updateTimer();
        setSpeed(_HudScreen.getSpeedMPH());
        updateBoostMeter();
    }

    private void setWarningImageActive(bool active)
    {
        _WarningImg.gameObject.SetActive(active);
    }

    public void startWarningPulse()
    {
        // Calls while ON are ignored. From PAUSE or SHUTTING_DOWN the pulse restarts from the
        // current scale, and only from OFF is the scale reset to default.
        if (_WarningPulseState != PulseState.ON)
        {
            if (_WarningPulseState == PulseState.OFF)
            {
                warningPulseScaleUpdate(_DefaultWarningScale);
            }

            // Each new warning starts at the slow initial duration and speeds up again from there.
            _CurrentPulseDuration = _InitialPulseDuration;

            _WarningPulseState = PulseState.ON;

            setWarningImageActive(true);
            doWarningPulse();
        }
    }

    public void stopWarningPulse()
    {
        // Has no effect unless ON, so a paused or hidden warning is left as it is.
        if (_WarningPulseState == PulseState.ON)
        {
            _WarningPulseState = PulseState.SHUTTING_DOWN;
            doWarningPulse();
        }
    }

    public void pauseWarning()
    {
        // The running tween is not stopped. It finishes its current half, and its completion call
        // to doWarningPulse returns at the PAUSE check, so the chain ends there.
        if (_WarningPulseState == PulseState.ON)
        {
            _WarningPulseState = PulseState.PAUSE;
        }
    }

    public void resumeWarning()
    {
        if (_WarningPulseState == PulseState.PAUSE)
        {
            _WarningPulseState = PulseState.ON;
            // Restarts the tween chain from wherever the scale stopped.
            doWarningPulse();
        }
    }

    private void finishWarningPulse()
    {
        _WarningPulseState = PulseState.OFF;
        setWarningImageActive(false);
    }

    private bool isWarningDown()
    {
        // "Down" means at or below the default scale.
        return _WarningImg.transform.localScale.x <= _DefaultWarningScale;
    }

    private void doWarningPulse()
    {
        if (_WarningPulseState == PulseState.PAUSE)
            return;

        bool isWarningDown = this.isWarningDown();
        // Shutdown ends only once the image is down. If it is up, the tween below shrinks it to a
        // tenth of default in 0.1 s, and that tween's completion comes back here and finishes.
        if (isWarningDown && _WarningPulseState == PulseState.SHUTTING_DOWN)
        {
            finishWarningPulse();
            return;
        }

        string pulseName = "WarningPulse";
        string alphaName = "WarningAlpha";

        // Stopped by name so that only the warning tweens are cancelled, not the coin pulse.
        iTween.StopByName(gameObject, pulseName);
        iTween.StopByName(gameObject, alphaName);

        float toScale;
        float time;

        if(_WarningPulseState == PulseState.SHUTTING_DOWN) {
            toScale = _DefaultWarningScale / 10;
            time = .1f;

        } else {
            // Alternates targets: from at or below default it grows to default + 0.1, and from
            // above it shrinks to default, e.g. 1.0 → 1.1 → 1.0 → 1.1.
            if (isWarningDown)
            {
                toScale = _DefaultWarningScale + .1f;
            }
            else
            {
                toScale = _DefaultWarningScale;
            }

            time = _CurrentPulseDuration;
            // Each half-pulse is shorter than the last, so the pulse keeps speeding up while the
            // warning lasts.
            _CurrentPulseDuration = _CurrentPulseDuration - (_CurrentPulseDuration / _PulseStepPercent);
        }



        // iTween calls the named methods on this game object each frame and on completion, which
        // is what keeps the pulse looping.
        iTween.ValueTo(gameObject, iTween.Hash(
            "name", pulseName,
            "from", _WarningImg.transform.localScale.x,
            "to", toScale,
            "time", time,
            "onupdate", "warningPulseScaleUpdate",
            "OnComplete", "doWarningPulse"
            ));
    }

    private void warningPulseScaleUpdate(float newScale)
    {
        _WarningImg.transform.localScale = new Vector3(newScale, newScale, 1);
    }

    private void warningPulseAlphaUpdate(float alpha)
    {
        _WarningImg.color = new Color(_WarningImg.color.r, _WarningImg.color.g, _WarningImg.color.b, alpha);
    }

    private void updateBoostMeter()
    {
        float meterValue = _HudScreen.getBoostMeterValue();
        // Skips the redraw and the animator check when the fill already matches.
        if (_BoostMeterImg.fillAmount != meterValue)
        {
            setBoostValue(meterValue);
        }
    }

    private void setBoostValue(float value)
    {
        bool oldState = _BoostButton.interactable;
        _BoostMeterImg.fillAmount = value;
        // The button is usable only at a full meter of exactly 1.
        _BoostButton.interactable = value == 1;

        // The animator bool is set only on a change, so the boost-ready animation is not
        // retriggered every frame.
        if (oldState != _BoostButton.interactable)
        {
            _Animator.SetBool(ANIM_HUD_BOOST_READY_BOOL, _BoostButton.interactable);
        }
    }

    public void setBoostAvailable(bool state)
    {
        // Outside tutorial levels the boost button's visibility is left untouched.
        if (_HudScreen.isTutorialLevel())
        {
            _BoostButton.gameObject.SetActive(state);
        }
    }

    public void reset(bool restartingLevel)
    {
        setTimer(0.0f);
        setSpeed(0);
        setBoostValue(0);

        setCoinCollected(0, true);
        // The object stays active but the text is disabled until startCountdown enables it.
        _CountdownText.gameObject.SetActive(true);
        _CountdownText.enabled = false;

        // Hides the warning at once, with no shrink animation.
        finishWarningPulse();

        setBoostAvailable(false);

        ResetTurnButtonColor();
        _PlayerArrow.gameObject.SetActive(false);
        _GhostArrow.gameObject.SetActive(false);
    }

    public void setSpeed(int speed)
    {
        if (_DisplaySpeed != speed)
        {
            _DisplaySpeed = speed;
            _SpeedText.text = speed.ToString();

            float maxSpeed = _HudScreen.getMaxSpeedMPH();
            float speedPercentage;

            // Guards the division below. A max of 0 leaves the needle at the start angle.
            if (maxSpeed == 0)
            {
                speedPercentage = 0f;
            }
            else
            {
                // E.g. 60 of 120 gives 0.5, so the needle angle is 55 - 55 = 0 degrees.
                speedPercentage = speed / maxSpeed;
            }

            _SpeedNeedleImg.rectTransform.rotation = Quaternion.Euler(new Vector3(0.0f, 0.0f, SPEED_NEEDLE_START_ANGLE - (SPEED_NEEDLE_ANGLE_VARIANCE * speedPercentage)));
        }
    }

    public void updateTimer()
    {
        float time = _HudScreen.getTimeValue();
        if (_TimeValue != time)
        {
            setTimer(time);
        }
    }

    public void setTimer(float time)
    {
        _TimeValue = time;
        int secs = (int) time;
        // Hundredths of a second. Rounding can reach 100, e.g. 12.996 gives 1.00 → 100, which the
        // check below turns into 13 s and 00.
        int splits = (int)System.Math.Round(System.Math.Round(time - secs, 2) * 100);
        if (splits >= 100)
        {
            secs++;
            splits = 0;
        }
        // "00" pads to at least two digits, and times of 100 s or more show three.
        _TimerSecsText.text = secs.ToString("00");
        _TimerSplitText.text = splits.ToString("00");
    }

    void OnDestroy() 
    {
        // Stops all tweens on these objects so no onupdate or oncomplete callback runs after
        // destruction.
        iTween.Stop(gameObject);
        iTween.Stop(_TimerSecsText.gameObject);

    }
 
    public float getSliderValue(){
		return _CarSlider.value;
	}
	
	public void checkForSliderInput () {
		// A mouse-button release with no active touches snaps the car slider back to 0.
		if (Input.touchCount == 0 && Input.GetMouseButtonUp (0)) {
			_CarSlider.value = 0.0f;
			print ("Hit");
			return;
		}
	}
 
    public void setCoinCollected(int value, bool init = false)
    {
        _CoinText.text = SMUtils.formatNumber(value, false);
    }

    public void coinPulseUpdate(float newScale)
    {
        _CoinImg.localScale = new Vector3(newScale, newScale, 1);
    }
    /// <summary>
    /// Second half of the coin pulse: it shrinks from default + 0.1 back to default in 0.25 s, then
    /// clears _CoinPulseActive.
    /// </summary>
    public void coinPulseUpFinish()
    {
        iTween.ValueTo(gameObject, iTween.Hash(
            "from", _DefaultCoinScale + 0.1f,
            "to", _DefaultCoinScale,
            "time", 0.25f,
            "onupdate", "coinPulseUpdate",
            "OnComplete", "coinPulseDownFinish"
            ));
    }

    public void coinPulseDownFinish()
    {
        _CoinPulseActive = false;
    }

    public void startCountdown(int countdownSecond)
    {
        _CountdownText.gameObject.SetActive(true);
        _CountdownText.enabled = true;
        _CountdownText.text = "" + countdownSecond;
        _Animator.SetTrigger(ANIM_HUD_COUNTDOWN_TRIGGER);

        animProfileArrowsOnscreen();
    }

    public void onCountdownSecondFinishView(int countdownSecond)
    {
        // Below 0 hides the text and returns the animator to idle. 0 shows "GO!". Positive values
        // show the number.
        if (countdownSecond < 0)
        {
            _CountdownText.gameObject.SetActive(false);
            _Animator.SetTrigger(ANIM_HUD_IDLE_TRIGGER);
        }
        else if (countdownSecond == 0)
        {
            _CountdownText.text = "GO!";
        }
        else
        {
            _CountdownText.text = "" + countdownSecond;
        }

        // The profile arrows leave when the last number, 1, appears.
        if (countdownSecond == 1)
        {
            animProfileArrowsOffscreen();
        }
    }

    private void animProfileArrowsOnscreen()
    {
        _PlayerArrow.setName(MasterText.GetText(142));
        _PlayerArrow.setProfilePic(SocialHelper.getInstance().GetMyPicture());
        _PlayerArrow.animOnscreen(CoreGameController.getInstance().getPlayerGridPos());

        // Ghosts 0 and 1 fill the two ghost arrows in order.
        _GhostArrow.setName(CoreGameController.getInstance().getGhostName(0, true));
        _GhostArrow.setProfilePic(CoreGameController.getInstance().getGhostProfilePic(0));
        _GhostArrow.animOnscreen(CoreGameController.getInstance().getGhostGridPos(0));
        _GhostArrow2.setName(CoreGameController.getInstance().getGhostName(1, true));
        _GhostArrow2.setProfilePic(CoreGameController.getInstance().getGhostProfilePic(1));
        _GhostArrow2.animOnscreen(CoreGameController.getInstance().getGhostGridPos(1));
    }

    private void animProfileArrowsOffscreen()
    {
        _PlayerArrow.animOffscreen();
        _GhostArrow.animOffscreen();
        _GhostArrow2.animOffscreen();
    }

    private void ResetTurnButtonColor()
    {
        foreach (Image img in _TurnButtonImages)
        {
            img.color = new Color(1f, 1f, 1f, .5f);
        }
    }

    public void FadeTurnButtons()
    {
        // Jumps any earlier fade to its end before building a new one.
        fadeSeq.Complete();
        fadeSeq = DOTween.Sequence();

        foreach (Image img in _TurnButtonImages)
        {
            // All fades are inserted at 1 s so they run together, and PrependInterval then delays
            // the whole sequence. E.g. an interval of 2 and a fade time of 0.5 fade from 3 s to
            // 3.5 s.
            fadeSeq.Insert(1, img.DOColor(new Color(1f, 1f, 1f, .0f), _FadeTime));
        }
        fadeSeq.PrependInterval(_FadeInterval);
    }
    public void updateNameIndicators(int countdownSecond){
        // Arrows follow the cars only while the countdown shows a number above 0.
        if (countdownSecond > 0)
        {
            Vector2 posVec;
            // Viewport coordinates run 0–1 across the screen. The Vector2 assignment drops the
            // depth value.
            posVec = Camera.main.WorldToViewportPoint(CoreGameController.getInstance().getCarPosition());
            _PlayerArrow.setAnchorPos(posVec);
           
            posVec = Camera.main.WorldToViewportPoint(CoreGameController.getInstance().getGhostPosition(0));
            _GhostArrow.setAnchorPos(posVec);
            posVec = Camera.main.WorldToViewportPoint(CoreGameController.getInstance().getGhostPosition(1));
            _GhostArrow2.setAnchorPos(posVec);
			
        }
    }
}
