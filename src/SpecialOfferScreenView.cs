/*
 * Fills in the offer text and grows the background panel by however much taller the new text is
 * than the text it replaced. For free offers it also hides the back button and the maxed image.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class SpecialOfferScreenView : SMScreenView
{
    private SpecialOfferScreen _SpecialOfferScreen;
    public Button _BackButton;
    public RectTransform _BackgroundRectTrans;
    public Image _OfferImg;
    public Image _MaxedImg;
    public TextMeshProUGUI _OfferText;
    public TextMeshProUGUI _BtnText;


    public override void init(SMScreen screen)
    {
        base.init(screen);
        _SpecialOfferScreen = screen as SpecialOfferScreen;
        if (_SpecialOfferScreen.isFreeOffer())
        {
            // With no back button, accepting is the only on-screen way out of a free offer.
            _BackButton.gameObject.SetActive(false);
            _MaxedImg.enabled = false;
        }
        formatOfferText();
    }

    public void formatOfferText()
    {
        // Height is measured before the text changes so the difference can be added to the panel.
        float fTitleTextWith = _OfferText.preferredHeight;

        if (_SpecialOfferScreen.isFreeOffer())
        {
            _OfferText.text = string.Format(MasterText.GetText("CAR_OFFER_FREE_CONTENT"), _SpecialOfferScreen.getRewardString());
        }
        else
        {
            _OfferText.text = MasterText.GetText("CAR_OFFER_CONTENT", _SpecialOfferScreen.getRewardString());
        }

        // For example, a height of 40 before and 100 after adds 60 to the panel's height. Shorter
        // text gives a negative difference and shrinks the panel.
        float fTitleTextWith2 = _OfferText.preferredHeight - fTitleTextWith;

        _BackgroundRectTrans.sizeDelta = new Vector2(_BackgroundRectTrans.sizeDelta.x, _BackgroundRectTrans.sizeDelta.y + fTitleTextWith2);
    }
}
