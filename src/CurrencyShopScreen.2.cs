/*
 * Runs the currency shop. On Awake it shows loading and queries the app store inventory if that is
 * not yet loaded, and it logs where the shop was opened from. Purchases go through SMOpenIAB, and
 * rewarded coins come from a video ad. Each success credits currency and changes to the
 * reward-complete screen. The item in flight is held in _ShopItemData or _AdRewardData until its
 * callback runs, and is then cleared.
 */
using System;
using UnityEngine;
using OnePF;
using System.Collections;


public class CurrencyShopScreen : SMScreen
{
	public const string PREVIOUS_SCREEN_DATA_KEY = "PrevScreenData";
	public const string SHOP_OPEN_ORIGIN_KEY = "ShopOpenOrigin";

	public const string REWARD_VIDEO_ANALYTICS_ORIGIN_SHOP = "SHOP_SCREEN";

	RewardData _AdRewardData;
	private ShopItemData _ShopItemData;
	private CurrencyShopScreenView _ShopScreenView;

	public override void Awake()
	{
		base.Awake();
		_ShopScreenView = _View as CurrencyShopScreenView;
		if (!isLoaded())
		{
			_ShopScreenView.setLoading(true);
			ShopManager.getInstance ().queryAppstoreInventory (onAppstoreQueryCallback);
		}
		else
		{
			_ShopScreenView.setLoading(false);
		}
		_AdRewardData = null;
		// _Data must carry the origin screen id and its data, as CardSelectScreen's gotoShop
		// supplies them.
		Analytics.getInstance().shopOpened(_Data[SHOP_OPEN_ORIGIN_KEY] as string, _Data[PREVIOUS_SCREEN_DATA_KEY] as Hashtable);
	}

	private void onAppstoreQueryCallback(bool success)
	{
		_ShopScreenView.onAppstoreQueryCallback(success);
	}

	public void onCurrencyPurchased(ShopItemData shopItemData)
	{
		_ShopItemData = shopItemData;
		string appstoreId = shopItemData.getStoreIAPId();
		// Items with no store id do nothing.
		if (appstoreId != null)
		{
			Analytics.getInstance().iapInit(shopItemData);
			_ShopScreenView.setLoading(true);
			Singleton<SMOpenIAB>.Instance.PurchaseProduct(appstoreId, onCurrencyPurchaseCallback);
		}
	}

	public void onCurrencyPurchaseCallback(bool success, Purchase purchase, string error)
	{
		_ShopScreenView.setLoading(false);
		if (success)
		{
			Analytics.getInstance().iapComplete(
				_ShopItemData, purchase.OriginalJson, purchase.Signature);
			
			int rewardAmount = _ShopItemData._Amount;
			CurrencyController.getInstance().incCurrencyDisplayUnits(rewardAmount, CurrencyController.CurrencyType.IAP);
			OnlineProfile.getInstance().purchaseItem(_ShopItemData._Id);
			Hashtable rewardData = new Hashtable();
			rewardData.Add("AdReward", new RewardData(EconomyConfig.RewardType.Coins, null, rewardAmount));
			ScreenManager.GetInstance().ChangeScreen("ID_REWARD_COMPLETE", rewardData);
		}
		else if (error.ToLower().Contains("cancel"))
		{
			// Just a user cancel, only log it.
			Analytics.getInstance().iapCancel(_ShopItemData);
		}
		else
		{
			Analytics.getInstance().iapFail(_ShopItemData);
			ScreenManager.GetInstance().createErrorPopupScreen(MasterText.GetText(TextId.IAP_ERROR_TITLE),
				MasterText.GetText(TextId.IAP_ERROR_DESC),
				MasterText.GetText(TextId.BTN_OK),
				() =>
				{
					ScreenManager.GetInstance().PopScreen();
				});
		}
		// The pending item is cleared on every outcome.
		_ShopItemData = null;
	}

	public void onAdItemClicked(ShopItemData shopItemData)
	{
		OnlineProfile.getInstance().setShopAdShownTimestamp();
		// The reward amount is stored before the video plays so onAdCallback can credit it.
		_AdRewardData = new RewardData(EconomyConfig.RewardType.Coins, null, shopItemData._Amount);
		AudioManager.getInstance().PauseAllAudio();
		AdService.GetInstance().ShowVideo(AdService.REWARDED_VIDEO_ZONE, true, onAdCallback);
		Analytics.getInstance().rewardVideoInit(REWARD_VIDEO_ANALYTICS_ORIGIN_SHOP,_AdRewardData._Type);
	}

	public void onAdCallback(AdResult showResult)
	{
		// Audio is resumed for every ad result, not only finished ones.
		AudioManager.getInstance().ResumeAllAudio();
		// Only a finished video grants the reward. Other results just clear the pending reward.
		if (showResult == AdResult.Finished)
		{
			CurrencyController.getInstance().incCurrencyDisplayUnits(_AdRewardData._RewardAmount, CurrencyController.CurrencyType.Ads);
			Hashtable rewardData = new Hashtable();
			rewardData.Add("AdReward", _AdRewardData);
			ScreenManager.GetInstance().ChangeScreen("ID_REWARD_COMPLETE", rewardData);
			Analytics.getInstance().rewardVideoComplete(REWARD_VIDEO_ANALYTICS_ORIGIN_SHOP,_AdRewardData._Type);
			OnlineProfile.getInstance().incNumVideoAdsWatched();
		}
		_AdRewardData = null;
	}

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

	/// <summary>
	/// Returns true only if the shop is properly initialized.
	/// </summary>
	public bool isLoaded()
	{
		return ShopManager.getInstance ().IsAppstoreDataLoaded ();
	}
}
