/// /////////////////////////////////////////////////////////////////////////////////////////////////
/// @file:	ScreenManager.cs
/// @summary:	Manages Canvas View objects. Handles creating instances of Canvas View objects and
/// 			adding TransitionAnimator script to Game Objects.
/// 			Canvas View Object implementation contains the reference to the GameObjects
/// 			that contain the Animators that should be triggered before destroying the screen.
/// 			Screen references in the inspector for Camera and Canvas should not
/// 			have any Transition on/off animations since the destroying should be done in batch.
/// 			Child screen references should be ignored once the root node is destroyed
/// /////////////////////////////////////////////////////////////////////////////////////////////////
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using System;

/// <summary>
/// Screen stack manager; the stacks and queues are static, so every instance shares one stack of
/// screens and one queue of pending pushes.
/// </summary>
public class ScreenManager  
{		
	#region Private static members
	private static ScreenManager _Current;
	public static ScreenPrefabs _ScreenPrefabs;
	#endregion

	#region Public static members
	public static bool _FromPreloader = false;
	public const string ID_REWARD_COMPLETE = ScreenPrefabs.ID_REWARD_COMPLETE;
	#endregion

	#region Public regular members
	/// <summary>
	/// Parallel to _ScreenDataStack: entry i of each list belongs to the same screen, so every add
	/// and remove must touch both lists at the same index.
	/// </summary>
	public static List<SMScreen> _ScreenStack = new List<SMScreen>();
	public static List<Hashtable> _ScreenDataStack = new List<Hashtable>();
	/// <summary>
	/// Pushes requested while the top screen is transitioning wait here; _NextScreensData is
	/// dequeued in step so ids and data stay paired.
	/// </summary>
	private static Queue<string> _NextScreens = new Queue<string>();
	private static Queue<Hashtable> _NextScreensData = new Queue<Hashtable>();
	private bool _CheatsOpen = false;
	#endregion

	/////////////////////////////////////////////////////
	/// Init - Gets a reference to the Screen Manager instance.
	/// @return The reference to the Screen Manager instance.
	/////////////////////////////////////////////////////
	public static ScreenManager GetInstance()
	{
		// Lazily creates the single instance on first use; not guarded against concurrent first
		// calls.
		if (_Current == null)
		{
			_Current = new ScreenManager();
		}

		return _Current;
	}			

	/////////////////////////////////////////////////////
	/// ChangeScreen - Pops the current screen and push the new screen.
	/// @param id The id of the screen to change to.
	/// @param data The data (optional) to be used by the new screen.
	/////////////////////////////////////////////////////
	public void ChangeScreen(string id, Hashtable data = null)
	{
		// PopScreen normally only starts the off transition, so the top screen is still
		// transitioning and PushScreen queues the new id; it is pushed from
		// TransitionOffCompleteCallback once the old screen is removed.
		PopScreen();		
		PushScreen(id, data);
	}

	/////////////////////////////////////////////////////
	/// TransitionInProgress - Checks to see if a screen is currently transitioning
	/// @return True if there is a screen transitioning. False otherwise.
	/////////////////////////////////////////////////////
	public bool TransitionInProgress()
	{
		// Only the top screen is checked; a lower screen still animating does not block pushes.
		return _ScreenStack.Count > 0 && _ScreenStack[_ScreenStack.Count - 1].IsTransitioning();
	}

	/////////////////////////////////////////////////////
	/// PushScreen - Adds a screen to the screen stack.
	/// @param id The id of the screen to add to the stack.
	/// @param data The data (optional) to be used by the new screen.
	/////////////////////////////////////////////////////
	public void PushScreen(string id, Hashtable data = null)
	{		
		// If there is an active transition in progress, add the new screen to the queue
		if(TransitionInProgress()) {
			// Null data is queued too, so the data queue always has one entry per id.
			_NextScreens.Enqueue(id);
			_NextScreensData.Enqueue(data);
		}
		else
		{
			// Otherwise remove focus of the current active screen and add new screen
			if (_ScreenStack.Count > 0)
			{
				_ScreenStack[_ScreenStack.Count - 1].SetFocus(false);
			}

			// An id missing from ScreenPrefabs returns null and the push is silently dropped,
			// though the previous top has already lost focus.
			SMScreen screenToTransition = _ScreenPrefabs.GetScreen(id);
			if (screenToTransition)
			{
				// Data is added before the screen so both stacks grow together; a screen reading
				// its data during Instantiate sees it as the top entry.
				_ScreenDataStack.Add(data);
				SMScreen scriptToTransition = UnityEngine.Object.Instantiate(screenToTransition);
				scriptToTransition.DoTransitionOn();
				_ScreenStack.Add(scriptToTransition);
			}
		}		
	}

	/////////////////////////////////////////////////////
	/// PopScreen - The utility function to transition off the current screen. Add screens to screens to be destroyed and remove them from the stack.
	/////////////////////////////////////////////////////
	public void PopScreen()
	{
		PopScreen(false);
	}

	/////////////////////////////////////////////////////
	/// PopScreen - Pop screen with transition option. .
	/////////////////////////////////////////////////////
	public void PopScreen(bool skipTransition)
	{
		if(_ScreenStack.Count > 0)
		{				
			if(skipTransition)
			{
				// Skipping the transition removes at once, but RemoveScreenAtIndex ignores a
				// screen that is mid-transition, so nothing is popped in that case.
				RemoveScreenAtIndex(_ScreenStack.Count - 1);
			}
			else
			{
				_ScreenStack[_ScreenStack.Count - 1].DoTransitionOff();
			}
		}
	}
		
	/////////////////////////////////////////////////////
	/// PopAllScreens - The utility function to transition off all screens in the array. Add screens to screens to be destroyed and removes them from the stack
	/////////////////////////////////////////////////////
	public void PopAllScreens()
	{						
		// If the top screen is transitioning, RemoveScreenAtIndex does nothing, so that screen is
		// destroyed here directly to keep the stack shrinking.
		while(_ScreenStack.Count > 0)
		{
			int count = _ScreenStack.Count;
			RemoveScreenAtIndex(count - 1);				
			if(_ScreenStack.Count == count)
			{
				SMScreen screen = _ScreenStack[count - 1];
				screen.removeCamera();
				GameObject.DestroyImmediate(screen.gameObject);
				_ScreenDataStack.RemoveAt(count - 1);
				_ScreenStack.RemoveAt(count - 1);
			}
		}
	}

	/////////////////////////////////////////////////////
	/// GetCurrentScreen - Retrieves the current screen stack.
	/////////////////////////////////////////////////////
	public SMScreen GetCurrentScreen()
	{
		// Throws ArgumentOutOfRangeException when the stack is empty.
		return _ScreenStack[_ScreenStack.Count - 1];
	}
		
	/////////////////////////////////////////////////////
	/// ChangeScene - Pops all screens and removes references from list in one frame and pushes loading scene script.
	/////////////////////////////////////////////////////
	public void ChangeScene(string sceneId, bool showLoadingTips, bool keepCurrentScreens = false)
	{
		// Calls GetCurrentScreen, so it throws on an empty stack even when keepCurrentScreens is
		// true.
		string currentScreen = ScreenManager.GetInstance().GetCurrentScreen()._ID;

		// Pop all the screens
		if(!keepCurrentScreens)
		{
			PopAllScreens();

			// Unload scene objects
			_ScreenStack.RemoveRange(0, _ScreenStack.Count);
			_ScreenDataStack.RemoveRange(0, _ScreenDataStack.Count);

			// Push the loading screen
			Hashtable loadingScreenData = new Hashtable();
			loadingScreenData.Add("SHOW_TIPS_KEY", showLoadingTips);
			loadingScreenData.Add ("LEVEL_BEING_LOADED", sceneId);
			// The loading screen is pushed after the stacks are cleared, so it becomes the only
			// screen while the scene loads.
			PushScreen(ScreenPrefabs.ID_LOADING, loadingScreenData);
		}			
			
		// Load the new scene
		_LoadOp = Application.LoadLevelAsync(sceneId);
	}
		
	/////////////////////////////////////////////////////
	/// _LoadOp - Reference to the async load op of the new level.
	/////////////////////////////////////////////////////
	public AsyncOperation _LoadOp;

	/////////////////////////////////////////////////////
	/// GetLoadProgress - Gets the progress of the async scene load.
	/////////////////////////////////////////////////////
	public string GetLoadProgress()
	{
		if(_LoadOp != null)	
		{
			// Returns the raw progress value as text, e.g. "0.9", with no percent sign, unlike the
			// "0%" fallback.
			return string.Empty + _LoadOp.progress;
		}
		
		return "0%";
	}
	
	public float GetLoadProgressF()
	{
		if(_LoadOp != null)	
		{
			return _LoadOp.progress;
		}
		
		return 0f;
	}

	/////////////////////////////////////////////////////
	/// GetCurrentScreenId - Gets the id of the current screen.
	/////////////////////////////////////////////////////
	public string GetCurrentScreenId()
	{
		return _ScreenStack.Count > 0 ? _ScreenStack[_ScreenStack.Count - 1].getId() : ScreenPrefabs.ID_NONE;
	}

	/////////////////////////////////////////////////////
	/// TransitionOnCompleteCallback - Called when a screen finishes transitioning on, pushes the next queued screen.
	/////////////////////////////////////////////////////
	public void TransitionOnCompleteCallback() {
		PushNextScreen();
	}

	private void PushNextScreen() {
		// Only one queued screen is pushed per completed transition; the next one waits for that
		// screen's own transition to finish.
		if(_NextScreens.Count > 0) {
			string id = _NextScreens.Dequeue();
			Hashtable data = _NextScreensData.Dequeue();

			// An empty id is dequeued and dropped without pushing.
			if(id != string.Empty) {
				PushScreen(id, data);
			}
		}
	}

	/////////////////////////////////////////////////////
	/// TransitionOffCompleteCallback - Called by SMCanvasView when its transition off animation is complete to destroy its references and move the stack.
	/////////////////////////////////////////////////////
	public void TransitionOffCompleteCallback()
	{
		// Assumes the screen finishing its off transition is the top of the stack.
		RemoveScreenAtIndex(_ScreenStack.Count - 1);
		PushNextScreen();
	}

	/////////////////////////////////////////////////////
	/// RemoveScreenAtIndex - Destroys and destroys all references to all objects in a screen.
	/// @param index The index of the screen in the stack.
	/////////////////////////////////////////////////////
	public void RemoveScreenAtIndex (int index)
	{
		// Out-of-range indices are ignored; negative ones are not checked and would throw.
		if(index < _ScreenStack.Count)
		{
			SMScreen screen = _ScreenStack[index];
			// A transitioning screen is never destroyed here; its completion callback must remove
			// it instead.
			if(!screen.IsTransitioning())
			{
				GameObject gameView = screen.gameObject;
				screen.removeCamera();
				// Destroyed immediately so the object is gone in the same frame, before the lists
				// are shortened.
				GameObject.DestroyImmediate(gameView);
				_ScreenDataStack.RemoveAt(index);
				_ScreenStack.RemoveAt(index);				

				// Focus returns to the new top only when the removed screen was the top; removing
				// a lower screen leaves focus unchanged.
				if(_ScreenStack.Count > 0 && _ScreenStack.Count <= index)
				{
					_ScreenStack[_ScreenStack.Count - 1].SetFocus(true);
				}
			}				
		}
	}

	/////////////////////////////////////////////////////
	/// RemoveScreenById - Removes and destroys the screen with the correct id.
	/// @param id The id of the desired screen to remove.
	/////////////////////////////////////////////////////
	public void RemoveScreenById (string id)
	{
		for(int i = 0; i < _ScreenStack.Count; ++i)
		{
			SMScreen screen = _ScreenStack[i];
			// Only the lowest matching screen that is not transitioning is removed.
			if(!screen.IsTransitioning() 
				&& screen.getId() == id)
			{
				RemoveScreenAtIndex (i);
				break;
			}
		}
	}

	/////////////////////////////////////////////////////
	/// IsCurrentScene - Checks whether the current screen has the given id.
	/// @param id The id of the screen to check.
	/////////////////////////////////////////////////////	
	public bool IsCurrentScene (string id)
	{
		if(_ScreenStack.Count > 0)
		{
			return (_ScreenStack[_ScreenStack.Count - 1].getId() == id);
		}
		return false;
	}

	/////////////////////////////////////////////////////
	/// GetCurrentScreenData - Retireve the current screen data.
	/////////////////////////////////////////////////////
	public Hashtable getCurrentScreenData()
	{
		if(_ScreenDataStack.Count > 0)
		{
			return _ScreenDataStack[_ScreenDataStack.Count - 1];
		}

		return null;
	}

	public bool CheatMenuStatus()
	{
		return _CheatsOpen;
	}
	public void setCheatMenuStats(bool status)
	{
		_CheatsOpen = status;
	}		

	/// <summary>
	/// Same as createPopupScreen but pushes the loading popup prefab instead of the plain popup.
	/// </summary>
	public void createLoadingPopupScreen(PopupScreen.PopupType popupType, string headerText, string bodyText, string leftText = null, Action leftAction = null, string rightText = null, Action rightAction = null,
		string middleText = null, Action middleAction = null, Action backAction = null)
	{
		createPopupScreen(popupType, headerText, bodyText, leftText, leftAction, rightText, rightAction, middleText, middleAction, backAction, true);
	}

	public void createPopupScreen(PopupScreen.PopupType popupType, string headerText, string bodyText, string leftText = null, Action leftAction = null, string rightText = null, 
		Action rightAction = null, string middleText = null, Action middleAction = null, Action backAction = null, bool loadingAtlasPopup = false, Sprite sprite = null)
	{
		Hashtable data = new Hashtable();
		data.Add("popupType", popupType);
		data.Add("headerText", headerText);
		data.Add("bodyText", bodyText);
		
		// Optional keys are added only when set, so the popup screen must treat a missing key as
		// no button or no action.
		if(leftText != null)
		{
			data.Add("leftText" , leftText);
		}

		if(leftAction != null)
		{
			data.Add("leftAction" , leftAction);
		}

		if(rightText != null)
		{
			data.Add("rightText" , rightText);
		}
		
		if(rightAction != null)
		{
			data.Add("rightAction" , rightAction);
		}
		
		if(middleText != null)
		{
			data.Add("middleText" , middleText);
		}
		
		if(middleAction != null)
		{
			data.Add("middleAction" , middleAction);
		}
		
		if(backAction != null)
		{
			data.Add("backAction" , backAction);
			// A back action always enables the back button; without one the key is absent.
			data.Add("backButtonEnabled" , true);
		}

		if (sprite != null)
		{
			data.Add("popupImg", sprite);
		}

		if(loadingAtlasPopup)
		{
			PushScreen(ScreenPrefabs.ID_LOADING_POPUP, data);
		}
		else
		{
			PushScreen(ScreenPrefabs.ID_POPUP, data);
		}
	}


	public void createNetworkErrorPopupScreen(Action callback = null)
	{		
		// Without a callback the button simply pops the popup itself.
		GetInstance().createErrorPopupScreen("OOPS", "No internet connection detected.\n\nPlease check your connection and try again.", "CONTINUE", 
			callback ?? new Action(GetInstance().PopScreen), null);			
	}

	public void createErrorPopupScreen(string headerText, string bodyText, string btnText = null, Action btnAction = null, Action backAction = null)
	{
		Hashtable data = new Hashtable();
		// Always a one-button popup; the single button uses the middle slots.
		data.Add("popupType", PopupScreen.PopupType.OneButton);
		data.Add("headerText", headerText);
		data.Add("bodyText", bodyText);
		

		if(btnText != null)
		{
			data.Add("middleText" , btnText);
		}
		
		if(btnAction != null)
		{
			data.Add("middleAction" , btnAction);
		}
		
		if(backAction != null)
		{
			data.Add("backAction" , backAction);
			data.Add("backButtonEnabled" , true);
		}

		PushScreen(ScreenPrefabs.ID_ERROR_POPUP, data);
	}
		

	public LoadingWidget createLoadingWidget(Transform parentContainer)
	{
		// Parented with worldPositionStays false so it keeps its prefab layout inside the
		// container.
		GameObject loadingWidget = GameObject.Instantiate(_ScreenPrefabs._LoadingWidgetPrefab) as GameObject;
		loadingWidget.transform.SetParent(parentContainer, false);
		return loadingWidget.GetComponent<LoadingWidget>();
	}		

	/////////////////////////////////////////////////////
	/// OnApplicationPause - Forwards suspend and resume events to the current screen.
	/// @param isSuspended Is set to true when the app is suspended, and false when resumed.
	/////////////////////////////////////////////////////
	public void OnApplicationPause(bool isSuspended)
	{
		// If there is a screen, check for power button pushed (OnResume and OnSuspend events 
		// are then sent to the screen)
		if (_ScreenStack.Count > 0)
		{
			if (isSuspended)
			{
				// Only the top screen gets suspend and resume events.
				_ScreenStack[_ScreenStack.Count - 1].OnSuspend();
			}
			else
			{
				_ScreenStack[_ScreenStack.Count - 1].OnResume();
			}
		}
	}
}
