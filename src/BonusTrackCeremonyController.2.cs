/*
 * Runs the unlock ceremony for a bonus track button. BeginCeremony first shrinks the unlock
 * trophies and the "new" image from full size to nothing, and only then starts the base class
 * ceremony. OnAnimFinished removes the custom materials and reports the level ID and button index
 * to the track select view. Those two values must be set through SetLevelID and SetButtonIndex,
 * and the view through SetTrackScreenView, before the ceremony ends.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class BonusTrackCeremonyController : AggregateAnimController
{
    public Image _BaseImage;
    public Image _SignpostImg;
    public TextMeshProUGUI _SignpostText;
    string _LevelID;
    public RectTransform _UnlockTrophy1;
    public RectTransform _UnlockTrophy2;
    public RectTransform _UnlockTrophy3;
    public RectTransform _NewImg;

    public TrackSelectScreenView _TrackSelScrView;

    int _ButtonIndex;

    public void SetButtonIndex(int newIndex)
    {
        _ButtonIndex = newIndex;
    }

    public void SetTrackScreenView(TrackSelectScreenView newView)
    {
        _TrackSelScrView = newView;
    }

    public void SetLevelID(string levelID)
    {
        _LevelID = levelID;
    }

    public override void BeginCeremony()
    {
        // Copies the stencil value from this object's own Image material onto the signpost text's
        // font material, so the text is masked the same way as the images.
        var ss = GetComponent<Image>().material.GetInt("_StencilThing");
        _SignpostText.fontMaterial.SetFloat("_Stencil", ss);

        gameObject.SetActive(true);
        // Tweens a value from 1 down to 0 over 0.25 seconds. Each step goes to TrophyScaler, and
        // the end of the tween goes to OnTrophyAnimFinished.
        var hashy = iTween.Hash("time", 0.25f);
        hashy.Add("from", 1f);
        hashy.Add("to", 0f);
        hashy.Add("onupdate", "TrophyScaler");
        hashy.Add("OnComplete", "OnTrophyAnimFinished");

        iTween.ValueTo(gameObject, hashy);
    }

    public void TrophyScaler(float newScale)
    {
        // Scales only X and Y and keeps Z at 1. At the tween's midpoint, 0.5, all four rects are
        // drawn at half size.
        _UnlockTrophy1.localScale = new Vector3(newScale, newScale, 1);
        _UnlockTrophy2.localScale = new Vector3(newScale, newScale, 1);
        _UnlockTrophy3.localScale = new Vector3(newScale, newScale, 1);
        _NewImg.localScale = new Vector3(newScale, newScale, 1);
    }

    public void OnTrophyAnimFinished()
    {
        // Starts the base ceremony only after the trophy shrink has finished, so the two
        // animations play one after the other.
        base.BeginCeremony();
    }

    public void OnAnimFinished()
    {
        // Setting the materials to null puts the base image, signpost image and signpost text back
        // on Unity's default UI material.
        _BaseImage.material = null;
        _SignpostImg.material = null;
        _SignpostText.material = null;
         
        _TrackSelScrView.OnUnlockAnimFinished(_LevelID, _ButtonIndex);
    }

    public void OnPostCeremonyComplete()
    {
        gameObject.SetActive(false);
    }
}
