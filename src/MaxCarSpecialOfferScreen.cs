/*
 * Shows a paid offer that takes every upgrade of one car to its top level. The screen data must
 * hold a ShopItemData under OFFER_DATA_KEY and a CarData under CAR_DATA_KEY. PostDataPreViewInit
 * copies them into fields that the getters expose to the view. Buying starts a store purchase and
 * shows loading, and onBuyCallback then hides loading and takes one of three paths. On success it
 * maxes the car, records the purchase and pops. When the error mentions "cancel" it only logs a
 * cancel. Otherwise it logs a failure and shows an error popup.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using OnePF;

public class MaxCarSpecialOfferScreen : SMScreen
{
    public const string OFFER_DATA_KEY = "OFFER_DATA";
    public const string CAR_DATA_KEY = "CAR_DATA";

    private MaxCarSpecialOfferScreenView _MaxCarSpecialOfferScreenView;

    private ShopItemData _OfferData;
    private CarData _CarData;

    public MaxCarSpecialOfferScreen()
    {

    }

    //---------------------------------
    // Core
    //---------------------------------

    public override void Awake()
    {
        base.Awake();
        _MaxCarSpecialOfferScreenView = _View as MaxCarSpecialOfferScreenView;
        // Stamps the profile with the offer-shown play time and sends the shown event as soon as
        // the screen wakes.
        OnlineProfile.getInstance().setSpecialOfferShownPlayTime();
        Analytics.getInstance().maxCarSpecialOfferShown(_OfferData, _CarData);
    }

    protected override void PostDataPreViewInit()
    {
        base.PostDataPreViewInit();
        // The `as` casts give null when a key holds the wrong type, and the getters below would
        // then throw.
        _OfferData = _Data[OFFER_DATA_KEY] as ShopItemData;
        _CarData = _Data[CAR_DATA_KEY] as CarData;
    }

    //---------------------------------
    // Public methods
    //---------------------------------

    public Sprite GetCarSprite()
    {
        return _OfferData._Sprite;
    }

    public string GetPriceStr()
    {
        return _OfferData.getDisplayPrice();
    }

    public int GetPercentageSaving()
    {
        return _OfferData._PercentageSaving;
    }

    public void OnBuyPressed()
    {
        System.Action<bool, Purchase, string> buyCallback = onBuyCallback;

        string storeIAPId = _OfferData.getStoreIAPId();

        // When the offer has no store id the press does nothing: no analytics and no loading
        // widget.
        if (storeIAPId != null)
        {
            Analytics.getInstance().iapInit(_OfferData, false);
            Analytics.getInstance().maxCarSpecialOfferClicked(_OfferData, _CarData);
            _MaxCarSpecialOfferScreenView.setLoading(true);
            Singleton<SMOpenIAB>.Instance.PurchaseProduct(storeIAPId, buyCallback);
        }
    }

    public void onBuyCallback(bool success, Purchase purchase, string error)
    {
        // The loading widget is hidden whatever the purchase outcome.
        _MaxCarSpecialOfferScreenView.setLoading(false);

        if (success)
        {
            Analytics.getInstance().iapComplete(_OfferData, purchase.OriginalJson, purchase.Signature, false);
            // The upgrades are applied before the purchase is recorded and the screen is popped.
            MaxOutCar();
            OnlineProfile.getInstance().purchaseItem(_OfferData._Id);
            ScreenManager.GetInstance().PopScreen();
        }
        else if (error.ToLower().Contains("cancel"))
        {
            Analytics.getInstance().iapCancel(_OfferData);
        }
        else
        {
            Analytics.getInstance().iapFail(_OfferData, false);
            ScreenManager.GetInstance().createErrorPopupScreen(MasterText.GetText(60), 
                MasterText.GetText(61), 
                MasterText.GetText(62), 
                () => { 
                    // The error popup's only action pops the popup and leaves the offer screen
                    // open for another try.
                    ScreenManager.GetInstance().PopScreen();
                },
                null);
        }
    }

    private void MaxOutCar()
    {
        // Each upgrade's index is set to its number of values, so an upgrade with 5 values gets
        // index 5. The third argument is true only for the last upgrade in the array.
        for (int i = 0; i < _CarData._CarUpgrades.Length; i++)
        {
            Upgrade upgrade = _CarData._CarUpgrades[i];
            OnlineProfile.getInstance().setUpgradeIndex(upgrade._Id, upgrade._Values.Length, i == _CarData._CarUpgrades.Length - 1);
        }

        // Plays the upgrade purchase sound and queues it again with a 1.8 argument.
        AudioManager.getInstance().PlaySfx(AudioConfig.ID_UPGRADE_PURCASE);
        AudioManager.getInstance().QueueSfx(AudioConfig.ID_UPGRADE_PURCASE, 1.8f);
    }

    public override void onBackPressed()
    {
        base.onBackPressed();
        ScreenManager.GetInstance().PopScreen();
    }
}
