using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;

/// <summary>
/// What the shop's and offers' screen prefabs hold beyond their screen and view: the
/// shop's item row and the loading widget its screen shows before the view wakes, the upsell's row
/// (its button buys the pack), the wallet (coin count, a button that opens the shop) on the car and
/// track selects, and the reward screen's sunburst animator.
/// </summary>
public static partial class Scenes
{
    static partial void SetUpShopScreen(string id, GameObject prefab)
    {
        if (id == ScreenPrefabs.ID_CURRENCY_SHOP)
        {
            CurrencyShopScreenView view = prefab.GetComponent<CurrencyShopScreenView>();
            view._LoadingWidget = MenuParts.Child(prefab, "_LoadingWidget").AddComponent<LoadingWidget>();
            // The row each shop item is made from.
            view._ShopItemObjPrefab = Engine.CreatePrefab("ShopItemObj");
            view._ShopItemObjPrefab.AddComponent<RectTransform>();
            view._ShopItemObjPrefab.AddComponent<ShopItemObj>();
        }
        else if (id == ScreenPrefabs.ID_SHOP_UPSELL)
        {
            ShopItemObj row = MenuParts.Child(prefab, "_ShopItemObj").AddComponent<ShopItemObj>();
            row._Button = MenuParts.CallButton(row.gameObject, "_Button", prefab.GetComponent<ShopUpsellScreen>(), "onCoinpackPurchase");
            prefab.GetComponent<ShopUpsellScreenView>()._ShopItemObj = row;
        }
        else if (id == ScreenPrefabs.ID_CAR_SELECT)
        {
            prefab.GetComponent<CarSelectScreenView>()._WalletButton = Wallet(prefab, "_WalletButton");
        }
        else if (id == ScreenPrefabs.ID_TRACK_SELECT)
        {
            // It slides away during the bonus track ceremony.
            prefab.GetComponent<TrackSelectScreenView>()._WalletTransform = Wallet(prefab, "_WalletTransform").GetComponent<RectTransform>();
        }
        else if (id == ScreenPrefabs.ID_REWARD_COMPLETE)
        {
            // The sunburst image plays its animation.
            GameObject sunburst = MenuParts.Child(prefab, "_SunburstImg");
            sunburst.AddComponent<Animator>();
            prefab.GetComponent<RewardCompleteScreenView>()._SunburstImg = sunburst.AddComponent<Image>();
        }
    }

    /// <summary>The wallet: the coin count on a button that opens the shop.</summary>
    private static Button Wallet(GameObject prefab, string name)
    {
        Button button = MenuParts.ImageButton(prefab, name);
        return MenuParts.Call(button, button.gameObject.AddComponent<WalletScreen>(), "gotoCurrencyShop");
    }
}
