/*
 * Currency shop controller that sells coin packs through the app store and pays out rewarded video
 * ads, crediting the currency and moving on to the reward screen. On Awake it checks whether store
 * inventory is loaded; if it is not, it shows the loading widget and queries the store, and the
 * view builds the list when the result comes back. The item being bought and the pending ad reward
 * are kept in fields between the start of a purchase or ad and its callback. Each callback clears
 * them afterwards.
 */
using System;
using System.Collections;
using UnityEngine;

public class CurrencyShopScreen : SMScreen
{
	public const string PREVIOUS_SCREEN_DATA_KEY = "PrevScreenData";
	public const string SHOP_OPEN_ORIGIN_KEY = "ShopOpenOrigin";
	public const string REWARD_VIDEO_ANALYTICS_ORIGIN_SHOP = "SHOP_SCREEN";

	private RewardData _AdRewardData;
	private ShopItemData _ShopItemData;
	private CurrencyShopScreenView _ShopScreenView;

	public override void Awake() {
		base.Awake();
		_ShopScreenView = _View as CurrencyShopScreenView;
		if (!isLoaded()) {
			_ShopScreenView.setLoading(true);
			// The result goes to onAppstoreQueryCallback, which only passes it on to the view.
			ShopManager.getInstance().queryAppstoreInventory(onAppstoreQueryCallback);
		} else {
			_ShopScreenView.setLoading(false);
		}

		_AdRewardData = null;

		// Both values come from _Data, which ShopUpsellScreen.onGotoShop is one caller to fill.
		// Because of the as casts, a missing or wrongly typed value reaches analytics as null.
		Analytics.getInstance().shopOpened(_Data[SHOP_OPEN_ORIGIN_KEY] as string, _Data[PREVIOUS_SCREEN_DATA_KEY] as Hashtable);
	}

	void onAppstoreQueryCallback(bool success)
	{
		_ShopScreenView.onAppstoreQueryCallback(success);
	}

	public void onCurrencyPurchased(ShopItemData shopItemData)
	{
		_ShopItemData = shopItemData;
		// Items with no matching store id get null here and are ignored, and no loading widget is
		// shown for them.
		string iapId = shopItemData.getStoreIAPId();
		if (iapId != null) {
		    Analytics.getInstance().iapInit(shopItemData, false);
			_ShopScreenView.setLoading(true);
			// _ShopItemData stays set so the callback knows which pack was bought.
			Singleton<SMOpenIAB>.Instance.PurchaseProduct(iapId, onCurrencyPurchaseCallback);
		}
	}

	public void onCurrencyPurchaseCallback(bool success, OnePF.Purchase purchase, string error) {
		_ShopScreenView.setLoading(false);
		if (success) {
			// On success the pack's _Amount is credited as IAP currency and the purchase is
			// recorded by id. This screen is then replaced by the reward screen, which receives
			// the amount as a coin RewardData.
			Analytics.getInstance().iapComplete(_ShopItemData, purchase.OriginalJson, purchase.Signature, false);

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
			Analytics.getInstance().iapFail(_ShopItemData, false);
			ScreenManager.GetInstance().createErrorPopupScreen(MasterText.GetText(MasterText.MASTERTEXT.ID_DAILY_REWARD_ERROR_POPUP_TITLE),
				MasterText.GetText(MasterText.MASTERTEXT.ID_DAILY_REWARD_ERROR_POPUP_MESSAGE),
				MasterText.GetText(MasterText.MASTERTEXT.ID_DAILY_REWARD_ERROR_POPUP_BUTTON),
				()=> {
					// Closing the popup pops the popup itself.
					ScreenManager.GetInstance().PopScreen();
				});
		}
		// Cleared after every outcome.
		_ShopItemData = null;
	}

	public void onAdItemClicked(ShopItemData shopItemData)
	{
		// The timestamp is saved before the video plays, so ShopItemObj.shouldShowAdOffer starts
		// its cooldown even if the video is not finished.
		OnlineProfile.getInstance().setShopAdShownTimestamp();
		
		_AdRewardData = new RewardData(EconomyConfig.RewardType.Coins, null, shopItemData._Amount);

		// Audio is paused here and resumed in onAdCallback whatever the result.
		AudioManager.getInstance().PauseAllAudio();
		AdService.GetInstance().ShowVideo(AdService.REWARDED_VIDEO_ZONE, true, onAdCallback);
		Analytics.getInstance().rewardVideoInit(REWARD_VIDEO_ANALYTICS_ORIGIN_SHOP, _AdRewardData._Type);
	}

	public void onAdCallback(AdResult showResult)
	{
		AudioManager.getInstance().ResumeAllAudio();
		// Only a finished video pays out; any other result just drops the pending reward.
		if(showResult == AdResult.Finished)
		{
			CurrencyController currencyController = CurrencyController.getInstance();
			currencyController.incCurrencyDisplayUnits(_AdRewardData._RewardAmount, CurrencyController.CurrencyType.Ads);

			Hashtable prepareData = new Hashtable();
			prepareData.Add("AdReward", _AdRewardData);
			ScreenManager.GetInstance().ChangeScreen(ScreenManager.ID_REWARD_COMPLETE, prepareData);
			Analytics.getInstance().rewardVideoComplete(REWARD_VIDEO_ANALYTICS_ORIGIN_SHOP, _AdRewardData._Type);
			OnlineProfile.getInstance().incNumVideoAdsWatched();
		}
		_AdRewardData = null;
	}

	/// <summary>
	/// The tab handlers do nothing.
	/// </summary>
	public void onCoinsTabSelected()
	{

	}

	public void onBoostsTabSelected()
	{

	}

	public override void onBackPressed()
	{
		ScreenManager.GetInstance().PopScreen();
	}

	public bool isLoaded()
	{
		return ShopManager.getInstance().IsAppstoreDataLoaded();
	}
}
