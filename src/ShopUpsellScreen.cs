/*
 * Upsell popup shown when the player has too few coins for an item priced at
 * _Data[ITEM_COIN_PRICE]. Once the data arrives, it picks the cheapest coin pack that covers the
 * shortfall, and the view reads that pack through getShopItemData. The buy button starts a store
 * purchase, and the callback credits coins and shows the reward screen, following the same steps
 * as CurrencyShopScreen. onGotoShop opens the full shop instead, passing the current screen id and
 * data as its origin.
 */
using System;
using UnityEngine;
using System.Collections;

public class ShopUpsellScreen : SMScreen
{
	public const string ITEM_COIN_PRICE = "ITEM_COIN_PRICE";

	ShopUpsellScreenView _ShopUpsellScreenView;
	ShopItemData _ShopItemData;

    public override void Awake() {
		base.Awake();
		_ShopUpsellScreenView = _View as ShopUpsellScreenView;
    }

	protected override void PostDataPreViewInit()
	{
		base.PostDataPreViewInit ();
		if (ShopManager.getInstance().IsAppstoreDataLoaded()) {
			// The price must be stored as a boxed int. If store data is not loaded, no pack is
			// chosen and the view shows the go-to-shop layout.
			setupShopItemData ((int)_Data [ITEM_COIN_PRICE]);
		} 
	}

	void setupShopItemData(int itemCoinPrice)
	{
		// The shortfall is the price minus current coins: a price of 500 with 320 coins gives 180,
		// so any coin pack of at least 180 qualifies. If the player already has enough coins, diff
		// is zero or negative and every coin pack qualifies.
		int diff = itemCoinPrice - CurrencyController.getInstance ().getSoftCurrency ();
		for (int i = 0; i < ShopManager.getInstance ()._ShopItemDatas.Count; i++) {
			ShopItemData data = ShopManager.getInstance ()._ShopItemDatas [i];
			//Get the cheapest shop item which gives currency enough for upgrade
			if (data.isType(ShopManager.ShopItemType.coins)
			    && data._Amount >= diff) {
				// Strict less-than keeps the earlier pack when two prices are equal.
				if (_ShopItemData == null || data._Price < _ShopItemData._Price) {
					_ShopItemData = data;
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
		// _ShopItemData must be set here; when none was chosen, the view hides the pack.
		string iapId = _ShopItemData.getStoreIAPId();
		if (iapId != null) {
			Analytics.getInstance().iapInit(_ShopItemData, true);

			_ShopUpsellScreenView.setLoading(true);
			Singleton<SMOpenIAB>.Instance.PurchaseProduct(iapId, onCurrencyPurchaseCallback);
		}
	}

	public void onCurrencyPurchaseCallback(bool success, OnePF.Purchase purchase, string error) {
		_ShopUpsellScreenView.setLoading(false);
		if (success) {
			Analytics.getInstance().iapComplete(_ShopItemData, purchase.OriginalJson, purchase.Signature, true);

			//Display the screen here
			int currencyAmount = _ShopItemData._Amount;
			CurrencyController.getInstance().incCurrencyDisplayUnits(currencyAmount, CurrencyController.CurrencyType.IAP);
			OnlineProfile.getInstance().purchaseItem(_ShopItemData._Id);

			Hashtable data = new Hashtable();
			data.Add("AdReward", new RewardData(EconomyConfig.RewardType.Coins, null, currencyAmount, null));
			ScreenManager.GetInstance().ChangeScreen(ScreenManager.ID_REWARD_COMPLETE, data);
		} else if (error.ToLower().Contains("cancel")) {
			Analytics.getInstance().iapCancel(_ShopItemData);
		} else {
			Analytics.getInstance().iapFail(_ShopItemData, true);
			ScreenManager.GetInstance().createErrorPopupScreen(MasterText.GetText(MasterText.MASTERTEXT.ID_DAILY_REWARD_ERROR_POPUP_TITLE),
				MasterText.GetText(MasterText.MASTERTEXT.ID_DAILY_REWARD_ERROR_POPUP_MESSAGE),
				MasterText.GetText(MasterText.MASTERTEXT.ID_DAILY_REWARD_ERROR_POPUP_BUTTON),
				()=> {
					ScreenManager.GetInstance().PopScreen();
				});
		}
		// Cleared after every outcome.
		_ShopItemData = null;
	}

	public override void onBackPressed ()
	{
		base.onBackPressed ();
		ScreenManager.GetInstance ().PopScreen ();
	}

	public void onGotoShop()
	{
		Hashtable data = new Hashtable ();
		data.Add (CurrencyShopScreen.SHOP_OPEN_ORIGIN_KEY,
			ScreenManager.GetInstance ().GetCurrentScreenId());
		data.Add (CurrencyShopScreen.PREVIOUS_SCREEN_DATA_KEY,
			ScreenManager.GetInstance ().getCurrentScreenData ());
		ScreenManager.GetInstance ().ChangeScreen (ScreenManager.ID_CURRENCY_SHOP, data);
	}
}
