/*
 * Builds the special offer view. A free-coins offer hides the back button and the "maxed" image.
 * The offer text is then filled in and the background panel is resized to fit it. init must run
 * before formatOfferText because the text depends on the screen reference that init stores.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class SpecialOfferScreenView : SMScreenView 
{
    private SpecialOfferScreen _SpecialOfferScreen;

    [Header("Prefab Fields")]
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

        // A free offer can only be closed through the accept callback, because its back button is
        // hidden.
        if (_SpecialOfferScreen.isFreeOffer())
        {
            _BackButton.gameObject.SetActive(false);
            _MaxedImg.enabled = false;
        }

        formatOfferText();
    }

    public void formatOfferText()
    {
        // The height is measured before the text changes so that only the difference is applied.
        // For example, if the text grows from 40 to 100 units, the background grows by 60. If the
        // text shrinks, the background shrinks by the same amount.
        float prevHeight = _OfferText.preferredHeight;


        if (_SpecialOfferScreen.isFreeOffer())
        {
            // The free message inserts the reward amount with string.Format. The other message
            // passes the reward string to MasterText.GetText as a second argument.
            _OfferText.text = string.Format(MasterText.GetText("YOURE_AWESOME_YOU_EARNED"), _SpecialOfferScreen.getRewardString());
        }
        else
        {
            _OfferText.text = MasterText.GetText("SO_IVE_MAXED", _SpecialOfferScreen.getRewardString());
        }

        float heightDeltaDiff = _OfferText.preferredHeight - prevHeight;

        _BackgroundRectTrans.sizeDelta = new Vector2(_BackgroundRectTrans.sizeDelta.x,
                                                     _BackgroundRectTrans.sizeDelta.y + heightDeltaDiff);
    }
}
