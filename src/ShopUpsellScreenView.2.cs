/*
 * View for the upsell popup. If the screen chose a coin pack, it shows that pack as a single row.
 * If not, it hides the row, switches the text and shrinks the background by the row's height.
 * Loading starts hidden.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopUpsellScreenView : SMScreenView
{
    private ShopUpsellScreen _ShopUpsellScreen;

    public RectTransform _BackgroundRectTrans;
    public ShopItemObj _ShopItemObj;
    public TMPro.TextMeshProUGUI _Text;
    public LoadingWidget _LoadingWidget;

    public override void init(SMScreen screen)
    {
        base.init(screen);

        _ShopUpsellScreen = screen as ShopUpsellScreen;

        ShopItemData data = _ShopUpsellScreen.getShopItemData();
        if (data != null)
        {
            // Index 0 is even, so the row keeps the prefab's unmirrored layout.
            _ShopItemObj.fromShopItemData(data, 0);
            _Text.text = MasterText.GetText(145, string.Empty, string.Empty, string.Empty);
        }
        else
        {
            // The row height is read before the row is hidden.
            RectTransform itemRT = _ShopItemObj.GetComponent<RectTransform>();

            float itemHeightDelta = itemRT.sizeDelta.y;
            _ShopItemObj.gameObject.SetActive(false);
            _Text.text = MasterText.GetText(146, string.Empty, string.Empty, string.Empty);
            // Example: a 600-high background with a 150-high row becomes 450 high.
            _BackgroundRectTrans.sizeDelta = new Vector2(_BackgroundRectTrans.sizeDelta.x,
                _BackgroundRectTrans.sizeDelta.y - itemHeightDelta);
        }

        // Loading is turned off at init; onCoinpackPurchase turns it on again during a purchase.
        setLoading(false);
    }

    public override void setLoading(bool loading)
    {
        _LoadingWidget.gameObject.SetActive(loading);
    }
}
