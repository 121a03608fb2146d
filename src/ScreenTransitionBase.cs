using UnityEngine;

/// <summary>
/// Shared transition state for screens; adds a CanvasGroup if missing so alpha fades always have a
/// target.
/// </summary>
public class ScreenTransitionBase : MonoBehaviour
{
	public bool _IsTransitioning = false;
	private CanvasGroup _CanvasGroup;

	public void Awake()
	{
		InitCanvasGroup();
	}

	public void SetAlpha(float value)
	{
		_CanvasGroup.alpha = value;
	}
				
	private void InitCanvasGroup()
	{
		CanvasGroup[] canvasGroups = gameObject.GetComponents<CanvasGroup>();
		
		if(canvasGroups.Length > 0)
		{
			// The first CanvasGroup on the object is reused rather than adding another.
			_CanvasGroup = canvasGroups[0];
		}
		
		if(_CanvasGroup == null)
		{
			_CanvasGroup = gameObject.AddComponent<CanvasGroup>();
		}
	}	

	private CanvasGroup GetCanvasGroup()
	{
		return _CanvasGroup;
	}

	//This can only get called on screen objects or their children
	private SMScreen GetScreen()
	{
		SMScreen[] screens = gameObject.GetComponents<SMScreen>();
		if (screens.Length > 0)
		{
			return screens[0];
		}
		// Throws IndexOutOfRangeException if neither this object nor a parent has an SMScreen.
		screens = this.GetComponentsInParent<SMScreen>();
		return screens[0];
	}
	
	/////////////////////////////////////////////////////
	/// DoTransitionOn - Performs the transition on for the screen.
	/////////////////////////////////////////////////////
	public virtual void DoTransitionOn()
	{
		_IsTransitioning = true;
		DoNoTransition("TransitionOnComplete");
	}
	
	/////////////////////////////////////////////////////
	/// DoTransitionOff - Performs the transition off for the screen.
	/////////////////////////////////////////////////////
	public virtual void DoTransitionOff()
	{
		_IsTransitioning = true;
		DoNoTransition("TransitionOffComplete");
	}

	/////////////////////////////////////////////////////
	/// TransitionOffComplete - Called from iTween complete (CANT Overload Functions passed into iTween's oncomplete animator parameter).
	/////////////////////////////////////////////////////
	public void TransitionOffComplete()
	{
		// Cleared before notifying the screen so the manager's removal, which skips transitioning
		// screens, can proceed.
		_IsTransitioning = false;
		GetScreen().OnTransitionOffComplete();
	}

	/////////////////////////////////////////////////////
	/// TransitionOnComplete - Called from iTween complete (CANT Overload Functions passed into iTween's oncomplete animator parameter).
	/////////////////////////////////////////////////////
	public void TransitionOnComplete()
	{
		_IsTransitioning = false;
		GetScreen().OnTransitionOnComplete();
	}
	
	/////////////////////////////////////////////////////
	/// DoNoTransition - Calls the complete function after the given delay without animating.
	/// @param onCompleteFunction The function to call when done.
	/////////////////////////////////////////////////////
	public void DoNoTransition(string onCompleteFunction, float time = 0.01f)
	{
		// Completes by name through Invoke after 0.01 s, so the callback still arrives in a later
		// frame and never during the caller.
		Invoke(onCompleteFunction, time);
	}

}
