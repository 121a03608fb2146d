/*
 * Passes drag events from an overlay to the car scroller's ScrollRect and to the scroller itself,
 * so dragging the overlay scrolls the cars; begin and end drag go to both, plain drags only to the
 * ScrollRect, and clicks are accepted and ignored.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class CarSelectScrollOverlayButton : MonoBehaviour, IBeginDragHandler, IEndDragHandler, IPointerClickHandler, IDragHandler
{
	public CarSelectScreenView _ScreenView;

	public void OnPointerClick(PointerEventData eventData)
	{

	}

	public void OnBeginDrag(PointerEventData eventData)
	{
		_ScreenView._CarScroller._ScrollRect.OnBeginDrag(eventData);
		_ScreenView._CarScroller.OnBeginDrag(eventData);
	}

	public void OnEndDrag(PointerEventData eventData)
	{
		_ScreenView._CarScroller._ScrollRect.OnEndDrag(eventData);
		_ScreenView._CarScroller.OnEndDrag(eventData);
	}

	public void OnDrag (PointerEventData eventData)
	{
		_ScreenView._CarScroller._ScrollRect.OnDrag(eventData);
	}
}
