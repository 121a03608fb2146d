/*
 * Presents a paid remove-ads offer and runs its purchase. The screen reads the shop item from its
 * data table, and only after that does the view's init ask it for the display price, so the button
 * label depends on that order. Pressing buy shows the view's loading widget and starts a store
 * purchase. The callback hides the widget and then does one of three things: grants the no-ads
 * reward by switching to the reward screen, records a cancel, or shows a failure popup.
 */
using System;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class RemoveAdsSpecialOfferScreen : SMScreen
{
    public const string OFFER_DATA_KEY = "OFFER_DATA";

    private RemoveAdsSpecialOfferScreenView _RemoveAdsSpecialOfferScreenView;
    private ShopItemData _OfferData;

    public override void Awake()
    {
        base.Awake();
        _RemoveAdsSpecialOfferScreenView = _View as RemoveAdsSpecialOfferScreenView;
        // Records on the profile that the offer was shown as soon as the screen is created, before
        // the player has made any choice.
        OnlineProfile.getInstance().SetRemoveAdsOfferShown();
        Analytics.getInstance().removeAdsSpecialOfferShown();
    }

    protected override void PostDataPreViewInit()
    {
        base.PostDataPreViewInit();
        _OfferData = _Data[OFFER_DATA_KEY] as ShopItemData;
    }

    public string GetPriceStr()
    {
        return _OfferData.getDisplayPrice();
    }

    public void OnBuyPressed()
    {
        string id = _OfferData.getStoreIAPId();
        // With no store id the press does nothing: no analytics, no loading widget.
        if (id != null)
        {
            Analytics.getInstance().iapInit(_OfferData, false);
            Analytics.getInstance().removeAdsSpecialOfferClicked();
            _RemoveAdsSpecialOfferScreenView.setLoading(true);
            Singleton<SMOpenIAB>.Instance.PurchaseProduct(id, onBuyCallback);
        }
    }

    public void onBuyCallback(bool success, OnePF.Purchase purchase, string error)
    {
        // Loading is cleared first, so the widget never stays on whichever branch follows.
        _RemoveAdsSpecialOfferScreenView.setLoading(false);

        if (success)
        {
            Analytics.getInstance().iapComplete(_OfferData, purchase.OriginalJson, purchase.Signature, false);
            OnlineProfile.getInstance().purchaseItem(_OfferData._Id);
            Hashtable data = new Hashtable();
            data.Add("AdReward", new RewardData(EconomyConfig.RewardType.NoAds, null, 0, null, null));
            ScreenManager.GetInstance().ChangeScreen("ID_REWARD_COMPLETE", data);
        }
        else if (error.ToLower().Contains("cancel"))
        {
            // A cancel is told apart from a failure only by the error text containing "cancel" in
            // any letter case. It is logged and the screen stays open with no popup.
            Analytics.getInstance().iapCancel(_OfferData);
        }
        else
        {
            Analytics.getInstance().iapFail(_OfferData, false);
            ScreenManager.GetInstance().createErrorPopupScreen(MasterText.GetText("ERROR_POPUP_IAP_TITLE"), MasterText.GetText("ERROR_POPUP_IAP_BODY"), MasterText.GetText("OK"),
                () =>
                {
                    // The popup's OK button closes only the popup, leaving the offer screen
                    // beneath it.
                    ScreenManager.GetInstance().PopScreen();
                }, null);
        }
    }

    public override void onBackPressed()
    {
        base.onBackPressed();
        ScreenManager.GetInstance().PopScreen();
    }
}

public class RemoveAdsSpecialOfferScreenView : SMScreenView
{
    public TextMeshProUGUI _BuyBtnText;
    public LoadingWidget _LoadingWidget;

    private RemoveAdsSpecialOfferScreen _RemoveAdsSpecialOfferScreen;

    public override void init(SMScreen screen)
    {
        base.init(screen);
        _RemoveAdsSpecialOfferScreen = screen as RemoveAdsSpecialOfferScreen;
        // Works only after PostDataPreViewInit has filled the offer data, since the price comes
        // from it.
        _BuyBtnText.text = _RemoveAdsSpecialOfferScreen.GetPriceStr();
        setLoading(false);
    }

    public override void setLoading(bool active)
    {
        base.setLoading(active);
        _LoadingWidget.gameObject.SetActive(active);
    }
}
