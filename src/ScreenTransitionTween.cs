using UnityEngine;
using System.Collections;

/// <summary>
/// Screen transition driven by iTween: slides by a full screen width or height, or fades the
/// CanvasGroup alpha.
/// </summary>
public class ScreenTransitionTween : ScreenTransitionBase
{
	public const string UPDATE_ANCHOR_POSITION_FUNC_NAME = "updateAnchoredPosition";

	public enum TransitionType
	{
		fadeOn,
		slideFromTop,
		slideFromBottom,
		slideFromLeft,
		slideFromRight,
		fadeOff,
		slideToTop,
		slideToBottom,
		slideToRight,
		slideToLeft,
		none
	}
	
	public TransitionType _TransitionOn;
	public float _TransitionOnTime = 0.4f;
	public float _TransitionOffTime = 0.4f;
	public TransitionType _TransitionOff = TransitionType.fadeOff;
	public iTween.EaseType _TweenOnEaseType = iTween.EaseType.easeOutBounce;
	public iTween.EaseType _TweenOffEaseType = iTween.EaseType.easeInExpo;

	/////////////////////////////////////////////////////
	/// DoTransitionOn - Performs the transition on for the screen.
	/////////////////////////////////////////////////////
	public override void DoTransitionOn()
	{
		_IsTransitioning = true;
		DoTweenTransition(_TransitionOn, "TransitionOnComplete", _TweenOnEaseType, _TransitionOnTime);
	}
	
	/////////////////////////////////////////////////////
	/// DoTransitionOff - Performs the transition off for the screen.
	/////////////////////////////////////////////////////
	public override void DoTransitionOff()
	{
		_IsTransitioning = true;
		DoTweenTransition(_TransitionOff, "TransitionOffComplete", _TweenOffEaseType, _TransitionOffTime);
	}
	
	/////////////////////////////////////////////////////
	/// DoTweenTransition - Performs the transition (on or off) for the screen.
	/// @param transitionType The transition type to use.
	/// @param onCompleteFunction The function to call after the transition animation.
	/// @param easeType The ease type to use for the animation.
	/// @param time The time for the animation.
	/////////////////////////////////////////////////////
	public void DoTweenTransition(TransitionType transitionType, string onCompleteFunction, iTween.EaseType easeType, float time)
	{
		// The oncomplete name is resolved by iTween by message, so it must stay a parameterless
		// method on this object.
		Hashtable tweenParams = iTween.Hash("time", time, "oncomplete", onCompleteFunction, "easetype", easeType);
		Vector2 startPosition = Vector2.zero;
		Vector2 currentPosition;

		switch(transitionType)
		{
			case TransitionType.slideFromBottom:
				currentPosition = GetComponent<RectTransform>().anchoredPosition;
				// Starts one Screen.height below the resting anchored position, e.g. y 0 on a
				// 1920-high screen starts at -1920 and eases to 0.
				startPosition = new Vector2(currentPosition.x, currentPosition.y - Screen.height);
				TweenAnchoredPosition(tweenParams, startPosition, currentPosition);
			break;
			case TransitionType.slideToBottom:
				startPosition = GetComponent<RectTransform>().anchoredPosition;
				TweenAnchoredPosition(tweenParams, startPosition, new Vector2(startPosition.x, startPosition.y - Screen.height));
			break;
			case TransitionType.slideFromTop:
				currentPosition = GetComponent<RectTransform>().anchoredPosition;
				startPosition = new Vector2(currentPosition.x, currentPosition.y + Screen.height);
				TweenAnchoredPosition(tweenParams, startPosition, currentPosition);
			break;
			case TransitionType.slideToTop:
				startPosition = GetComponent<RectTransform>().anchoredPosition;
				TweenAnchoredPosition(tweenParams, startPosition, new Vector2(startPosition.x, startPosition.y + Screen.height));
			break;
			case TransitionType.fadeOn:
				// Alpha is zeroed first so the screen does not show fully for a frame before the
				// tween starts.
				SetAlpha(0f);
				TweenAlpha(tweenParams, 0, 1);
			break;
			case TransitionType.fadeOff:
				TweenAlpha(tweenParams, 1, 0);
			break;
			case TransitionType.slideFromLeft:
				currentPosition = GetComponent<RectTransform>().anchoredPosition;
				startPosition = new Vector2(currentPosition.x - Screen.width, currentPosition.y);
				TweenAnchoredPosition(tweenParams, startPosition, currentPosition);
			break;
			case TransitionType.slideFromRight:
				currentPosition = GetComponent<RectTransform>().anchoredPosition;
				startPosition = new Vector2(currentPosition.x + Screen.width, currentPosition.y);
				TweenAnchoredPosition(tweenParams, startPosition, currentPosition);
			break;
			case TransitionType.slideToRight:
				startPosition = GetComponent<RectTransform>().anchoredPosition;
				TweenAnchoredPosition(tweenParams, startPosition, new Vector2(startPosition.x + Screen.width, startPosition.y));
			break;
			case TransitionType.slideToLeft:
				startPosition = GetComponent<RectTransform>().anchoredPosition;
				TweenAnchoredPosition(tweenParams, startPosition, new Vector2(startPosition.x - Screen.width, startPosition.y));
			break;
			case TransitionType.none:
				// none still waits the configured time before completing, so the stack stays
				// blocked for that long.
				DoNoTransition (onCompleteFunction, time);
			break;
			default:
				DoNoTransition (onCompleteFunction, 0.01f);
			break;
		}

		// Fades keep startPosition at zero and skip this; a slide whose start is exactly zero is
		// also skipped. This sets the anchored position, which the anchored-position tween then
		// continues from on update.
		if (startPosition != Vector2.zero)
		{
			GetComponent<RectTransform>().anchoredPosition = startPosition;
		}
	}

	private void TweenAnchoredPosition(Hashtable tweenParams, Vector2 from, Vector2 to)
	{
		// The params table is shared per call; each call builds a fresh one, so the keys are never
		// added twice.
		tweenParams.Add("from", from);
		tweenParams.Add("to", to);
		tweenParams.Add("onupdate", UPDATE_ANCHOR_POSITION_FUNC_NAME);
		iTween.ValueTo(gameObject, tweenParams);
	}

	private void TweenAlpha(Hashtable tweenParams, int from, int to)
	{
		tweenParams.Add("from", from);
		tweenParams.Add("to", to);
		tweenParams.Add("onupdate", "SetAlpha");
		iTween.ValueTo(gameObject, tweenParams);
	}

	private void updateAnchoredPosition(Vector2 vec)
	{
		GetComponent<RectTransform>().anchoredPosition = vec;
	}

	/// /////////////////////////////////////////////////////////////////////////////////////////////////
	/// OnDestroy - On Destroy iTween Stop.
	/// @summary:	Stops the iTween Animations. Prevents the screen transitioning off when is already destroyed.
	/// /////////////////////////////////////////////////////////////////////////////////////////////////
	private void OnDestroy()
	{
		// Stops pending tweens so no oncomplete fires on a destroyed screen.
		iTween.Stop(gameObject);
	}
}
