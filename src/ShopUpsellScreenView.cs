/*
 * Shows the coin pack chosen by ShopUpsellScreen. When no pack fits, it hides the pack, shows a
 * go-to-shop message and shrinks the background by the pack's height.
 */
using UnityEngine;
using TMPro;

public class ShopUpsellScreenView : SMScreenView
{
	ShopUpsellScreen _ShopUpsellScreen;

	public RectTransform _BackgroundRectTrans;
	public ShopItemObj _ShopItemObj;
	public TextMeshProUGUI _Text;
	public LoadingWidget _LoadingWidget;

	public override void init(SMScreen screen)
	{
		base.init(screen);
		_ShopUpsellScreen = screen as ShopUpsellScreen;

		ShopItemData bestCoinPackToUpsell = _ShopUpsellScreen.getShopItemData ();

		if (bestCoinPackToUpsell != null) {
			// Index 0 is even, so the pack keeps its unmirrored layout.
			_ShopItemObj.fromShopItemData (bestCoinPackToUpsell, 0);
			_Text.text = MasterText.GetText (MasterText.MASTERTEXT.ID_SHOP_UPSELL_NOT_ENOUGH_COINS);
		} else {
			var rect = _ShopItemObj.GetComponent<RectTransform> ();
			// The height is read before the pack is hidden, so a 600-high background with a
			// 180-high pack shrinks to 420.
			float shopItemObjPrefabHeight = rect.sizeDelta.y;
			_ShopItemObj.gameObject.SetActive (false);
			_Text.text = MasterText.GetText (MasterText.MASTERTEXT.ID_SHOP_UPSELL_NOT_ENOUGH_COINS_GOTO_SHOP);
			_BackgroundRectTrans.sizeDelta = new Vector2 (_BackgroundRectTrans.sizeDelta.x, _BackgroundRectTrans.sizeDelta.y - shopItemObjPrefabHeight);
		}
		
		// The loading widget starts hidden, and onCoinpackPurchase shows it during a purchase.
		setLoading (false);
	}

	public override void setLoading(bool loading)
	{
		_LoadingWidget.gameObject.SetActive(loading);
	}
}
