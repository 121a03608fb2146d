/*
 * One car tile in a horizontal scroller. It shows the car white when unlocked, or as a black
 * silhouette with a lock when locked, and it can start the purchase unlock ceremony. Each frame it
 * scales its image by how close the scroller's content position is to this car's stored scroll
 * position. SetCarId and SetCarScrollPosition must be called before UpdateElements or Update use
 * them.
 */
using UnityEngine;
using UnityEngine.UI;

using SimpleJSON;

public class CarImg : MonoBehaviour
{
    public RectTransform _RectTransform;
    public Image _CarImg;
    public Image _LockImg;

    public GameObject _LockObj;
    public GameObject _LockExplosion;

    private string _CarId;
    private float _CarScrollPosition;
    public CarSelectBuyCeremonyController _UnlockCeremonyController;

    public CarScroller _CarScroller;

    public void SetCarId(string carId)
    {
        _CarId = carId;
    }

    public void SetCarScrollPosition(float carPos)
    {
        _CarScrollPosition = carPos;
    }

    public void UpdateElements(bool isCurrentlySelectedCar, bool unlockCeremonyActive = false, bool purchaseCeremonyActive = false)
    {
        // The car shows as unlocked only if the profile unlocked it and (purchase ceremony on this
        // selected car) XOR (newly unlocked) is false. No ceremony and not new gives unlocked. New
        // without a ceremony stays locked-looking until the reveal. A ceremony on a new car shows
        // it unlocked.
        var isCarUnlocked = OnlineProfile.getInstance().isCarUnlocked(_CarId)
                            && !((purchaseCeremonyActive && isCurrentlySelectedCar) ^ OnlineProfile.getInstance().isCarNewlyUnlocked(_CarId));

        ActivateCarImg(isCarUnlocked);

        _LockObj.SetActive(!isCarUnlocked);
        _LockImg.gameObject.SetActive(!isCarUnlocked);
        _LockImg.rectTransform.localScale = Vector3.one;
        // The lock explosion shows only while an unlock ceremony runs on a car that still looks
        // locked.
        _LockExplosion.SetActive(unlockCeremonyActive && !isCarUnlocked);
    }

    public void ActivateCarImg(bool activate)
    {
        _CarImg.color = activate ? Color.white : Color.black;
    }

    public void TriggerUnlockCeremony()
    {
        _UnlockCeremonyController.BeginCeremony();
        AudioManager.getInstance().PlaySfx("ID_CAR_PURCHASE", false, false, 0f, true, 1f);
    }

    public void ScaleActiveCars()
    {
        var scrollPos = _CarScroller._ScrollRect.content.anchoredPosition.x;

        // One scroll step is the scaled image width plus the scroller's padding.
        var targetScrollDiff = (SMREctTransformHelper.GetWidth(_CarImg.rectTransform) *
                                transform.localScale.x + _CarScroller._ObjectPadding);

        if (_CarScrollPosition < scrollPos && _CarScrollPosition
            + targetScrollDiff >= scrollPos)
        {
            var targetScrollPos = _CarScrollPosition + targetScrollDiff;
            // Here scrollPos lies in (p, p+d], so scrollDiff is in [-1, 0] and the next line
            // negates it. With p 0, d 100 and scrollPos 25, that gives 0.75 and x and y scale
            // 1.75; at scrollPos 100 the scale is 1.
            var scrollDiff = (scrollPos - targetScrollPos) / targetScrollDiff;
            scrollDiff = 1f - (1f + scrollDiff);
            _CarImg.rectTransform.localScale = Vector3.one + new Vector3(scrollDiff, scrollDiff, 1f);
        }
        else if (_CarScrollPosition > scrollPos && _CarScrollPosition
                 - targetScrollDiff <= scrollPos)
        {
            var targetScrollPos = _CarScrollPosition - targetScrollDiff;
            // With p 200, d 100 and scrollPos 150, scrollDiff is 0.5 and x and y scale 1.5; at
            // scrollPos 100 the scale is 1.
            var scrollDiff = (scrollPos - targetScrollPos) / targetScrollDiff;
            _CarImg.rectTransform.localScale = Vector3.one + new Vector3(scrollDiff, scrollDiff, 1f);
        }
        else if (scrollPos != _CarScrollPosition &&
                 _CarImg.rectTransform.localScale != Vector3.one)
        {
            _CarImg.rectTransform.localScale = Vector3.one;
        }
    }

    public void Update()
    {
        ScaleActiveCars();
    }
}
