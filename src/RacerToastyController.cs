/*
 * Slides short sprite pop-ups, called toasties, in from the side for the player's racer and the
 * rival during a race. Each do*Toasty method picks the sprite for its event and side, then calls
 * doToasty. doToasty checks a per-side busy flag and a shared timestamp, then runs a tween
 * sequence bracketed by startAnim and endAnim. init must run before any toasty, because it caches
 * the transforms and the hidden start positions.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class RacerToastyController : MonoBehaviour {
	public const float TOASTY_ANIM_ON_TIME = 0.2f;
    public const float TOASTY_ANIM_OFF_TIME = 0.2f;
    public const float TOASTY_ONSCREEN_TIME = 0.8f;

	public const float TOASTY_MIN_FREQ_TIME_DELAY = 10f;

    public Sprite _RacerCrashSprite;
    public Sprite _RivalCrashSprite;
    public Sprite _RacerTauntSprite;
    public Sprite _RivalTauntSprite;
    public Sprite _RacerFinishSprite;
    public Sprite _RivalFinishSprite;
    public Sprite _RacerOvertakeSprite;
    public Sprite _RivalOvertakeSprite;

    public Image _RacerToastyImg;
    RectTransform _RacerToastyRectTrans;
    Vector2 _RacerToastyImgStartPos;

    public Image _RivalToastyImg;
    RectTransform _RivalToastyRectTrans;
    Vector2 _RivalToastyImgStartPos;

    bool _RacerToastyAnimating;
    bool _RivalToastyAnimating;

	/// <summary>
	/// Shared by both sides, so a toasty on either side blocks the other side as well.
	/// </summary>
	double _ToastyShownTimestamp;

    public void init(bool restarting) {
		// The hidden positions are taken from the layout only on the first call. After a run the
		// image rests at the stored start, so measuring again would push it one more width away.
		if (!restarting) {
			_RacerToastyRectTrans = _RacerToastyImg.GetComponent<RectTransform>();
			_RacerToastyImgStartPos = _RacerToastyRectTrans.anchoredPosition;
			// The racer image hides one width to the left, and the rival image hides one width to
			// the right.
			_RacerToastyImgStartPos.x -= _RacerToastyRectTrans.rect.width;
			_RivalToastyRectTrans = _RivalToastyImg.GetComponent<RectTransform>();
			_RivalToastyImgStartPos = _RivalToastyRectTrans.anchoredPosition;
			_RivalToastyImgStartPos.x += _RivalToastyRectTrans.rect.width;
		}
		_RacerToastyAnimating = false;
		_RacerToastyImg.enabled = false;
		_RivalToastyAnimating = false;
		_RivalToastyImg.enabled = false;
		// -1 makes the first request pass the 10-second gap check.
		_ToastyShownTimestamp = -1;
    }

    public void doOvertakeToasty(bool rival) {
        if (rival) {
            doToasty(rival, _RivalOvertakeSprite);
        }
        else {
            doToasty(rival, _RacerOvertakeSprite);
        }
    }

    public void doTauntToasty(bool rival) {
        if (rival) {
            doToasty(rival, _RivalTauntSprite);
        }
        else {
            doToasty(rival, _RacerTauntSprite);
        }
    }

    public void doFinishToasty(bool rival) {
        if (rival) {
            doToasty(rival, _RivalFinishSprite);
        }
        else {
            doToasty(rival, _RacerFinishSprite);
        }
    }


    public void doCrashToasty(bool rival) {
        if (rival) {
            doToasty(rival, _RivalCrashSprite);
        }
        else {
            doToasty(rival, _RacerCrashSprite);
        }
    }

    public void doToasty(bool rival, Sprite sprite) {
        // When this flag is set, every toasty request is ignored.
        if (Defines.getInstance()._DisableRacerToastys) {
            return;
        }

        double time = SMUtils.getTimeSinceEpochSecs();

        if (rival) {
            // Requests that fail this check are dropped, not queued. If a toasty starts at t=100,
            // a rival request at t=105 is skipped, and one at t=110 goes through.
            if (!_RivalToastyAnimating && (time - _ToastyShownTimestamp >= TOASTY_MIN_FREQ_TIME_DELAY)) {
                startAnim(rival, sprite);
                Sequence s = DOTween.Sequence();
                // The rival image slides left by one width in 0.2 s, holds for 0.8 s, then slides
                // back in 0.2 s, 1.2 s in all. endAnim runs at the end.
                s.Append(_RivalToastyRectTrans.DOAnchorPos(new Vector2(_RivalToastyImgStartPos.x - _RivalToastyRectTrans.rect.width, _RivalToastyImgStartPos.y), TOASTY_ANIM_ON_TIME));
                s.AppendInterval(TOASTY_ONSCREEN_TIME);
                s.Append(_RivalToastyRectTrans.DOAnchorPos(_RivalToastyImgStartPos, TOASTY_ANIM_OFF_TIME));
                s.AppendCallback(() => {
                    endAnim(rival);
                });
            }
        }
        else {
            if (!_RacerToastyAnimating && (time - _ToastyShownTimestamp >= TOASTY_MIN_FREQ_TIME_DELAY)) {
                startAnim(rival, sprite);
                Sequence s = DOTween.Sequence();
                // The racer image mirrors this, sliding right by one width.
                s.Append(_RacerToastyRectTrans.DOAnchorPos(new Vector2(_RacerToastyImgStartPos.x + _RacerToastyRectTrans.rect.width, _RacerToastyImgStartPos.y), TOASTY_ANIM_ON_TIME));
                s.AppendInterval(TOASTY_ONSCREEN_TIME);
                s.Append(_RacerToastyRectTrans.DOAnchorPos(_RacerToastyImgStartPos, TOASTY_ANIM_OFF_TIME));
                s.AppendCallback(() => {
                    endAnim(rival);
                });
            }
        }

    }


    void startAnim(bool rival, Sprite sprite) {
		// Stamps the time when the toasty starts, so the 10-second gap runs from its start.
		_ToastyShownTimestamp = SMUtils.getTimeSinceEpochSecs();
        if (rival) {
            _RivalToastyAnimating = true;
            // Snapping back to the hidden start makes each slide begin from the same place.
            _RivalToastyRectTrans.anchoredPosition = _RivalToastyImgStartPos;
            _RivalToastyImg.sprite = sprite;
            _RivalToastyImg.enabled = true;
        }
        else {
            _RacerToastyAnimating = true;
            _RacerToastyRectTrans.anchoredPosition = _RacerToastyImgStartPos;
            _RacerToastyImg.sprite = sprite;
            _RacerToastyImg.enabled = true;
        }
    }

    void endAnim(bool rival) {
        if (rival) {
            _RivalToastyImg.enabled = false;
            _RivalToastyAnimating = false;
        }
        else {
            _RacerToastyImg.enabled = false;
            // Clearing the flag lets this side accept the next toasty once the time gap allows it.
            _RacerToastyAnimating = false;
        }
    }

}
