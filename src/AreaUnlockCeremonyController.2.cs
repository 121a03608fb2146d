/*
 * Area-unlock ceremony built on AggregateAnimController. BeginCeremony locks vertical scrolling,
 * slides the wallet one screen width to the right and plays the unlock sound. OnAnimFinished
 * restores the image material, scrolling and the wallet, tells the area select view which area
 * unlocked, and then clears the profile's newly-unlocked flag.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class AreaUnlockCeremonyController : AggregateAnimController 
{
    public Image _BaseImage;
    public ScrollRect _ScrollRect;

    public RectTransform _WalletTransform;
    private Vector2 _OriginalWalletPos;

	public AreaSelectScreenView _AreaSelScrView;

    public override void BeginCeremony()
    {
        _ScrollRect.vertical = false;

        // The starting position is saved for OnAnimFinished's return slide, so BeginCeremony has
        // to run first.
        _OriginalWalletPos = _WalletTransform.anchoredPosition;
        var endWalletPos = new Vector2(_OriginalWalletPos.x + Screen.width, _OriginalWalletPos.y);

        var slideParams = iTween.Hash("time", 0.25f);
        slideParams.Add("from", _OriginalWalletPos);
        slideParams.Add("to", endWalletPos);
        // iTween calls WalletMover by name with each interpolated Vector2.
        slideParams.Add("onupdate", "WalletMover");
        iTween.ValueTo(gameObject, slideParams);

        AudioManager.getInstance().PlaySfx("ID_AREA_UNLOCK", false, false, 0.15f, true, 1f);

        base.BeginCeremony();
    }

    public void WalletMover(Vector2 newPosition)
    {
		_WalletTransform.anchoredPosition = newPosition;
    }

    public void OnAnimFinished()
    {
        _BaseImage.material = null;
        _ScrollRect.vertical = true;
        var currentPos = _WalletTransform.anchoredPosition;
        var slideParams = iTween.Hash("time", 0.25f);
        slideParams.Add("from", currentPos);
        slideParams.Add("to", _OriginalWalletPos);
        slideParams.Add("onupdate", "WalletMover");
        iTween.ValueTo(gameObject, slideParams);

		// The area number is read before setAreaNewlyUnlockedShown runs, because the view needs it
		// to pick the award and popup.
		var newAreaUnlocked = OnlineProfile.getInstance().getAreaNewlyUnlocked();
		_AreaSelScrView.OnAreaUnlockAnimFinished(newAreaUnlocked);
		OnlineProfile.getInstance().setAreaNewlyUnlockedShown();
    }
}
