/*
 * Shows a special offer passed in under the SpecialOffer key. For a free-coins offer, accepting
 * credits the coin amount through the currency controller; any other type just closes the screen.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class SpecialOfferScreen : SMScreen
{
    public const string SPECIAL_OFFER_KEY = "SpecialOffer";

    private OfferData _SpecialOffer;

    public override void Awake()
    {
        base.Awake();
    }

    protected override void PostDataPreViewInit()
	{
		base.PostDataPreViewInit();
        
        _SpecialOffer = _Data[SPECIAL_OFFER_KEY] as OfferData;
    }

	public override void onBackPressed()
    {
        base.onBackPressed();
        
        ScreenManager.GetInstance().PopScreen();
    }

    public void onOfferAccepted()
    {
        // Only free-coins offers grant anything here; the screen is popped either way.
        if (_SpecialOffer._Type == EconomyConfig.SpecialOfferType.FreeCoins)
        {
            CurrencyController.getInstance().incCurrencyDisplayUnits(_SpecialOffer._RewardAmount, CurrencyController.CurrencyType.SpecialOffer);
        }
        ScreenManager.GetInstance().PopScreen();
    }

    public string getRewardString()
    {
        if (_SpecialOffer._Type == EconomyConfig.SpecialOfferType.FreeCoins)
        {
            return _SpecialOffer._RewardAmount.ToString();
        }
        // Non-free offers yield null, which the view formats into its text.
        return null;
    }

    public bool isFreeOffer()
    {
        return _SpecialOffer._Type == EconomyConfig.SpecialOfferType.FreeCoins;
    }
}
