using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

using System.Collections.Generic;

/// <summary>
/// Carousel of car images that snaps to the selected car once a drag ends. Crossing the midpoint
/// between two images steps the screen's selection, so selection changes during the drag and not at
/// snap time.
/// </summary>
public class CarScroller : MonoBehaviour, IBeginDragHandler, IEndDragHandler
{
	private int _ActiveCarImgIndex;

	public ScrollRect _ScrollRect;
	public RectTransform _ScrollBase;
	public float _EdgePadding;
	public float _ObjectPadding;
	private Vector2 _BasePos;
	private Vector2 _PreviousPos;
	private bool _IsActive;
	public bool _SnapScrollActive;
	private bool _DragEndActive;
	public float _SnapScrollThreshold = 125.0f;
	public List<CarImg> _ScrollImgs = new List<CarImg>();
	public CarSelectScreen _CarSelectScreen;
	public CarSelectScreenView _CarSelectScreenView;
	private Action _OnScrollComplete;
	private bool _Initialised;
	private bool _DragActive;
	private int _CarUnlockIndex = -1;
	private bool _CeremonyDragLockActive;

	public void ConfigureScrollContents()
	{
		// configure the content size
		SMREctTransformHelper.SetWidth(_ScrollRect.content, GetCumulativeImgWidth() + _ObjectPadding * (_ScrollImgs.Count - 1 ) + _EdgePadding * 2.0f);
		// The base is sized to match the content so both span the same width.
		SMREctTransformHelper.SetSize(_ScrollBase, new Vector2(SMREctTransformHelper.GetWidth(_ScrollRect.content), SMREctTransformHelper.GetHeight(_ScrollRect.content)));

		// set the start position
		_ScrollRect.horizontalNormalizedPosition = 0.0f;
		// Every scroll X below is measured from this position, taken at normalized 0, which is the
		// first car's resting spot.
		_BasePos = _ScrollRect.content.anchoredPosition;
		_PreviousPos = _BasePos;

		// temporarily set the position as if it is the selected object
		Vector2 newPos = _ScrollRect.content.anchoredPosition;
		// Assumes equal image widths: offset = index * (width + padding), e.g. index 3, width 200,
		// padding 20 gives base - 660.
		newPos.x = GetScrollXAtIndex(_CarSelectScreen.getSelectedCarIndex());
		_ScrollRect.content.anchoredPosition = newPos;

		// Scaling the selected image to 2 changes what GetIndexWidth returns for it, because that
		// value includes localScale.x.
		_ScrollImgs[_CarSelectScreen.getSelectedCarIndex()]._CarImg.rectTransform.localScale = new Vector3(2, 2, 1);
		// Reset after the jump so the next value change does not treat it as a drag that crossed
		// thresholds.
		_PreviousPos = _ScrollRect.content.anchoredPosition;

		// also position and configure the selection UI elements
		float newPosX = _ScrollRect.content.rect.xMin + _EdgePadding;
		for(int i = 0, count = _ScrollImgs.Count; i < count; ++i)
		{
			_ScrollImgs[i]._RectTransform.anchoredPosition = new Vector2(newPosX + GetIndexWidth(i) / 2.0f,0.0f);

			// Same offset formula as GetScrollXAtIndex, but using this image's own width.
			_ScrollImgs[i].SetCarScrollPosition(_BasePos.x - (GetIndexWidth(i) + _ObjectPadding) * i);

			newPosX += GetIndexWidth(i) + _ObjectPadding;
		}
	}

	/// <summary>
	/// Calls that arrive before Initialise have no threshold checks, because OnValueChanged is not
	/// yet subscribed.
	/// </summary>
	public void Initialise()
	{
		_Initialised = true;

		EnableScroll(true);

		// subscribe to position changed event - Replaces Update Loop used for checking positions have changed
		_ScrollRect.onValueChanged.AddListener(OnValueChanged);
	}

	public float GetIndexWidth(int index)
	{
		// Includes localScale, so a scaled image reports its on-screen width.
		return SMREctTransformHelper.GetWidth(_ScrollImgs[index]._RectTransform)  * _ScrollImgs[index]._RectTransform.localScale.x;
	}

	public float GetCumulativeImgWidth()
	{
		float outWidth = 0.0f;

		for(int i = 0, count = _ScrollImgs.Count; i < count; ++i)
			outWidth += GetIndexWidth(i);

		return outWidth;
	}

	/// <summary>
	/// Indexes _ScrollImgs by Config.CAR_LIST order, so it needs at least as many images as listed
	/// cars.
	/// </summary>
	public void UpdateElements(bool unlockCeremonyActive = false, bool purchaseCeremonyActive = false)
	{
		// update each scroll img component with it's relevant data
		for(int i = 0, count = Config.CAR_LIST.Count; i < count; ++i)
		{
			CarData carData = CarConfig.getInstance().getCarData(Config.CAR_LIST[i]);

			_ScrollImgs[i].SetCarId(carData._CarID);
			_ScrollImgs[i].UpdateElements(i == _CarSelectScreen.getSelectedCarIndex(), unlockCeremonyActive, purchaseCeremonyActive);
		}
	}

	public void ActivateActiveCarImg(bool activate)
	{
		_ScrollImgs[_CarSelectScreen.getSelectedCarIndex()].ActivateCarImg(activate);
	}

	public void TriggerUnlockCeremony()
	{
		EnableScroll(false);
		_ScrollRect.horizontal = false;
		_ScrollRect.StopMovement();
		
		// With the ScrollRect disabled, drags cannot move the content while the ceremony plays.
		_ScrollRect.enabled = false;

		int index = -1;
		for(int i = 0; i < Config.CAR_LIST.Count; ++i)
		{
			CarData carData = CarConfig.getInstance().getCarData(Config.CAR_LIST[i]);
			if(carData._CarID == _CarSelectScreen.getSelectedCarID())
			{
				index = i;
				break;
			}
		}

		// If the selected ID is not in CAR_LIST, index stays -1 and this indexing throws.
		_ScrollImgs[index].TriggerUnlockCeremony();
	}

	// called from unlock ceremony animation finish
	public void UnlockCeremonyFinished()
	{
		// seem to need this or the app glitches
		_PreviousPos = _ScrollRect.content.anchoredPosition;

		// if the player is still dragging the screen then apply drag lock and enable when player lets go (OnEndDrag)
		// otherwise just enable the scroll rect, control and regular UI updates again
		if(_DragActive)
		{
			// Scrolling stays locked until OnEndDrag so the finger still down does not yank the
			// carousel.
			_CeremonyDragLockActive = true;
		}
		else
		{
			_ScrollRect.enabled = true;
			_ScrollRect.horizontal = true;

			EnableScroll(true);

			_DragEndActive = false;
		}

		UpdateElements();
	}

	public void EnableScroll(bool active)
	{
		_IsActive = active;
	}

	public float GetScrollXAtIndex(int index)
	{
		// Uses the width of the target image for every earlier slot, so it only matches layout
		// when widths are equal.
		return _BasePos.x - GetIndexWidth(index) * index - _ObjectPadding * index;
	}

	public void ScrollToIndex(int index, float scrollTime = 0.7f, bool triggerUnlockCeremony = false, System.Action scrollCompleteCallback = null)
	{
		if(!_Initialised)
		{
			Initialise();
		}

		// A snap already in flight ignores new requests, and the callback is not replaced.
		if(_SnapScrollActive)
			return;

		if(scrollCompleteCallback != null)
		{
			// A null callback leaves the previous one in place, so it can run again on a later
			// completion.
			_OnScrollComplete = scrollCompleteCallback;
		}

		// special cases - use normalised pos instead of pixel positions due to possible discrepencies
		// between layouts (pixel pos should work fine, but normalised will always work)
		if((index == 0 && _ScrollRect.horizontalNormalizedPosition <= 0.006f) || (index == _ScrollImgs.Count - 1 && _ScrollRect.horizontalNormalizedPosition >= 0.99f))
		{
			if(triggerUnlockCeremony)
			{
				// Already resting at an end, so complete at once. A tween here would not move and
				// might not give a clean finish.
				OnScrollCompleteTriggerUnlock();
			}
			else
			{
				OnScrollComplete();
			}

			return;
		}

		_SnapScrollActive = true;
		_ActiveCarImgIndex = index;

		Hashtable hashtable = iTween.Hash("name", "snapToCarTween", "time", scrollTime, "easetype", iTween.EaseType.easeOutExpo); 

		// The last car tweens by normalized position to 1 so it lands exactly on the far edge
		// despite pixel drift.
		if(index < _ScrollImgs.Count - 1)
		{
			Vector2 scrollPos = new Vector2(GetScrollXAtIndex(index), _ScrollRect.content.anchoredPosition.y);
			hashtable.Add("from", _ScrollRect.content.anchoredPosition);
			hashtable.Add("to", scrollPos);
			hashtable.Add("onupdate", "ScrollTweenUpdate");
		}
		else
		{
			hashtable.Add("from", _ScrollRect.horizontalNormalizedPosition);
			hashtable.Add("to", 1.0f);
			hashtable.Add("onupdate", "ScrollTweenUpdateNormalized");
		}

		if(triggerUnlockCeremony)
		{
			hashtable.Add("OnComplete", "OnScrollCompleteTriggerUnlock");
		}
		else
		{
			hashtable.Add("OnComplete", "OnScrollComplete");
		}

		// iTween calls the onupdate and OnComplete methods by name on this GameObject, so renaming
		// them breaks the tween silently.
		iTween.ValueTo(gameObject, hashtable);
	}

	public void ScrollTweenUpdate(Vector2 newPos)
	{
		_ScrollRect.content.anchoredPosition = newPos;
	}

	public void ScrollTweenUpdateNormalized(float newNormPos)
	{
		_ScrollRect.horizontalNormalizedPosition = newNormPos;
	}

	public void OnScrollCompleteTriggerUnlock()
	{
		_SnapScrollActive = false;
		_ScrollRect.StopMovement();
		_CarSelectScreenView.MakeButtonsInteractable(true);

		if(_OnScrollComplete != null)
		{
			_OnScrollComplete();
		}
	}

	public void OnScrollComplete()
	{
		_SnapScrollActive = false;
		_ScrollRect.StopMovement();
		_CarSelectScreenView.MakeButtonsInteractable(true);

		if(_OnScrollComplete != null)
		{
			_OnScrollComplete();
		}
	}

	public void CheckThresholds()
	{
		// if the scroll rect position is different from the "resting" scroll 
		// position then check for the crossing of the image edge threshold
		int yScrollDir = 0;

		// get moving dir
		Vector2 newPos = _ScrollRect.content.anchoredPosition;
		if(_PreviousPos.x < newPos.x)
			yScrollDir = 1;
		else if (_PreviousPos.x > newPos.x)
			yScrollDir = -1;
		else
			yScrollDir = 0;

		if(yScrollDir != 0)
		{
			// check thresholds per img
			float thresholdPosX = _BasePos.x - GetIndexWidth(0) / 2.0f - _ObjectPadding / 2.0f;
			for(int i = 0; i < _ScrollImgs.Count; ++i)
			{
				if(yScrollDir == -1)
				{
					// check trigger scroll left - moving up
					if(_PreviousPos.x > thresholdPosX && newPos.x < thresholdPosX)
					{
						// Skipping the last index keeps the carousel from wrapping past the end.
						// moveToNextCar itself wraps modulo the car count.
						if(i != _ScrollImgs.Count - 1)
						{
							_CarSelectScreen.moveToNextCar(true);
						}
					}
				}
				else if (yScrollDir == 1)
				{
					// check trigger scroll right - moving down
					if(_PreviousPos.x < thresholdPosX && newPos.x > thresholdPosX)
					{
						if(i != _ScrollImgs.Count - 1)
						{
							_CarSelectScreen.moveToNextCar(false);
						}
					}
				}

				// Several thresholds crossed in one frame each step the selection once.
				thresholdPosX -= GetIndexWidth(i) + _ObjectPadding;
			}
		}
	}

	private void Update() {
		// check the velocity of the scroll rect - when we are ending the drag check the velocity to see if it it still scrolling
		// or if has slowed, if it has slowed use the direction in which it is moving and snap to the closest item in that direction
		if(_IsActive && _DragEndActive && !_SnapScrollActive) {
			// Snapping waits until the inertia has dropped to the threshold, 125 units/s by
			// default.
			if(_ScrollRect.velocity.magnitude <= _SnapScrollThreshold) {
				float xScrollVelocity = _ScrollRect.velocity.normalized.x;
				_DragEndActive = false;
				_ScrollRect.StopMovement();

				// not moving so scroll to selected item
				ScrollToIndex(_CarSelectScreen.getSelectedCarIndex());
			}
		}
	}

	public void OnEndDrag(PointerEventData eventData)
	{
		_DragActive = false;
		_DragEndActive = true;

		// if there was a ceremony drag lock active then turn back on the scroll, enable and disable animations
		if(_CeremonyDragLockActive)
		{
			_CeremonyDragLockActive = false;

			_ScrollRect.enabled = true;
			_ScrollRect.horizontal = true;

			EnableScroll(true);
		}
	}

	public void OnBeginDrag(PointerEventData eventData)
	{
		_DragActive = true;
		
		_CarSelectScreenView.MakeButtonsInteractable(false);

		// Touching during a snap cancels the tween and hands control back to the drag.
		if(iTween.Count(gameObject) > 0)
		{
			iTween.Stop(gameObject);
			EnableScroll(true);
			_SnapScrollActive = false;
			_DragEndActive = false;
		}
	}

	public void OnValueChanged(Vector2 newValue)
	{
		// called when content pos changed
		if(_IsActive)
		{
			CheckThresholds();
		}

		// required to grab the xScrollVelocity
		_PreviousPos = _ScrollRect.content.anchoredPosition;
	}
}
