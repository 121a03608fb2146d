using UnityEngine;

/// <summary>
/// Uses Animator triggers when an animator is set; otherwise falls back to the short no-animation
/// delay of the base class.
/// </summary>
public class ScreenTransitionAnimator : ScreenTransitionBase
{
	public const string TRANSITION_ON_ANIMATOR_TRIGGER = "doTransitionOn";
	public const string TRANSITION_OFF_ANIMATOR_TRIGGER = "doTransitionOff";
	public Animator _ScreenAnimator;

	public override void DoTransitionOn()
	{
		_IsTransitioning = true;
		if (_ScreenAnimator)
		{
			_ScreenAnimator.SetTrigger(ScreenTransitionAnimator.TRANSITION_ON_ANIMATOR_TRIGGER);
			// Evaluating the animator now applies its first frame before any alpha set by the base
			// class shows.
			_ScreenAnimator.Update (0.0f); // update so that alpha code in transition base is overwritten
		}
		else
		{
			base.DoTransitionOn();
		}
	}

	public override void DoTransitionOff()
	{
		_IsTransitioning = true;
		if (_ScreenAnimator)
		{
			_ScreenAnimator.SetTrigger(ScreenTransitionAnimator.TRANSITION_OFF_ANIMATOR_TRIGGER);
			_ScreenAnimator.Update (0.0f); // update so that alpha code in transition base is overwritten
		}
		else
		{
			base.DoTransitionOff ();
		}
	}
}
