/*
 * Shows a slide-in notification in three chained iTween stages. Activate slides the panel from its
 * starting anchored position down to _FinalYPosition in 0.5 s, then OnTransitionComplete pops the
 * icon from zero scale to 1.5 with an overshooting ease, and OnIconScaleComplete starts the timer.
 * Update counts that timer and, after _ToastyDuration seconds, slides the panel back to the
 * position captured in Awake and reports to ToastyController.
 */
using UnityEngine;
using TMPro;

public class Toasty : MonoBehaviour
{
	public RectTransform _Toasty;
	public RectTransform _ToastyIcon;
	public RectTransform _ToastyText;
	public TextMeshProUGUI _BodyText;	

	private bool _ToastyActive = false;
	private float _ToastyTimer = 0.0f;
	public float _ToastyDuration = 2.5f;

	public float _FinalYPosition = -26.0f;
	private Vector2 _OriginalPosition;

	void Awake()
	{
		_OriginalPosition = _Toasty.anchoredPosition;
	}

	public void Activate()
	{
		Vector2 endPos = new Vector2(_OriginalPosition.x, _FinalYPosition);

		// iTween calls the "onupdate" and completion callbacks by method name on this GameObject,
		// so renaming those public methods breaks the chain.
		iTween.ValueTo(this.gameObject, iTween.Hash(
				"from", _OriginalPosition,
				"to", endPos,
				"time", 0.5f, 
				"onupdate", "UpdateToastyPosition",
				"OnComplete", "OnTransitionComplete"));
	}

	public void UpdateToastyPosition(Vector2 newPosition)
	{
		_Toasty.anchoredPosition = newPosition;
	}

	public void OnTransitionComplete()
	{
		iTween.ValueTo(this.gameObject, iTween.Hash(
				"from", Vector3.zero,
				"to", new Vector3(1.5f, 1.5f, 1.0f),
				"time", 0.6f, 
				"onupdate", "UpdateToastyIconScale",
				"OnComplete", "OnIconScaleComplete",
				"easetype", iTween.EaseType.easeOutBack));
	}

	public void UpdateToastyIconScale(Vector3 newScale)
	{
		_ToastyIcon.localScale = newScale;
	}

	public void OnIconScaleComplete()
	{
		_ToastyActive = true;
	}

	void Update()
	{
		if (_ToastyActive)
		{
			_ToastyTimer += Time.deltaTime;
			if (_ToastyTimer >= _ToastyDuration)
			{
				_ToastyActive = false;
				_ToastyTimer = 0.0f;

				iTween.ValueTo(this.gameObject, iTween.Hash(
						"from", _Toasty.anchoredPosition,
						"to", _OriginalPosition,
						"time", 0.5f, 
						"onupdate", "UpdateToastyPosition",
						"OnComplete", "OnToastyFinished"));
			}
		}
	}

	public void OnToastyFinished()
	{
		//Say bye bye!
		ToastyController.GetInstance().OnToastyFinished();
	}
}
