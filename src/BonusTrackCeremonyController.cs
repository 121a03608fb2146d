/*
 * Plays the bonus-track unlock. The trophy and new images shrink from full size to zero over a
 * quarter second, and then the base-class ceremony runs. Afterwards the view is told which level
 * and button finished, and the object hides itself when the post-ceremony step completes.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class BonusTrackCeremonyController : AggregateAnimController
{
	public Image _BaseImage;
	public Image _SignpostImg;
	public TMPro.TextMeshProUGUI _SignpostText;

	private string _LevelID;

    public RectTransform _UnlockTrophy1;
    public RectTransform _UnlockTrophy2;
    public RectTransform _UnlockTrophy3;
    public RectTransform _NewImg;

	public TrackSelectScreenView _TrackSelScrView;
	private int _ButtonIndex;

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
		// Copies the stencil value from this object's image material onto the signpost text's font
		// material, so the text is masked the same way as the images.
		float stencil = GetComponent<Image>().material.GetInt("_StencilThing");
		_SignpostText.fontMaterial.SetFloat("_Stencil", stencil);
		this.gameObject.SetActive(true);

		// iTween calls TrophyScaler and OnTrophyAnimFinished by name on this object, so renaming
		// either breaks the animation.
		iTween.ValueTo(this.gameObject, iTween.Hash(  "time", 0.25f,
													  "from", 1.0f,
													  "to", 0.0f,
													  "onupdate", "TrophyScaler",
													  "OnComplete", "OnTrophyAnimFinished"));
    }

    public void TrophyScaler(float newScale)
    {
        _UnlockTrophy1.localScale = new Vector3(newScale, newScale, 1.0f);
        _UnlockTrophy2.localScale = new Vector3(newScale, newScale, 1.0f);
        _UnlockTrophy3.localScale = new Vector3(newScale, newScale, 1.0f);
        _NewImg.localScale = new Vector3(newScale, newScale, 1.0f);
    }

    public void OnTrophyAnimFinished()
    {
        base.BeginCeremony();
    }
	
	public void OnAnimFinished()
	{
		// Materials are cleared before the view is notified, returning the images and text to
		// default rendering.
		_BaseImage.material = null;
		_SignpostImg.material = null;
		_SignpostText.material = null;
		_TrackSelScrView.OnUnlockAnimFinished(_LevelID, _ButtonIndex);
	}

	public void OnPostCeremonyComplete()
	{
		this.gameObject.SetActive(false);
	}
}
