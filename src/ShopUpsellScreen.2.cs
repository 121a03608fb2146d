/*
 * Upsell popup that offers the cheapest coin pack covering the player's shortfall for an item. The
 * pack is chosen only if store data has loaded; otherwise none is set and the view shows its
 * no-pack text. Buying starts a store purchase, and the callback grants coins, records analytics,
 * or shows an error. onGotoShop opens the full shop instead.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using SimpleJSON;

public class ShopUpsellScreen : SMScreen
{
    public const string ITEM_COIN_PRICE = "ITEM_COIN_PRICE";

    private ShopUpsellScreenView _ShopUpsellScreenView;

    private ShopItemData _ShopItemData;

    public override void Awake()
    {
        base.Awake();
        _ShopUpsellScreenView = _View as ShopUpsellScreenView;
    }

    protected override void PostDataPreViewInit()
    {
        base.PostDataPreViewInit();

        if (ShopManager.getInstance().IsAppstoreDataLoaded())
        {
            // The item price comes from the screen data under ITEM_COIN_PRICE and is cast to int.
            setupShopItemData((int)_Data[ITEM_COIN_PRICE]);
        }
    }

    private void setupShopItemData(int itemCoinPrice)
    {
        // Example: price 500 with 200 soft currency gives a shortfall of 300. With 250, 500 and
        // 1200 coin packs, the 500 and 1200 packs qualify and the cheaper is kept. If the
        // shortfall is zero or less, every coin pack qualifies.
        int amountToBuy = itemCoinPrice - CurrencyController.getInstance().getSoftCurrency();
        ShopItemData candidateShopItemData;
        for (int i = 0; i < ShopManager.getInstance()._ShopItemDatas.Count; i++)
        {
            candidateShopItemData = ShopManager.getInstance()._ShopItemDatas[i];
            if (candidateShopItemData.isType(ShopManager.ShopItemType.coins) && 
                candidateShopItemData._Amount >= amountToBuy)
            {
                // The strict less-than keeps the earliest pack when prices tie.
                if (_ShopItemData == null || candidateShopItemData._Price < _ShopItemData._Price)
                {
                    _ShopItemData = candidateShopItemData;
                }
            }
        }
    }

    public ShopItemData getShopItemData()
    {
        return _ShopItemData;
    }

    public void onCoinpackPurchase()
    {
        string storeIAPId = _ShopItemData.getStoreIAPId();
        // An item with no matching store id starts no purchase.
        if (storeIAPId != null)
        {
            Analytics.getInstance().iapInit(_ShopItemData, true);
            // Loading stays on until the purchase callback turns it off.
            _ShopUpsellScreenView.setLoading(true);
            Singleton<SMOpenIAB>.Instance.PurchaseProduct(storeIAPId, onCurrencyPurchaseCallback);
        }
    }

    public void onCurrencyPurchaseCallback(bool success, OnePF.Purchase purchase, string error)
    {
        _ShopUpsellScreenView.setLoading(false);
        if (success)
        {
            // On success the amount is granted as IAP currency and the purchase is recorded on the
            // profile. The upsell screen is then replaced by the reward screen.
            Analytics.getInstance().iapComplete(_ShopItemData, purchase.OriginalJson, purchase.Signature, true);
            int amount = _ShopItemData._Amount;
            CurrencyController.getInstance().incCurrencyDisplayUnits(amount,
                CurrencyController.CurrencyType.IAP);
            OnlineProfile.getInstance().purchaseItem(_ShopItemData._Id);

            Hashtable rewardData = new Hashtable();
            rewardData.Add("AdReward", new RewardData(EconomyConfig.RewardType.Coins, null, amount, null, null));

            ScreenManager.GetInstance().ChangeScreen("ID_REWARD_COMPLETE", rewardData);
        }
        else if (error.ToLower().Contains("cancel"))
        {
            Analytics.getInstance().iapCancel(_ShopItemData);
        }
        else
        {
            Analytics.getInstance().iapFail(_ShopItemData, true);
            ScreenManager.GetInstance().createErrorPopupScreen(
                MasterText.GetText(58, string.Empty, string.Empty, string.Empty),
                MasterText.GetText(59, string.Empty, string.Empty, string.Empty),
                MasterText.GetText(60, string.Empty, string.Empty, string.Empty),
                delegate() { ScreenManager.GetInstance().PopScreen(); },
                null);
        }
        // The chosen pack is cleared after every outcome, so a second purchase call on this screen
        // has no item.
        _ShopItemData = null;
    }

    public override void onBackPressed()
    {
        base.onBackPressed();
        ScreenManager.GetInstance().PopScreen();
    }

    public void onGotoShop()
    {
        Hashtable data = new Hashtable();
        // The current screen id and its data are stored under ShopOpenOrigin and PrevScreenData
        // before the shop replaces this screen.
        data.Add("ShopOpenOrigin", ScreenManager.GetInstance().GetCurrentScreenId());
        data.Add("PrevScreenData", ScreenManager.GetInstance().getCurrentScreenData());
        ScreenManager.GetInstance().ChangeScreen("ID_CURRENCY_SHOP", data);
    }
}
