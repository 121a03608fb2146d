/*
 * Fills the currency shop's scroll list with one ShopItemObj per non-offer item from ShopManager.
 * Items are built on init only if the screen reports it is loaded; otherwise they wait for the
 * store query callback. A failed query instead shows the error text and clears the list. Ad items
 * are wired to the screen's ad handler, and every other item to its purchase handler.
 */
using UnityEngine;
using UnityEngine.UI;
using SimpleJSON;
using SubjectNerd.Utilities;

public class CurrencyShopScreenView : SMScreenView
{
    public GameObject _ShopItemObjPrefab;
    public GameObject _ScrollContent;
    public Text _ErrorText;
    public LoadingWidget _LoadingWidget;
    
    private CurrencyShopScreen _ShopScreen;

    public override void init(SMScreen screen)
    {
        base.init(screen);

        _ShopScreen = screen as CurrencyShopScreen;
        if (_ShopScreen.isLoaded())
        {
            initShopItems();
        }
    }

    public void onAppstoreQueryCallback(bool success)
    {
        setLoading(false);

        // Items are built only when the query succeeded and the screen is loaded; any other
        // outcome takes the error path.
        if (success && _ShopScreen.isLoaded())
        {
            initShopItems();
        }
        else
        {
            showErrorMessage();
        }
    }

    #region override 
    public override void setLoading(bool loading)
    {
        _LoadingWidget.gameObject.SetActive(loading);
    }
    #endregion

    private void showErrorMessage()
    {
        _ErrorText.enabled = true;
        // Children are walked from the last one down because DestroyImmediate removes each child
        // at once, which shifts the indices of any later children.
        for (int i = _ScrollContent.transform.childCount - 1; i >= 0; i--)
        {
            DestroyImmediate(_ScrollContent.transform.GetChild(i).gameObject);
        }
    }

    private void initShopItems()
    {
        _ErrorText.enabled = false;

        GameObject obj;
        ShopItemObj shopItemObj;
        ShopItemData data;
        // The index passed on is the item's position in the full ShopItemDatas list, including
        // skipped offers. ShopItemObj.setIndex mirrors items with odd indices, so the left/right
        // pattern follows list positions rather than visible rows.
        for (int i = 0; i < ShopManager.getInstance()._ShopItemDatas.Count; i++)
        {
            data = ShopManager.getInstance()._ShopItemDatas[i];
            if (!data.isOffer())
            {
                obj = Object.Instantiate(_ShopItemObjPrefab);
                obj.transform.SetParent(_ScrollContent.transform, false);
                shopItemObj = obj.GetComponent<ShopItemObj>();
                if (data.isType(ShopManager.ShopItemType.ad))
                {
                    shopItemObj.setOnBtnClickAction(_ShopScreen.onAdItemClicked);
                }
                else
                {
                    shopItemObj.setOnBtnClickAction(_ShopScreen.onCurrencyPurchased);
                }            
                // The click handler reads the item data when clicked, so it may be set before
                // fromShopItemData fills that data.
                shopItemObj.fromShopItemData(data, i);            
            }
        }
    }
}
