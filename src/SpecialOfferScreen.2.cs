/*
 * Screen logic for a special offer. It reads an OfferData from the screen's data table under
 * SPECIAL_OFFER_KEY. When accepted, it credits free coins if the offer is of type FreeCoins and
 * then closes. Only the FreeCoins type is handled; any other type closes without a reward and has
 * no reward string.
 */
using UnityEngine;


public class SpecialOfferScreen : SMScreen
{
    public const string SPECIAL_OFFER_KEY = "SpecialOffer";

    private OfferData _SpecialOffer;
    
    public SpecialOfferScreen()
    {
    }

    ///////////////////////////////////////////////////
    /// Screen overrides
    /// /////////////////////////////////////////////////
    public override void Awake()
    {
        base.Awake();
    }

    protected override void PostDataPreViewInit()
    {
        base.PostDataPreViewInit();

        // The `as` cast leaves _SpecialOffer null if the entry is not an OfferData. The later
        // methods dereference it, so this key must be filled in the data passed to the screen.
        _SpecialOffer = _Data[SPECIAL_OFFER_KEY] as OfferData;
    }

    public override void onBackPressed()
    {
        base.onBackPressed();

        ScreenManager.GetInstance().PopScreen();
    }

    ///////////////////////////////////////////////////
    /// Callback Functions
    /// /////////////////////////////////////////////////
    public void onOfferAccepted()
    {
        if (_SpecialOffer._Type == EconomyConfig.SpecialOfferType.FreeCoins)
        {
            CurrencyController.getInstance().incCurrencyDisplayUnits(_SpecialOffer._RewardAmount, CurrencyController.CurrencyType.SpecialOffer);
        }

        // The screen is popped whether or not a reward was credited.
        ScreenManager.GetInstance().PopScreen();
    }


    public string getRewardString()
    {
        if (_SpecialOffer._Type == EconomyConfig.SpecialOfferType.FreeCoins)
        {
            return _SpecialOffer._RewardAmount.ToString();
        }

        // Any offer type other than FreeCoins has no reward text, so callers get null.
        return null;
    }

    public bool isFreeOffer()
    {
        return _SpecialOffer._Type == EconomyConfig.SpecialOfferType.FreeCoins;
    }
}
