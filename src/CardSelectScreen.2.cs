/*
 * Drives a skin picker for one car model. After screen data arrives, it reads the car model and
 * starting skin id and sets the selected index from them. The view then moves that index only
 * through OnSnapToItemComplete. Select writes the chosen skin to the profile and pops the screen.
 * Buy either spends soft currency and lets the view animate the unlock, or opens an upsell screen
 * with the price.
 */
using UnityEngine;
using System.Collections;

public class CardSelectScreen : SMScreen
{
	public const string CAR_MODEL_KEY = "CardSelectCarModel";
	public const string STARTING_SKIN_ID_KEY = "CardSelectStartingSkinId";
	private CardSelectScreenView _CardSelectScreenView;
	private int _SelectedSkinIndex;
	private CarModel _CarModel;

	public override void Awake()
	{
		base.Awake();
		_CardSelectScreenView = _View as CardSelectScreenView;
	}

	protected override void PostDataPreViewInit()
	{
		base.PostDataPreViewInit();
		// _Data must already hold a CarModel under CAR_MODEL_KEY, because getStartingSkinIndex on
		// the next line dereferences _CarModel.
		_CarModel = _Data[CAR_MODEL_KEY] as CarModel;
		_SelectedSkinIndex = getStartingSkinIndex();
	}

	public CarModel getCarModel()
	{
		return _CarModel;
	}

	public int getStartingSkinIndex()
	{
		CarConfig.SkinIds skinId = (CarConfig.SkinIds)(int)_Data[STARTING_SKIN_ID_KEY];
		return _CarModel.getSkinIndex(skinId);
	}

	public void OnSkinSelectPressed()
	{
		OnlineProfile.getInstance().setSelectedSkinId(_CarModel._CarID, _CarModel.getSkinId(_SelectedSkinIndex));
		ScreenManager.GetInstance().PopScreen();
	}

	public void OnSkinBuyPressed()
	{
		int skinPrice = EconomyConfig.SKIN_PRICE;
		// A balance exactly equal to the price is enough to buy.
		if (skinPrice <= CurrencyController.getInstance().getSoftCurrency())
		{
			CarConfig.SkinIds skinId = _CarModel.getSkinId(_SelectedSkinIndex);
			OnlineProfile.getInstance().unlockSkin(skinId, null, true);
			// The price is passed as a negative amount so the displayed currency goes down.
			CurrencyController.getInstance().incCurrencyDisplayUnits(-skinPrice, CurrencyController.CurrencyType.Skins);
			AudioManager.getInstance().PlaySfx("ID_CAR_PURCHASE");
			Analytics.getInstance().skinPurchase(skinId);
			// The view is told to animate and refresh before the selection changes, so it uses the
			// same index that was unlocked.
			_CardSelectScreenView.buyCard(getSelectedSkinIndex());
			_CardSelectScreenView.updateButtons();
		}
		else
		{
			Hashtable data = new Hashtable();
			data.Add("ITEM_COIN_PRICE", skinPrice);
			// The price goes with the upsell screen so it can show how much the skin costs.
			ScreenManager.GetInstance().PushScreen("ID_SHOP_UPSELL", data);
		}
	}

	private void gotoShop()
	{
		if (!Defines.getInstance()._IgnoreShop)
		{
			Hashtable screenData = new Hashtable();
			// The current screen id and its data go with the shop, which passes them to its
			// shop-opened analytics.
			screenData.Add(CurrencyShopScreen.SHOP_OPEN_ORIGIN_KEY, ScreenManager.GetInstance().GetCurrentScreenId());
			screenData.Add(CurrencyShopScreen.PREVIOUS_SCREEN_DATA_KEY, ScreenManager.GetInstance().getCurrentScreenData());
			ScreenManager.GetInstance().ChangeScreen("ID_CURRENCY_SHOP", screenData);
		}
	}
	
	public override void onBackPressed()
	{
		base.onBackPressed();
		ScreenManager.GetInstance().PopScreen();
	}

	public bool isSkinAtIndexUnlocked(int index)
	{
		return OnlineProfile.getInstance().isSkinUnlocked(_CarModel.getSkinId(index));
	}

	public int getNumCardSkins()
	{
		return _CarModel._Skins.Count;
	}

	public int getSelectedSkinIndex()
	{
		return _SelectedSkinIndex;
	}

	public void OnSnapToItemComplete(float scrollPos)
	{
		// The position is mapped back to an index using the same spacing the view uses. With 5
		// skins the spacing is 0.25, so position 0.6 gives 2.4, which rounds to 2. Max(1, …) keeps
		// a single skin from dividing by zero.
		int index = Mathf.RoundToInt(scrollPos / (1f / Mathf.Max(1, getNumCardSkins() - 1)));
		// The clamp catches overshoot outside 0..1 from the snap tween's easing.
		index = Mathf.Clamp(index, 0, getNumCardSkins() - 1);
		_SelectedSkinIndex = index;
		_CardSelectScreenView.updateButtons();
	}
}
