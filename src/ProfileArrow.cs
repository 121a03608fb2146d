/*
 * Shows a name tag with a profile picture that pops in and out beside a grid position.
 * animOnscreen picks an offset and a background tilt for the Left, Right or other grid position,
 * then scales the tag up from zero. setAnchorPos adds that offset, so it should be called after
 * animOnscreen.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ProfileArrow : MonoBehaviour {
	public const float DEFAULT_OFFSET_Y = 0.2f;
	public const float GRID_POS_OFFSET_X = 0.15f;
	public const float GRID_POS_OFFSET_Y = 0.08f;
	public const float ROTATION_OFFSET = 60f;

	public TextMeshProUGUI _Name;
	public Image _ProfileImg;

	public RectTransform _BgTransform;

	private RectTransform _RectTrans;

	private Vector2 _OffsetVec;
	private float _RotationOffset;

	/// <summary>
	/// Caches the RectTransform that the anchoring and scale tweens use.
	/// </summary>
	private void Awake() {

		_RectTrans = GetComponent<RectTransform>();

	}

	public void setName(string name) {
		_Name.text = name;
	}



	public void setProfilePic(Sprite sprite) {
		// A null sprite leaves the current picture in place.
		if (_ProfileImg != null && sprite != null) {
			_ProfileImg.sprite = sprite;
		}
	}

	public void setAnchorPos(Vector2 anchorPos) {
		anchorPos += _OffsetVec;

		// Setting both anchors to one point pins the tag at that normalized spot in its parent.
		_RectTrans.anchorMin = anchorPos;
		_RectTrans.anchorMax = anchorPos;
	}


	public void animOnscreen(CoreGameController.GridPos gridPos) {
		gameObject.SetActive(true);
		_RectTrans.localScale = new Vector3(0f, 0f, 1f);
		// Left gives an offset of (-0.15, 0.12) and tilts the background +60 degrees. Right
		// mirrors this, and any other position sits straight above at (0, 0.2).
		if (gridPos == CoreGameController.GridPos.Left) {
			_OffsetVec.x = -GRID_POS_OFFSET_X;
			_OffsetVec.y = 0.12f;
			_BgTransform.eulerAngles = new Vector3(0, 0, ROTATION_OFFSET);



		}
		else if (gridPos == CoreGameController.GridPos.Right) {
			_OffsetVec.x = GRID_POS_OFFSET_X;
			_OffsetVec.y = 0.12f;
			_BgTransform.eulerAngles = new Vector3(0, 0, -ROTATION_OFFSET);

		}
		else {
			_OffsetVec.x = 0f;
			_OffsetVec.y = DEFAULT_OFFSET_Y;
			_BgTransform.eulerAngles = Vector3.zero;

		}

		// The scale starts at zero and grows to full over 0.5 s after a 0.75 s delay.
		_RectTrans.DOScaleX(1f, 0.5f).SetDelay(0.75f);
		_RectTrans.DOScaleY(1f, 0.5f).SetDelay(0.75f);
	}

	public void animOffscreen() {

		_RectTrans.DOScaleX(0f, 0.8f);
		// The object is deactivated only once the Y shrink finishes.
		_RectTrans.DOScaleY(0f, 0.8f).OnComplete(() =>
		{
			gameObject.SetActive(false);
		}
		);
	}

}
