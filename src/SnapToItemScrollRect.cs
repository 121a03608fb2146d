using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.Events;
using System;

/// <summary>
/// Lets a horizontal ScrollRect settle on whole items once a drag ends, and reports the item it
/// lands on through OnItemChanged as (index, isLast).
/// </summary>
public class SnapToItemScrollRect : MonoBehaviour {

	/// <summary>
	/// Snapping waits until the inertial scroll speed drops below this, so a fling is allowed to
	/// slow down before the snap tween takes over.
	/// </summary>
	public const float SNAP_VELOCITY_THRESHOLD = 165.0f;
	public const string SNAP_TO_ITEM_TWEEN_NAME = "snapToItemTween";
	public const float SNAP_TO_ITEM_TWEEN_TIME = .5f;

	public ScrollRect _ScrollRect;
	
	private bool _SnapScroll;
	private float _ScrollInterval;
	private int _CurrentIndex;
	
	private bool _FirstUpdate = true;

	[SerializeField]
	public UnityEventWithInt OnItemChanged;

	[Serializable]
	public class UnityEventWithInt: UnityEvent<int, bool>
	{}

	// Use this for initialization
	private void Start () {
		_SnapScroll = false;
	}

	//call when we first enter this view
	private void onFirstUpdateInit() {
		_FirstUpdate = false;

		RectTransform viewRectTransform = _ScrollRect.GetComponent<RectTransform>();

		// Spacing between items in normalized position, e.g. 5 items give 1/4 = 0.25. With one
		// item a single step of 1 is used, and with none it is -1.
		float numSteps = (float) GetNumItems() - 1;
		if (numSteps == 0) {
			numSteps = 1;
		}
		_ScrollInterval = 1 / numSteps;

		_CurrentIndex = 0;
		float normalizedPos = _CurrentIndex;
		float to = normalizedPos / numSteps;
		_ScrollRect.horizontalNormalizedPosition = to;
		OnSnapToItemComplete(to); 
	}
	
	// Update is called once per frame
	private void Update () {
		// Init runs on the first Update rather than in Start, likely so the layout children are
		// active and can be counted.
		if(_FirstUpdate) {
			onFirstUpdateInit();
		}

		if (_SnapScroll) {
			if (_ScrollRect.velocity.magnitude < SNAP_VELOCITY_THRESHOLD) {
				snapScroll();
			}
		}
	}
	
	/// <summary>
	/// Starts the snap scroll.  Used externally, will snap to the closest position there is
	/// </summary>
	/// <param name="positionOverride">Position override. If ignored, will just snap to closest spot there is.</param>
	public void snapScroll(float positionOverride = -1) {
		// Cleared first so Update does not start another snap while this tween is running.
		_SnapScroll = false;
		int lastIndex = GetNumItems() - 1;
		float snapTo;
		if (positionOverride >= 0) {
			snapTo = positionOverride;
		} else {
			// Rounds to the nearest item stop, e.g. position 0.6 with 5 items gives round(2.4)/4 =
			// 0.5, item 2.
			snapTo = Mathf.Round(_ScrollRect.horizontalNormalizedPosition * lastIndex) / lastIndex;
			snapTo = Mathf.Clamp(snapTo, 0, 1f);
		}
		
		// easeOutBack overshoots slightly past the target and then settles back on it.
		iTween.ValueTo(gameObject, iTween.Hash(
			"name", SNAP_TO_ITEM_TWEEN_NAME,
			"time", SNAP_TO_ITEM_TWEEN_TIME,
			"easetype", iTween.EaseType.easeOutBack,
			"from",_ScrollRect.horizontalNormalizedPosition,
			"to", snapTo,
			"onupdate", (Action<object>) ((newVal) =>
		                              {
				_ScrollRect.horizontalNormalizedPosition = (float) newVal;
			}),
			"oncomplete", (Action<object>) ((obj) =>
		                                {
				// The index is worked out from the final position, not from snapTo, so the event
				// matches where the view really stopped.
				OnSnapToItemComplete(_ScrollRect.horizontalNormalizedPosition); 
			})
			));
	}

	//gets the active number of items in this horizontal ScrollRect, based on those with a LayoutElement attached (active or not) 
	//and whether its game object is actually active
	public int GetNumItems() {
		int numItems = 0;
		
		LayoutGroup layoutGroup = GetComponentInChildren<LayoutGroup>();
		if (layoutGroup != null) {
			foreach(Transform child in layoutGroup.transform) {

				// Only children that have a LayoutElement and are active in the hierarchy count as
				// items, so hiding a child shrinks the carousel.
				if (child.GetComponent<LayoutElement>() != null && child.gameObject.activeInHierarchy) {
					numItems ++;
				}
			}
		}
		return numItems;
	}

	/// <summary>
	/// Used externally, called when scroll is snapped
	/// </summary>
	/// <param name="normalizedPos">the normalized position we are currently in</param>
	public void OnSnapToItemComplete(float normalizedPos) {
		_CurrentIndex = GetIndex(normalizedPos);
		
		//send event that item has changed, let others know if we are at the end or not
		OnItemChanged.Invoke(_CurrentIndex, IsLastIndex(_CurrentIndex));
	}

	public bool IsLastIndex(int index) {
		return index == GetNumItems() - 1;
	}

	public int GetIndex(float normalizedPos) {
		// Nearest item for a normalized position, e.g. 0.6 / 0.25 = 2.4, which gives index 2.
		int index = (int) Mathf.Round((normalizedPos / _ScrollInterval));
		return index;
	}

	public void ScrollToItem(int index) {
		// Moving to the item already current does nothing; negative indexes are not rejected here.
		if (index != _CurrentIndex && index < GetNumItems()) {
			float scrollPos = _ScrollInterval * index;
			snapScroll(scrollPos);
		}
	}


	public void OnScrollDragStart() {
		_SnapScroll = false;
		// Stops every iTween on this object so a running snap does not fight the user's drag.
		iTween.Stop(gameObject);
	}

	public void OnScrollDragEnd() {
		// Only flags the snap; Update fires it once the velocity falls below the threshold.
		_SnapScroll = true;
	}

	public void ScrollToNextItem(int numItems = 1) {
		int index = GetIndex(_ScrollRect.horizontalNormalizedPosition) + numItems;
		if (index < GetNumItems()) { //only if active items
			ScrollToItem(index);
		}
	}

	public void ScrollToPreviousItem(int numItems = 1) {
		int index = GetIndex(_ScrollRect.horizontalNormalizedPosition) - numItems;
		if (index >= 0) {
			ScrollToItem(index);
		}
	}

	public void UpdateNumPanels() {
		if(GetNumItems() <= 1) {
			if(_ScrollRect != null) {
				_ScrollRect.horizontal = false;
			}
		} else {
			_ScrollRect.horizontal = true;
		}
	}

	public bool AtEndIndex() {
		return _CurrentIndex == GetNumItems() - 1;
	}

	public bool AtStartIndex() {
		return _CurrentIndex == 0;
	}

	private IEnumerator AutoChangePanel(float secs) {
		yield return new WaitForSeconds(secs);
		int nextPanel = GetIndex(_ScrollRect.horizontalNormalizedPosition) + 1;
		ScrollToItem(nextPanel);

	}
}
