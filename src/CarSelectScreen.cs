/*
 * Manages the car-select screen around one selected car, cached as three fields that
 * setSelectedCar always writes together: an index into the cars list prefab, that prefab's
 * CarModel, and the car's config data. During data setup it picks the starting car from the
 * profile, from the first newly unlocked car, or from a tier requested in the screen data. Buying
 * a car and buying an upgrade each check soft currency and then either deduct it and record the
 * change, or push the shop upsell screen with the price. Moving between cars wraps around the list
 * and asks the view to refresh, but is ignored while an unlock ceremony runs. Once transitions
 * finish, a max-car special offer takes priority over the ad reward popup.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;

using System.Collections.Generic;

public class CarSelectScreen : SMScreen
{
	public const string SPECIFIC_CAR_TIER_KEY = "specificCarTier"; // int key for specifying the exact car tier of car to show at the start

	public const string LEVEL_ID = "levelId";
	public const string SHOW_AD_DATA = "showAdData";
	CarsListPrefab _CarsListPrefab;
	CarSelectScreenView _CarSelectScreenView;
	AudioHolder _AudioHolder;
	/// <summary>
	/// Only setSelectedCar writes these three fields, so the index, model and data always describe
	/// the same car.
	/// </summary>
	private int _SelectedCarIndex;
	private CarModel _SelectedCarModel;
	private CarData _SelectedCarData;

	public override void Awake()
	{
		base.Awake();

		// The "as" cast leaves this null if the view is another type, and later members
		// dereference it without checks.
		_CarSelectScreenView = _View as CarSelectScreenView;
	}

	public override void onBackPressed()
	{
		CoreGameController.getInstance().ExitToMainMenuFromInGameScreen(this);
	}
	
	protected override void PostDataPreViewInit(){
		base.PostDataPreViewInit();
		// The prefab must be fetched first, because initSelectedCarIndex resolves the car's index
		// through it.
		_CarsListPrefab = CoreGameController.getInstance().getCarsListPrefab();
		initSelectedCarIndex();
	}

	protected override void OnAllTransitionsOnComplete(){
		base.OnAllTransitionsOnComplete();
		// Checked first on purpose: when the special offer is shown, the ad popup is skipped.
		bool showingMaxCarSpecialOfferScreen = ShowMaxCarSpecialOfferScreen();
		
		if (!showingMaxCarSpecialOfferScreen && shouldShowAdOffer())
		{
			ShowAdData adData = getShowAdData();
			Analytics.getInstance().promoAdOfferButtonShown(adData._LevelId);
			Singleton<AdRewardController>.Instance.showAdRewardPopup(adData);
		}
	}

	public override void Update()
	{
		base.Update();
		keyControlCarSelect();
	}
	
	private void initSelectedCarIndex()
	{
		// The profile's car is selected without writing back to the profile; the later choices
		// below do save.
		setSelectedCar(OnlineProfile.getInstance().getSelectedCarId(), false);
		List<string> newCarsUnlocked = getNewlyUnlockedCars();
		int specificCarTier = getSpecificCarTier();
		
		// Only the first newly unlocked car is tried. It wins when no tier was requested (0) or
		// its tier matches; for example, with tier 2 requested and that car in tier 3, control
		// falls through to the tier search.
		if (newCarsUnlocked.Count > 0) {
			for (int i = 0; i < Config.CAR_LIST.Count; i++) {
				CarData carData = CarConfig.getInstance().getCarData(Config.CAR_LIST[i]);
				if (carData._CarID == newCarsUnlocked[0]) {
					if (specificCarTier == 0 || specificCarTier == carData._TierNum) {
						setSelectedCar(carData._CarID);
						return;
					}
				}
			}
		}
		
		// Runs only when the current car isn't already in the requested tier. It takes the first
		// unlocked car of that tier in list order; if none exists, the profile car stays selected.
		if (specificCarTier > 0 && getCarSelectedTier() != specificCarTier) {
			// pick first unlocked car in specied tier
			for (int i = 0; i < Config.CAR_LIST.Count; i++) {
				CarData carData = CarConfig.getInstance().getCarData(Config.CAR_LIST[i]);
				if (carData._TierNum == specificCarTier && OnlineProfile.getInstance().isCarUnlocked(carData._CarID)) {
					setSelectedCar(carData._CarID);
					return;
				}
			}
		}
	}

	public void checkAndSetCarNewlyUnlocked()
	{
		if(OnlineProfile.getInstance().isCarNewlyUnlocked(getSelectedCarID()))
		{
			OnlineProfile.getInstance().setNewlyUnlockedCarAsShown(getSelectedCarID());
		}
	}

	public List<string> getNewlyUnlockedCars()
	{
		return OnlineProfile.getInstance().getNewlyUnlockedCars();
	}

	public GameObject getCarPrefabSelected()
	{
		return _CarsListPrefab._Cars[_SelectedCarIndex];
	}

	public string getSelectedCarID()
	{
		return getSelectedCarData()._CarID;
	}
	
	public void HandleNextClicked()
	{
		// While an unlock ceremony runs, Next does nothing. Otherwise the car is created before
		// the screen pops, and the queued action starts the level.
		if(!_CarSelectScreenView._UnlockCeremonyInProgress) {
			// store off the selected car
			CoreGameController.getInstance().createCar(getCarPrefabSelected());
			
			AddPostTransitionAction(CoreGameController.ACTION_START_LEVEL);
			ScreenManager.GetInstance().PopScreen();
		}
	}
	
	public void OnBuyPressed()
	{
		int carPrice = (int)getSelectedCarPrice();
		
		// Affordable purchases unlock and charge at once; otherwise the upsell screen receives the
		// price under ITEM_COIN_PRICE.
		if (carPrice <= CurrencyController.getInstance().getSoftCurrency()) {
			//purchase car, remove currency, switch current car
			string carID = getSelectedCarID();

			OnlineProfile.getInstance().unlockCar(carID, getCarSelectedTier(), true, true, true);
			CurrencyController.getInstance().incCurrencyDisplayUnits(-carPrice, CurrencyController.CurrencyType.Cars);

			// run the ceremony
			_CarSelectScreenView._PurchaseCeremonyInProgress = true;
			_CarSelectScreenView.TriggerUnlockCeremony();

			Analytics.getInstance().carUnlockedPurchase(carID);
		} else {
			Hashtable data = new Hashtable();
			data.Add("ITEM_COIN_PRICE", carPrice);
			ScreenManager.GetInstance().PushScreen("ID_SHOP_UPSELL", data);
		}
	}

	public float getSelectedCarPrice () {
		return getSelectedCarData()._Price;
	}

	public bool isSelectedCarUnlocked()
	{
		return isCarUnlocked(getSelectedCarID());
	}

	public bool isCarUnlocked(string carId)
	{
		// A newly unlocked car still counts as locked here until checkAndSetCarNewlyUnlocked marks
		// it as shown.
		return OnlineProfile.getInstance().isCarUnlocked(carId) && !OnlineProfile.getInstance().isCarNewlyUnlocked(carId);
	}

	private CarData getSelectedCarData () {
		return _SelectedCarData;
	}
	
	public void UpgradeCar(string type)
	{
		Upgrade uprgadeToPerform = getSelectedCarData().getUpgradeByType(type);
		// The cost comes from the profile for this upgrade, based on its current upgrade index.
		int cost = OnlineProfile.getInstance().getUpgradeCost(uprgadeToPerform);

		
		if (cost <= CurrencyController.getInstance().getSoftCurrency()) {

			// The index goes up first, then currency is deducted, missions are updated, and the
			// view and sound react.
			OnlineProfile.getInstance().incUpgradeIndex(uprgadeToPerform._Id);
			CurrencyController.getInstance().incCurrencyDisplayUnits(-cost, CurrencyController.CurrencyType.Upgrades);
			MissionController.getInstance().updateUpgradeMissions (uprgadeToPerform, getSelectedCarData());

			_CarSelectScreenView.upgradeCar(type);
			AudioManager.getInstance().PlaySfx("ID_UPGRADE_PURCASE");

			Analytics.getInstance().upgradePurchased(uprgadeToPerform._Id, getSelectedCarID());
		} else {
			Hashtable data = new Hashtable();
			data.Add("ITEM_COIN_PRICE", cost);
			ScreenManager.GetInstance().PushScreen("ID_SHOP_UPSELL", data);
		}
	}
	
	void gotoShop () {
		if( ! Defines.getInstance()._IgnoreShop)
		{
			Hashtable returnData = new Hashtable();
			returnData.Add("ShopOpenOrigin", ScreenManager.GetInstance().GetCurrentScreenId());
			returnData.Add("PrevScreenData", ScreenManager.GetInstance().getCurrentScreenData());
			ScreenManager.GetInstance().ChangeScreen("ID_CURRENCY_SHOP", returnData);
		}
	}
	
	public void moveToNextCar(bool dirRight)
	{
		// During an unlock ceremony the whole move is ignored. Mission animations in progress are
		// stopped before the car changes.
		if(!_CarSelectScreenView._UnlockCeremonyInProgress) {
			if(_CarSelectScreenView._MissionCompleteAnimInProgress) {
				_CarSelectScreenView.StopActiveMissionAnims();
			}

			// The wrap count comes from Config.CAR_LIST while the car is looked up in the prefab,
			// so both lists must have the same length.
			int numberOfCars = Config.CAR_LIST.Count;
			if (dirRight) {
				int index = (_SelectedCarIndex + 1) % numberOfCars;
				string carId = _CarsListPrefab.getCarByIndex(index).GetComponent<CarModel>()._CarID;
				setSelectedCar(carId);
			} else {
				// Adding numberOfCars keeps the value non-negative, because C# % keeps the sign of
				// the dividend. With 5 cars: moving left from 0 gives (5 - 1) % 5 = 4, and moving
				// right from 4 gives 5 % 5 = 0.
				int index = (numberOfCars + (_SelectedCarIndex - 1)) % numberOfCars;
				string carId = _CarsListPrefab.getCarByIndex(index).GetComponent<CarModel>()._CarID;
				setSelectedCar(carId);
			}
			
			_CarSelectScreenView.changeCar();
		}
	}
	
	void keyControlCarSelect()
	{
	}
	
	public Sprite getCarSelectedSprite()
	{
		return _SelectedCarModel._ShowroomSprite;
	}
	
	public string getCarSelectedName()
	{
		return getSelectedCarData()._Name;
	}
	
	public int getCarSelectedTier()
	{
		return getSelectedCarData()._TierNum;
	}

	public float getCarSelectedAccelStatValue()
	{
		return getSelectedCarData()._AccelStatValue;
	}

	public float getCarSelectedHandlingStatValue()
	{
		return getSelectedCarData()._HandlingStatValue;
	}
	
	public float getCarSelectedSpeedStatValue()
	{
		return getSelectedCarData()._SpeedStatValue;
	}
	
	public Sprite getNextCarSprite()
	{
		Sprite nextCarSprite = null;
		
		// Wraps the same way, but uses the prefab array length: the last car's next sprite is the
		// first car's.
		if (_SelectedCarIndex == _CarsListPrefab._Cars.Length -1)
		{
			nextCarSprite = _CarsListPrefab._Cars[0].GetComponent<CarModel>()._ShowroomSprite;
		}
		else
		{
			nextCarSprite = _CarsListPrefab._Cars[_SelectedCarIndex + 1].GetComponent<CarModel>()._ShowroomSprite;
		}
		
		return nextCarSprite;
	}
	
	public Sprite getPreviousCarSprite()
	{
		Sprite previousCarSprite = null;
		
		if (_SelectedCarIndex == 0)
		{
			previousCarSprite = _CarsListPrefab._Cars[ _CarsListPrefab._Cars.Length -1].GetComponent<CarModel>()._ShowroomSprite;
		}
		else
		{
			previousCarSprite = _CarsListPrefab._Cars[_SelectedCarIndex - 1].GetComponent<CarModel>()._ShowroomSprite;
		}
		
		return previousCarSprite;
	}
	
	public int getUpgradeIndexOfType(string upgradeType)
	{
		string upgradeId = getSelectedCarData().getUpgradeByType(upgradeType)._Id;
		return OnlineProfile.getInstance().getUpgradeIndex(upgradeId);
	}
	
	public bool isFullyUpgraded(string upgradeType)
	{
		return OnlineProfile.getInstance().isFullyUpgraded(getSelectedCarData().getUpgradeByType(upgradeType));
	}

	public bool canAffordUpgrade(string upgradeType)
	{
		return getUpgradeCost(upgradeType) <= CurrencyController.getInstance().getSoftCurrency();
	}

	public bool canAffordCar()
	{
		return getSelectedCarPrice() <= CurrencyController.getInstance().getSoftCurrency();
	}

	public float getUpgradeCost(string upgradeType)
	{
		// A fully upgraded type costs 0, so canAffordUpgrade reports true for it.
		if(isFullyUpgraded(upgradeType)) {
			return 0;
		}
		Upgrade upgrade = getSelectedCarData().getUpgradeByType(upgradeType);
		return OnlineProfile.getInstance().getUpgradeCost(upgrade);
	}

	public List<MissionData> getUnlockMissions()
	{
		// Returns null for unlocked cars, so callers must handle null.
		if(!isSelectedCarUnlocked()) {
			return MissionController.getInstance().getMissionsFromCarId(getSelectedCarID());
		}

		return null;
	}

	public bool isMissionComplete(MissionData missionData)
	{
		return OnlineProfile.getInstance().isMissionComplete(missionData);
	}

	public int getSpecificCarTier()
	{
		// A missing key or missing data means "no tier" (0). A stored value that isn't a boxed int
		// throws when unboxed.
		if(_Data != null && _Data.ContainsKey(SPECIFIC_CAR_TIER_KEY))
		{
			return (int)_Data[SPECIFIC_CAR_TIER_KEY];
		}
		return 0;
	}

	public string getLevelId()
	{
		// The Hashtable indexer returns null for a missing key, and "as" gives null for a
		// non-string value.
		return _Data[LEVEL_ID] as string;
	}

	#region Car Index

	public int getSelectedCarIndex()
	{
		return _SelectedCarIndex;
	}

	private int getSelectedCarIndexFromId(string id)
	{
		return _CarsListPrefab.getCarIndexById(id);
	}

	public void setSelectedCar(string carId, bool saveToProfile = true) {
		// The index must be set before getCarPrefabSelected, which reads it to find the model.
		_SelectedCarIndex = getSelectedCarIndexFromId(carId);
		_SelectedCarModel = getCarPrefabSelected().GetComponent<CarModel>();
		_SelectedCarData = CarConfig.getInstance().getCarData(carId);
		if (saveToProfile) {
			OnlineProfile.getInstance().setSelectedCarId(carId);
		}
	}
	
	#endregion

	public CarConfig.SkinIds getSelectedCarSkinId()
	{
		return OnlineProfile.getInstance().getSelectedSkinId();
	}

	public CarModel getSelectedCarModel()
	{
		return _SelectedCarModel;
	}

	public void OnCardSelectPressed()
	{
		Hashtable cardSelectData = new Hashtable();
		cardSelectData.Add("CardSelectCarModel", getSelectedCarModel());
		cardSelectData.Add("CardSelectStartingSkinId", getSelectedCarSkinId());
		ScreenManager.GetInstance().PushScreen("ID_CARD_SELECT", cardSelectData);
	}

	public ShowAdData getShowAdData()
	{
		// Ad data passed in with the screen wins. Otherwise data is built only when the profile
		// has the car unlocked, with zero currency earned.
		if(_Data != null && _Data.ContainsKey(SHOW_AD_DATA)) {
			return _Data[SHOW_AD_DATA] as ShowAdData;
		} else {
			// Only show ad reward popup from car select on restarts
			if(OnlineProfile.getInstance().isCarUnlocked(getSelectedCarID())) {
				ShowAdData data = new ShowAdData();
				data._CarData = _SelectedCarData;
				data._CarModel = _SelectedCarModel;
				data._CarTier = _SelectedCarData._TierNum;
				data._CurrencyEarnedNoBonus = 0;
				// getLevelId is only reached when screen data exists, since _Data[...] on a null
				// table would throw.
				data._LevelId = _Data != null ? getLevelId() : null;
				return data;
			}
		}
		return null;
	}

	public bool shouldShowAdOffer()
	{
		// Each call builds fresh ShowAdData when none was passed in, so OnAllTransitionsOnComplete
		// builds it twice.
		return !_CarSelectScreenView._UnlockCeremonyInProgress && getShowAdData() != null && Singleton<AdRewardController>.Instance.shouldShowAdOffer();
	}

	public bool ShowMaxCarSpecialOfferScreen(bool force = false)
	{
		// force is passed through to the offer lookup. A non-null offer is shown immediately, and
		// the method returns true.
		ShopItemData offer = Singleton<SpecialOfferController>.Instance.GetMaxCarOfferData(_SelectedCarData, force);
		if(offer != null)
		{
			Singleton<SpecialOfferController>.Instance.ShowMaxCarSpecialOfferScreen(offer, _SelectedCarData, _SelectedCarModel._ShowroomSprite);
			return true;
		}
		return false;
	}
}
