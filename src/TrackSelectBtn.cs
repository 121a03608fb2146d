/*
 * A single track button on the track select screen, either a normal track or a bonus track chosen
 * by _IsBonusTrack. It mirrors its layout, shows lock, medal, trophy and "new" states, and can
 * play a scale-in award animation that calls a stored callback when it ends. The lock state is
 * kept in the Button's enabled flag, which isLocked and OnImageClickAsButton read. Normal-only and
 * bonus-only fields are dereferenced only on their own paths, as the field notes describe.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class TrackSelectBtn : MonoBehaviour
{
    public bool _IsBonusTrack;

    // These are all necessary for normal track buttons
    // They're optional for bonus track buttons
    public Image _BgImg;
    public Button _Btn;
    public TextMeshProUGUI _BtnText;
    public Image _AwardUnderlayImg;
    public Image _MedalImg;
    public Image _TrophyImg;

    // These are necessary as a list for bonus track buttons
    // They're optional for normal track buttons
    public List<Image> _BonusUnlockTrophyImgs;
    
    // These are always necessary
    public Image _LockImg;
    public Image _NewImg;
    public Image _CeremonyImg;

    public Image _CeremonySignpost;

    public TextMeshProUGUI _CeremonySignpostText;

    // Prefabs
    public GameObject _TrophyAwardAnimPrefab;
    public GameObject _MedalAwardAnimPrefab;
    public GameObject _AwardTwinkleParticlePrefab;

    /// <summary>
    /// The click action stored by setOnClickAction. OnImageClickAsButton runs it only while the
    /// button is unlocked.
    /// </summary>
    Action _OnClick;
    public Action _CeremonyCompleteCallback;

    public BonusTrackCeremonyController _UnlockCeremonyController;

    public void flipImg()
    {
        // Negating X scale or X position mirrors each element across its parent, so calling
        // flipImg twice restores the original layout.
        RectTransform buttonRect = _BgImg.GetComponent<RectTransform>();
        buttonRect.localScale = new Vector2(-buttonRect.localScale.x, buttonRect.localScale.y);

        if (!_IsBonusTrack)
        {
            buttonRect = _Btn.GetComponent<RectTransform>();
            buttonRect.anchoredPosition = new Vector2(-buttonRect.anchoredPosition.x, buttonRect.anchoredPosition.y);

            buttonRect = _AwardUnderlayImg.GetComponent<RectTransform>();
            buttonRect.anchoredPosition = new Vector2(-buttonRect.anchoredPosition.x, buttonRect.anchoredPosition.y);
            buttonRect.localScale = new Vector2(-buttonRect.localScale.x, buttonRect.localScale.y);

            buttonRect = _MedalImg.GetComponent<RectTransform>();
            buttonRect.anchoredPosition = new Vector2(-buttonRect.anchoredPosition.x, buttonRect.anchoredPosition.y);

            buttonRect = _TrophyImg.GetComponent<RectTransform>();
            buttonRect.anchoredPosition = new Vector2(-buttonRect.anchoredPosition.x, buttonRect.anchoredPosition.y);
        }
        else
        {
            buttonRect = _Btn.GetComponent<RectTransform>();
            // Euler angles are returned between 0 and 360. For example, a Z of 350 becomes −350,
            // which is the same angle as 10, so the tilt is mirrored.
            Vector3 buttonRot = buttonRect.rotation.eulerAngles;
            buttonRot = new Vector3(buttonRot.x, buttonRot.y, -buttonRot.z);
            buttonRect.rotation = Quaternion.Euler(buttonRot);

            buttonRect = _CeremonySignpost.GetComponent<RectTransform>();
            buttonRot = buttonRect.rotation.eulerAngles;
            buttonRot = new Vector3(buttonRot.x, buttonRot.y, -buttonRot.z);
            buttonRect.rotation = Quaternion.Euler(buttonRot);

            buttonRect = _CeremonyImg.GetComponent<RectTransform>();
            buttonRect.localScale = new Vector2(-buttonRect.localScale.x, buttonRect.localScale.y);
        }
    }

    public void setBgSprite(Sprite sprite)
    {
        _BgImg.sprite = sprite;
        _BgImg.SetNativeSize();

        if (_IsBonusTrack)
        {
            // A bonus button's ceremony image uses the same sprite and size as its background.
            _CeremonyImg.sprite = sprite;
            _CeremonyImg.SetNativeSize();
        }
    }

    public void setText (string text)
    {
        _BtnText.text = text;

        if (_CeremonySignpostText != null)
        {
            // Only the main text is required. The signpost text is updated only when it is
            // assigned.
            _CeremonySignpostText.text = text;
        }
    }

    public void changeActiveMaterial(bool locked)
    {
        // Null puts the images back on the default UI material. Locked buttons use the shared
        // grayscale material.
        Material buttonMat = null;

        if (locked)
        {
            buttonMat = EffectsManager.getInstance()._GrayscaleMaterial;
        }

        _BgImg.material = buttonMat;
        _Btn.GetComponent<Image>().material = buttonMat;
    }

    public void setLocked(bool locked, bool ceremonyActive = false)
    {
        if (_IsBonusTrack)
        {
            // The unlock-criteria trophies are shown only while the bonus track is locked. The
            // medal and trophy are shown only once it is unlocked.
            foreach (Image trophyImg in _BonusUnlockTrophyImgs)
            {
                trophyImg.enabled = locked;
            }

            if (ceremonyActive)
            {
                // During a ceremony, the medal and trophy start at zero scale so the tween can
                // grow them in.
                _MedalImg.rectTransform.localScale = Vector3.zero;
                _TrophyImg.rectTransform.localScale = Vector3.zero;
            }
                _MedalImg.enabled = !locked;
                _TrophyImg.enabled = !locked;

            if (ceremonyActive)
            {
                // Tweens from 0 up to 1 over 0.35 seconds through AwardScaler, then calls
                // OnCeremonyComplete. The grayscale materials are not touched on this path.
                var hashy = iTween.Hash("time", 0.35f);
                hashy.Add("from", 0f);
                hashy.Add("to", 1f);
                hashy.Add("onupdate", "AwardScaler");
                hashy.Add("OnComplete", "OnCeremonyComplete");

                iTween.ValueTo(gameObject, hashy);
            }
            else
            {
                changeActiveMaterial(locked);
            }
        }
        else
        {
            changeActiveMaterial(locked);
        }

		// Every path ends by setting the button's enabled state, which is the only state isLocked
		// reads.
		_Btn.enabled = !locked;
    }

    public void AwardScaler(float newScale)
    {
        _MedalImg.rectTransform.localScale = new Vector3(newScale, newScale, 1);
        _TrophyImg.rectTransform.localScale = new Vector3(newScale, newScale, 1);
        // The "new" image grows along with the medal and trophy.
        _NewImg.rectTransform.localScale = new Vector3(newScale, newScale, 1);
    }

    public void OnCeremonyComplete()
    {
        if (_CeremonyCompleteCallback != null)
        {
            _CeremonyCompleteCallback();
        }
    }

	public void setOnClickAction (Action callback)
	{
		_OnClick = callback;
		_Btn.onClick.RemoveAllListeners();

        // All existing listeners are removed first, so repeated calls leave a single listener that
        // runs the latest callback.
        _Btn.onClick.AddListener(() =>
        {
			callback();
		});

	}

	public bool isLocked ()
	{
		return !_Btn.enabled;
	}

    public void setLevelComplete (bool advanced, bool complete, bool newlyAwarded)
    {
        // Advanced completion uses the trophy image; any other completion uses the medal.
        Image levelCompleteImg = advanced ? _TrophyImg : _MedalImg;

        if (complete)
        {
            _BgImg.material = null;

            if (newlyAwarded)
            {
                // A newly won award stays grey, and an award animation prefab is added as its
                // child, along with the award sound. An award earned earlier shows in full colour.
                levelCompleteImg.material = EffectsManager.getInstance()._GrayscaleMaterial;
                GameObject awardObj;

                if (advanced)
                {
                    awardObj = Instantiate(_TrophyAwardAnimPrefab);
                }
                else
                {
                    awardObj = Instantiate(_MedalAwardAnimPrefab);
                }

                awardObj.transform.SetParent(levelCompleteImg.transform, false);

                AudioManager.getInstance().PlaySfx("ID_AWARD_EARNED", false, false, 0.5f);
            }
            else
            {
                levelCompleteImg.material = null;
            }


            // Every completed level also gets a twinkle particle effect on its award image.
            GameObject g = Instantiate(_AwardTwinkleParticlePrefab);
            g.transform.SetParent(levelCompleteImg.transform, false);

            //do twinkly stuff here
            ParticleSystem ps = g.GetComponent<ParticleSystem>();
            // The particles are simulated forward to a random time within one cycle before
            // playing, so different buttons twinkle out of step.
            ps.Simulate(UnityEngine.Random.Range(0f, ps.duration));
            ps.Play();
        }
        else
        {
            // Incomplete levels show the award image in grey.
            levelCompleteImg.material = EffectsManager.getInstance()._GrayscaleMaterial;
        }
    }

    public void setBonusUnlockCriteriaComplete(List<int> indicesCompleted)
    {
        if (_IsBonusTrack)
        {
            // Trophy slots are matched by index. For example, with three trophies and indices {0,
            // 2}, trophies 0 and 2 show in colour and trophy 1 stays grey. Normal track buttons
            // ignore this call.
            for (int i = 0; i < _BonusUnlockTrophyImgs.Count; i++)
            {
                if (indicesCompleted.Contains(i))
                {
                    _BonusUnlockTrophyImgs[i].material = null;
                }
                else
                {
                    _BonusUnlockTrophyImgs[i].material = EffectsManager.getInstance()._GrayscaleMaterial;
                }
            }
        }
    }

    public void OnImageClickAsButton ()
    {
        // Clicks on the image are passed on only when an action has been set and the button is
        // unlocked.
        if (_OnClick != null &&
			!isLocked())
        {
            _OnClick();
        }
    }

    public void setNewImgEnabled (bool enabled)
    {
        _NewImg.gameObject.SetActive(enabled);
    }

    public void setCallbackAction (Action callbackAction)
    {
        // Runs from OnCeremonyComplete at the end of the award scale-in started by setLocked.
        _CeremonyCompleteCallback = callbackAction;
    }
}
