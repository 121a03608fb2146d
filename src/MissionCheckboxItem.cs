/*
 * One row of a mission checklist showing text, a mission icon and a check mark in one of three
 * states: incomplete, complete at once, or newly complete with a delayed scale-up tween. The
 * newly-complete path marks the mission as shown in the online profile when the tween ends or is
 * stopped, and only the tween's natural end calls the stored completion delegate.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

//-------------------------------------------------------------------------
// MissionCheckboxItem

public class MissionCheckboxItem : MonoBehaviour
{
	public TextMeshProUGUI _Text;
	public Image _BaseImg;
	public Image _CheckImg;
	public Image _IconImg;

	public static Color INCOMPLETE_BASE_COLOR = new Color32(84, 84, 84, 255);
	public static Color COMPLETE_BASE_COLOR = new Color32(57, 180, 74, 255);

	string _MissionId;
	MissionAnimFinished _CompletionDelegate;
	/// <summary>
	/// Stops a second tween starting while one runs; cleared when the tween finishes or is stopped.
	/// </summary>
	bool _CompletionAnimTriggered;

	public void setText(string text)
	{
		_Text.text = text;
	}

	//If given a missionID, will try and change the icon sprite to the right mission icon,
	//  otherwise, hide the icon item.
	public void setMissionId(string missionId)
	{
		_MissionId = missionId;

		Sprite missionSprite = MissionController.getInstance().getMissionSprite( missionId );

		if(missionSprite != null)
		{
			_IconImg.sprite = missionSprite;
			_IconImg.enabled = true;
		}
		else
		{
			_IconImg.enabled = false;
		}
	}

	public void setMissionNewlyComplete(float duration, float delay, MissionAnimFinished completionDelegate)
	{
		// Calls made while a tick is animating are ignored, so the first delegate passed is the
		// one called.
		if(!_CompletionAnimTriggered)
		{
			_CompletionAnimTriggered = true;

			_BaseImg.color = COMPLETE_BASE_COLOR;
			_CheckImg.enabled = true;
			// Zero scale hides the check until the tween grows it.
			_CheckImg.rectTransform.localScale = Vector3.zero;

			_CompletionDelegate = completionDelegate;
			// With duration 0.6 and delay 0.8, the tick starts growing at 1.0 seconds and reaches
			// full size at 1.6 seconds, overshooting slightly under easeOutBack before settling at
			// 1.
			iTween.ValueTo(this.gameObject, iTween.Hash(
					"from", Vector3.zero,
					"to", Vector3.one,
					"time", duration,
					"delay", delay + 0.2f,
					"onupdate", "UpdateCheckImgScale",
					"OnComplete", "OnScaleComplete",
                    "easetype", iTween.EaseType.easeOutBack));
		}
	}
	public void UpdateCheckImgScale(Vector3 newScale)
	{
		_CheckImg.rectTransform.localScale = newScale;
	}
	/// <summary>
	/// Clears the guard, records the mission as shown so later refreshes display it as complete
	/// without animating, then notifies the stored delegate if any.
	/// </summary>
	public void OnScaleComplete()
	{
		_CompletionAnimTriggered = false;
		OnlineProfile.getInstance().setNewlyCompleteMissionAsShown(_MissionId);

		if(_CompletionDelegate != null)
		{
			_CompletionDelegate();
		}
	}

	/// <summary>
	/// Stops all iTween tweens on this object and records the mission as shown, but does not call
	/// the completion delegate.
	/// </summary>
	public void StopAndComplete()
	{
		iTween.Stop(this.gameObject);

		_CompletionAnimTriggered = false;
		OnlineProfile.getInstance().setNewlyCompleteMissionAsShown(_MissionId);
	}

	public void SetQuickComplete()
	{
		_BaseImg.color = COMPLETE_BASE_COLOR;
		_CheckImg.enabled = true;
		_CheckImg.rectTransform.localScale = Vector3.one;
	}

	public void SetIncomplete()
	{
		_BaseImg.color = INCOMPLETE_BASE_COLOR;
		_CheckImg.enabled = false;
		// Scale is reset so a pooled row reused for another mission does not keep a tween's
		// partial scale.
		_CheckImg.rectTransform.localScale = Vector3.one;
	}
}
