/*
 * Runs the area unlock ceremony through the base AggregateAnimController. At the start it locks
 * vertical scrolling, slides the wallet one screen width right over 0.25 seconds, and plays the
 * unlock sound. OnAnimFinished clears the base image material, restores scrolling, slides the
 * wallet back, and passes the 1-based newly unlocked area to the view before marking it shown.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using DG;
using DG.Tweening;
using DG.Tweening.Core.Easing;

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

        // Saved so OnAnimFinished can return the wallet here; before BeginCeremony this holds
        // zero.
        _OriginalWalletPos = _WalletTransform.anchoredPosition;
        var targetPosition = new Vector2(_OriginalWalletPos.x + Screen.width, _OriginalWalletPos.y);
        Hashtable parms = iTween.Hash("time", 0.25f);
        parms.Add("from", _OriginalWalletPos);
        parms.Add("to", targetPosition);
        // iTween sends each Vector2 value to WalletMover by name.
        parms.Add("onupdate", "WalletMover");
        iTween.ValueTo(gameObject, parms);

        AudioManager.getInstance().PlaySfx("ID_AREA_UNLOCK", false, false, 0.15f);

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

        Vector2 prevPosition = _WalletTransform.anchoredPosition;
        Hashtable parms = iTween.Hash("time", 0.25f);
        parms.Add("from", prevPosition);
        parms.Add("to", _OriginalWalletPos);
        parms.Add("onupdate", "WalletMover");
        iTween.ValueTo(gameObject, parms);

        // Read before setAreaNewlyUnlockedShown, which runs last.
        int areaIndex = OnlineProfile.getInstance().getAreaNewlyUnlocked();

        _AreaSelScrView.OnAreaUnlockAnimFinished(areaIndex);
        OnlineProfile.getInstance().setAreaNewlyUnlockedShown();
    }
}
