/*
 * Shows short pop-up sprites for a crash, a skid, and the car entering water, muck, oil or swamp.
 * LoadComicText creates one ComicText for each assigned prefab and stores it in a dictionary by
 * name; this must run before any trigger, because the triggers index that dictionary. Each trigger
 * moves that single instance to the event point and replays it: the sprite grows from zero while
 * spinning, then shrinks back, hides itself and runs an optional callback. Ground and skid
 * triggers also play sounds or send screenshot events.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ComicText : MonoBehaviour
{
    public string _Name;

    public float _ScaleTo = 2f;
    public float _ScaleTime = 1f; //time to scale in, rotation time, scale out time
    public float _ScaleDownDuration = 0.8f;

    public float _NumRotations;

    private SpriteRenderer _SpriteRenderer;
    /// <summary>
    /// Only the callback from the latest trigger is kept, so retriggering before the shrink ends
    /// replaces the earlier one.
    /// </summary>
    private Action _OnComplete;

    public void Awake()
    {
        _SpriteRenderer = gameObject.GetComponent<SpriteRenderer>();
        _SpriteRenderer.enabled = false;
    }

    public void TriggerComicText(Action onComplete = null)
    {
        _SpriteRenderer.enabled = true;
        _OnComplete = onComplete;
       
        // Starting from zero scale makes every play grow from nothing, even if an earlier play was
        // cut off midway.
        UpdateScale(0f);

        Vector3 scale = new Vector3(_ScaleTo, _ScaleTo, 1f);

        // iTween calls OnScaleComplete by name on this same GameObject when the grow ends, which
        // chains into the shrink. The spin shares _ScaleTime, so it finishes just as the sprite
        // reaches full size.
        iTween.ScaleTo(this.gameObject, iTween.Hash("scale", scale, "time", _ScaleTime, "OnComplete", "OnScaleComplete"));
        iTween.RotateBy(this.gameObject, new Vector3(0f, 0f, _NumRotations), _ScaleTime);
    }

    public void OnScaleComplete()
    {
        iTween.ScaleTo(this.gameObject, iTween.Hash("scale", Vector3.zero, "time", _ScaleDownDuration, "OnComplete", "OnScaleDownComplete"));
    }

    public void UpdateScale(float newScale)
    {
        this.transform.localScale = new Vector3(newScale, newScale, 1f);
    }

    public void OnScaleDownComplete()
    {
        _SpriteRenderer.enabled = false;
        if (_OnComplete != null)
        {
            _OnComplete();
        }
    }
}

public class ComicTextController : MonoBehaviour
{

    /// <summary>
    /// This flag is checked only in TriggerTextGeneric. When it is false, the texts and their
    /// callbacks are skipped, but the sounds, skid movement and screenshot events in the callers
    /// still run.
    /// </summary>
    public static bool _ComicTextsEnabled = true;
    /// <summary>
    /// Keys are ground names plus SKID, CRASH and SUB_CRASH. Each holds one shared instance, so
    /// overlapping events of the same kind restart the same sprite.
    /// </summary>
    private Dictionary<string, ComicText> _ComicText = new Dictionary<string, ComicText>();

    public GameObject _WaterImpactTextPrefab;
    public GameObject _MudImpactTextPrefab;
    public GameObject _OilImpactTextPrefab;
    public GameObject _SwampImpactTextPrefab;
    public GameObject _SkidComicTextPrefab;
    public GameObject _CrashComicTextPrefab;

    private Animator _CrashAnimator;
    private AudioHolder _AudioHolder;
    private LevelMetadata _LevelMetadata;

    public void Awake()
    {

    }

    /// <summary>
    /// An unassigned prefab leaves its key absent, and the ContainsKey checks in the triggers then
    /// ignore that event. Dictionary.Add throws on a duplicate key, so this runs once per
    /// controller.
    /// </summary>
    public void LoadComicText()
    {
        if (_WaterImpactTextPrefab != null)
        {
            InstantiateComicText(GroundNames.GROUND_WATER, _WaterImpactTextPrefab);
        }

        if (_MudImpactTextPrefab != null)
        {
            InstantiateComicText(GroundNames.GROUND_MUCK, _MudImpactTextPrefab);
        }

        if (_OilImpactTextPrefab != null)
        {
            InstantiateComicText(GroundNames.GROUND_OIL, _OilImpactTextPrefab);
        }
        if (_SwampImpactTextPrefab != null)
        {
            InstantiateComicText(GroundNames.GROUND_SWAMP, _SwampImpactTextPrefab);
        }

        if (_SkidComicTextPrefab != null)
        {
            InstantiateComicText("SKID", _SkidComicTextPrefab);
        }

        if (_CrashComicTextPrefab != null)
        {
            InstantiateComicText("CRASH", _CrashComicTextPrefab);

            // The crash prefab's first child must carry its own ComicText. It is animated at the
            // same position as CRASH.
            ComicText subTextComponent = _ComicText["CRASH"].transform.GetChild(0).GetComponent<ComicText>();
            // INFO: "SUB_CRASH" will now hold the comic text for the subtitle.
            subTextComponent._Name = "SUB_CRASH";
            _ComicText.Add("SUB_CRASH", subTextComponent);

            _CrashAnimator = _ComicText["CRASH"].gameObject.GetComponent<Animator>();
        }
    }

    public void RemoveText(string name)
    {
        if (_ComicText.ContainsKey(name))
        {
            _ComicText.Remove(name);
        }
    }

    private void InstantiateComicText(string name, GameObject prefab)
    {
        GameObject go = GameObject.Instantiate(prefab);
        ComicText text = go.GetComponent<ComicText>();
        text._Name = name;
        _ComicText.Add(name, text);
    }

    /// <summary>
    /// The dictionary is indexed directly, so a name that was never loaded throws
    /// KeyNotFoundException; callers check ContainsKey first.
    /// </summary>
    private void TriggerTextGeneric(string name, Vector3 position, Action onComplete = null)
    {
        if (_ComicTextsEnabled == false)
        {
            // Early Out
            return;
        }

        _ComicText[name].gameObject.transform.position = position;
        _ComicText[name].TriggerComicText(onComplete);
    }

    public void OnCrashTriggered(Vector3 position)
    {
        if (_ComicText.ContainsKey("CRASH"))
        {
            // The flip restarts the animator. ResetCrashAnim is the CRASH text's completion
            // callback and clears the bool after the shrink. SUB_CRASH goes unchecked because
            // LoadComicText adds it together with CRASH.
            StartCoroutine(FlipCrashAnimation());
            TriggerTextGeneric("CRASH", position, ResetCrashAnim);
            TriggerTextGeneric("SUB_CRASH", position);
        }
    }

    public IEnumerator FlipCrashAnimation()
    {
        if (_ComicText.ContainsKey("CRASH"))
        {
            // Forcing the bool to false, waiting 0.15 seconds and then setting it to true gives
            // the animator a fresh false-to-true change, even when it was still true from an
            // earlier crash.
            _CrashAnimator.SetBool("AnimStart", false);
            yield return new WaitForSeconds(0.15f);
            _CrashAnimator.SetBool("AnimStart", true);
        }
    }

    public void ResetCrashAnim()
    {
        _CrashAnimator.SetBool("AnimStart", false);
    }

    public void OnSkidTriggered(Transform t, Vector3 dir, float force, GameObject car)
    {
        if (_ComicText.ContainsKey("SKID"))
        {
            TriggerTextGeneric("SKID", t.position);

            // This runs alongside the pop-up and drifts the text over one second. For example, dir
            // (1,0,0) with force 2 ends 2 units along x from the skid point.
            iTween.MoveTo(_ComicText["SKID"].gameObject, t.position + dir * force, 1f);

            ScreenshotController screenshotController = CoreGameController.getInstance()._ScreenshotController;
            screenshotController.ScreenshotEvent("EVENT_SKID", car, _ComicText["SKID"].gameObject);
        }
    }

    public void OnGroundTypeTriggered(CarController.TriggerStatus triggerType, string groundType, Vector3 position, GameObject car)
    {
        // On enter, only the first matching branch runs. Swamp reuses the ID_OIL sound, and ice
        // has no pop-up, only a sound.
        if (triggerType == CarController.TriggerStatus.TRIGGER_ENTER)
        {
            if (_ComicText.ContainsKey(GroundNames.GROUND_WATER) && groundType == GroundNames.GROUND_WATER)
            {
                TriggerTextGeneric(GroundNames.GROUND_WATER, position);
                AudioManager.getInstance().PlaySfx("ID_WATER_IMPACT", false, false, 0.0f, true);
            }
            else if (_ComicText.ContainsKey(GroundNames.GROUND_MUCK) && groundType == GroundNames.GROUND_MUCK)
            {
                TriggerTextGeneric(GroundNames.GROUND_MUCK, position);
                AudioManager.getInstance().PlaySfx("ID_MUCK", false, false, 0.0f, true);
            }
            else if (_ComicText.ContainsKey(GroundNames.GROUND_OIL) && groundType == GroundNames.GROUND_OIL)
            {
                TriggerTextGeneric(GroundNames.GROUND_OIL, position);
                AudioManager.getInstance().PlaySfx("ID_OIL", false, false, 0.0f, true);
            }
            else if (_ComicText.ContainsKey(GroundNames.GROUND_SWAMP) && groundType == GroundNames.GROUND_SWAMP)
            {
                TriggerTextGeneric(GroundNames.GROUND_SWAMP, position);
                AudioManager.getInstance().PlaySfx("ID_OIL", false, false, 0.0f, true);
            }
            else if (groundType == GroundNames.GROUND_ICE)
            {
                AudioManager.getInstance().PlaySfx("ID_ICE", true, true, 0.0f, true);
            }

            // Every ground entered sends a screenshot event. It carries the pop-up object when one
            // is loaded for that ground and null otherwise, so ice and unlisted grounds give
            // EVENT_GROUND_NO_COMIC_TEXT.
            if (_ComicText.ContainsKey(groundType))
            {
                // Play screenshot using the comic text of this ground.
                ScreenshotController screenshotController = CoreGameController.getInstance()._ScreenshotController;
                screenshotController.ScreenshotEvent("EVENT_GROUND_COMIC_TEXT", car, _ComicText[groundType].gameObject);
            }
            else
            {
                ScreenshotController screenshotController = CoreGameController.getInstance()._ScreenshotController;
                screenshotController.ScreenshotEvent("EVENT_GROUND_NO_COMIC_TEXT", car, null);
            }
        }
        else if (triggerType == CarController.TriggerStatus.TRIGGER_EXIT)
        {
            // On exit, water stops ID_WATER, not the impact sound played on entry, and ice fades
            // its sound out. Other grounds do nothing.
            if (groundType == GroundNames.GROUND_WATER)
            {
                AudioManager.getInstance().StopAudio("ID_WATER");
            }
            else if (groundType == GroundNames.GROUND_ICE)
            {
                AudioManager.getInstance().FadeAudio("ID_ICE", true, 0.0f, 0.5f);
            }
        }
    }
}
