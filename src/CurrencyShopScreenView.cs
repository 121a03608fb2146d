/*
 * Builds the shop list from ShopManager's item data and switches between the loading widget and an
 * error text. init builds the list at once if store data is already loaded. Otherwise
 * CurrencyShopScreen passes the query result to onAppstoreQueryCallback, which builds the list or
 * shows the error. The ad item's object is kept so its button state can be refreshed whenever
 * focus changes.
 */
using UnityEngine;
using TMPro;

public class CurrencyShopScreenView : SMScreenView
{
    public GameObject _ShopItemObjPrefab;
    public GameObject _ScrollContent;
    public TextMeshProUGUI _ErrorText;
    public LoadingWidget _LoadingWidget;

    CurrencyShopScreen _ShopScreen;
    ShopItemObj _AdShopItemObj;

    public override void init(SMScreen screen)
    {
        base.init(screen);
        _ShopScreen = screen as CurrencyShopScreen;
        if (_ShopScreen.isLoaded()) {
            initShopItems();
        }
    }

    public override void SetFocus(bool active)
    {
        base.SetFocus(active);
        if (_AdShopItemObj != null) {
            // Re-checks ad availability and the cooldown each time focus changes.
            _AdShopItemObj.setupAdButton();
        }
    }
    
    public void onAppstoreQueryCallback(bool success)
    {
        setLoading(false);
        // Building needs both the callback's success flag and ShopManager's own loaded flag.
        if (success && _ShopScreen.isLoaded()) {
            initShopItems();
        } else {
            showErrorMessage();
        }
    }
    
    public override void setLoading(bool loading)
    {
        _LoadingWidget.gameObject.SetActive(loading);
    }
    
    void showErrorMessage()
    {
        _ErrorText.enabled = true;
        // Children are destroyed from the last index down, so removing one does not shift the
        // indices still to be visited.
        for (int i = _ScrollContent.transform.childCount - 1; i >= 0; i--) {
            DestroyImmediate(_ScrollContent.transform.GetChild(i).gameObject);
        }
    }
    
    void initShopItems()
    {
        _ErrorText.enabled = false;

        GameObject obj;
        ShopItemObj shopItemObj;
        ShopItemData shopItemData;
        for (int i = 0; i < ShopManager.getInstance()._ShopItemDatas.Count; i++) {
            shopItemData = ShopManager.getInstance()._ShopItemDatas[i];
            // Offer items are skipped, but i still counts them. The index passed to
            // fromShopItemData, which mirrors odd rows, therefore follows the position in the data
            // list and not in the shown list.
            if (!shopItemData.isOffer()) {
                obj = (GameObject)Instantiate(_ShopItemObjPrefab);
                obj.transform.SetParent(_ScrollContent.transform, false);
                shopItemObj = obj.GetComponent<ShopItemObj>();
                if (shopItemData.isType(ShopManager.ShopItemType.ad)) {
                    shopItemObj.setOnBtnClickAction(_ShopScreen.onAdItemClicked);
                    // If there are several ad items, only the last one is kept for focus refresh.
                    _AdShopItemObj = shopItemObj;
                } else {
                    shopItemObj.setOnBtnClickAction(_ShopScreen.onCurrencyPurchased);
                }
                shopItemObj.fromShopItemData(shopItemData, i);
            }
        }
    }
}
