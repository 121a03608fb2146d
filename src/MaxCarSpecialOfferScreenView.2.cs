/*
 * Fills the offer view from the screen's getters, then hides the loading widget.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class MaxCarSpecialOfferScreenView : SMScreenView {
	public Image _CarImg;

	public TextMeshProUGUI _SavingText;

	public TextMeshProUGUI _SavingTextFallback;

	public TextMeshProUGUI _BuyBtnText;

	public LoadingWidget _LoadingWidget;

	MaxCarSpecialOfferScreen _MaxCarSpecialOfferScreen;

	public override void init(SMScreen screen) {
		base.init(screen);

		_MaxCarSpecialOfferScreen = screen as MaxCarSpecialOfferScreen;

		_CarImg.sprite = _MaxCarSpecialOfferScreen.GetCarSprite();
		_CarImg.SetNativeSize();

		// The label's own text is the format template, so "Save {0}%" with 30 becomes "Save 30%".
		_SavingText.text = string.Format(_SavingText.text, _MaxCarSpecialOfferScreen.GetPercentageSaving());
		// The config flag shows exactly one of the two saving labels.
		_SavingText.enabled = !Config.MAX_CAR_OFFER_SAVING_TEXT_FALLBACK_ENABLED;
		_SavingTextFallback.enabled = Config.MAX_CAR_OFFER_SAVING_TEXT_FALLBACK_ENABLED;

		_BuyBtnText.text = _MaxCarSpecialOfferScreen.GetPriceStr();

		setLoading(false);
	}

	public override void setLoading(bool active){
		base.setLoading(active);
		_LoadingWidget.gameObject.SetActive(active);
	}
}
