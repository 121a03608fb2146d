using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;

/// <summary>
/// What the shop's and offers' screen prefabs hold beyond their screen and view (jobs 19-25): the
/// shop's item row and the loading widget its screen shows before the view wakes, the wallet (coin
/// count and shop button) on the car and track selects, and the reward screen's sunburst animator.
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
        else if (id == ScreenPrefabs.ID_CAR_SELECT)
        {
            // The wallet: the coin count and the button that opens the shop.
            CarSelectScreenView view = prefab.GetComponent<CarSelectScreenView>();
            view._WalletButton = view._WalletButton ?? MenuParts.Child(prefab, "_WalletButton").AddComponent<Button>();
            view._WalletButton.gameObject.AddComponent<WalletScreen>();
        }
        else if (id == ScreenPrefabs.ID_TRACK_SELECT)
        {
            // The wallet that slides away during the bonus track ceremony.
            TrackSelectScreenView view = prefab.GetComponent<TrackSelectScreenView>();
            view._WalletTransform = view._WalletTransform ?? MenuParts.Child(prefab, "_WalletTransform").GetComponent<RectTransform>();
            view._WalletTransform.gameObject.AddComponent<WalletScreen>();
        }
        else if (id == ScreenPrefabs.ID_REWARD_COMPLETE)
        {
            // The sunburst image plays its animation.
            GameObject sunburst = MenuParts.Child(prefab, "_SunburstImg");
            sunburst.AddComponent<Animator>();
            prefab.GetComponent<RewardCompleteScreenView>()._SunburstImg = sunburst.AddComponent<Image>();
        }
    }
}
