/*
 * Screen logic for picking a paint for one car. It reads the car model and starting skin from its
 * screen data, tracks which skin index is centred, and either saves that choice or sells the skin.
 * Its view reports the settled scroll position through OnSnapToItemComplete and asks whether a
 * skin is unlocked. After a purchase, the screen tells the view to play the buy effect and refresh
 * its buttons.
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

    public CardSelectScreen() { }

    public override void Awake()
    {
        base.Awake();
        _CardSelectScreenView = _View as CardSelectScreenView;
    }

    protected override void PostDataPreViewInit()
    {
        base.PostDataPreViewInit();

        //Unpack data
        _CarModel = _Data[CAR_MODEL_KEY] as CarModel;

        // Must come after the car model is unpacked, since the starting index is looked up on that
        // model.
        _SelectedSkinIndex = getStartingSkinIndex();
    }

    public CarModel getCarModel()
    {
        return _CarModel;
    }

    public int getStartingSkinIndex()
    {
        // The screen data must hold a boxed SkinIds under this key; a missing or differently typed
        // value throws on the cast.
        CarConfig.SkinIds startingSkinId = (CarConfig.SkinIds)_Data[STARTING_SKIN_ID_KEY];
        return _CarModel.getSkinIndex(startingSkinId);
    }

    public void OnSkinSelectPressed()
    {
        //Set settings
        OnlineProfile.getInstance().setSelectedSkinId(_CarModel._CarID, _CarModel.getSkinId(_SelectedSkinIndex));

        //Close screen
        ScreenManager.GetInstance().PopScreen();
    }

    public void OnSkinBuyPressed()
    {
        // Every skin costs the same fixed price, and a balance equal to it is enough.
        int cost = EconomyConfig.SKIN_PRICE;
        //Successful purchase
        if(cost <= CurrencyController.getInstance().getSoftCurrency())
        {
            //Unlock skin
            CarConfig.SkinIds skinId = _CarModel.getSkinId(_SelectedSkinIndex);
            OnlineProfile.getInstance().unlockSkin( skinId );

            //Take car cost
            CurrencyController.getInstance().incCurrencyDisplayUnits( -cost, CurrencyController.CurrencyType.Skins );

            AudioManager.getInstance().PlaySfx("ID_CAR_PURCHASE");

            Analytics.getInstance().skinPurchase(skinId);

            // buyCard disables the buttons, and the updateButtons call right after it shows
            // Select, since the skin is now unlocked.
            _CardSelectScreenView.buyCard( getSelectedSkinIndex() );
            _CardSelectScreenView.updateButtons();
       }
        //Failed purchase
        else
        {
            // Not enough currency: the upsell screen receives the price under ITEM_COIN_PRICE.
            Hashtable upsellScreenData = new Hashtable();
            upsellScreenData.Add("ITEM_COIN_PRICE", cost);
            ScreenManager.GetInstance().PushScreen("ID_SHOP_UPSELL", upsellScreenData);
        }
    }

    private void gotoShop()
    {
        if(!Defines.getInstance()._IgnoreShop)
        {
            Hashtable shopScreenData = new Hashtable();
            shopScreenData.Add("ShopOpenOrigin", ScreenManager.GetInstance().GetCurrentScreenId());
            shopScreenData.Add("PrevScreenData", ScreenManager.GetInstance().getCurrentScreenData());
            ScreenManager.GetInstance().ChangeScreen("ID_CURRENCY_SHOP", shopScreenData);
        }
    }

    public override void onBackPressed ()
    {
        base.onBackPressed ();
        ScreenManager.GetInstance().PopScreen();
    }

    public bool isSkinAtIndexUnlocked(int index)
    {
        return OnlineProfile.getInstance().isSkinUnlocked( _CarModel.getSkinId(index) );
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
        // Turns the normalized scroll position into a card index by dividing by the spacing
        // between cards and rounding. With 5 skins the spacing is 0.25, so 0.52 gives 2.08 and
        // index 2. The clamp keeps a position past 0 or 1 on the first or last card.
        int selectedIndex = Mathf.RoundToInt( scrollPos / ( 1f / Mathf.Max(1, getNumCardSkins() - 1) ) );
        selectedIndex = Mathf.Clamp(selectedIndex, 0, getNumCardSkins() - 1);
        _SelectedSkinIndex = selectedIndex;
        _CardSelectScreenView.updateButtons();
    }
}
