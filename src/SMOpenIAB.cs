using System;
using System.Collections.Generic;
using UnityEngine;
using OnePF;

/// <summary>
/// In-app purchases over OpenIAB: one request of each kind at a time, each answered through its
/// callback when the store's event comes back.
/// </summary>
public class SMOpenIAB : Singleton<SMOpenIAB> {

	private Dictionary<string, Purchase> _Purchases = new Dictionary<string, Purchase>();

	private Action<bool, Purchase, string> _PurchaseCallback;
	private Action<bool, List<SkuDetails>, string> _QueryCallback;
	private Action<bool, string> _ConsumeCallback;

	private void Awake()
	{
		OpenIABEventManager.queryInventorySucceededEvent += onQueryInventorySucceeded;
		OpenIABEventManager.queryInventoryFailedEvent += (error) => { callQueryCallback(false, null, error); };
		OpenIABEventManager.purchaseSucceededEvent += onPurchaseSucceeded;
		OpenIABEventManager.purchaseFailedEvent += (errorCode, error) => { callPurchaseCallback(false, null, error); };
		OpenIABEventManager.consumePurchaseSucceededEvent += (purchase) => {
			_Purchases.Remove(purchase.Sku);
			callConsumeCallback(true, null);
		};
		OpenIABEventManager.consumePurchaseFailedEvent += (error) => { callConsumeCallback(false, error); };
	}

	/// <summary>
	/// The store lists the SKUs when asked (QueryInventory), so they need no setting up here; the
	/// shop's listing is asked for at once, as the upsell and the max-car offer show only with it.
	/// </summary>
	public void Init(List<string> skus)
	{
		OpenIAB.init();
		ShopManager.getInstance().queryAppstoreInventory(null);
	}

	public void PurchaseProduct(string sku, Action<bool, Purchase, string> callback)
	{
		_PurchaseCallback = callback;
		OpenIAB.purchaseProduct(sku);
	}

	public void QueryInventory(List<string> skus, Action<bool, List<SkuDetails>, string> callback)
	{
		_QueryCallback = callback;
		OpenIAB.queryInventory(skus.ToArray());
	}

	/// <summary>Consumes the owned purchase of the SKU, so it can be bought again.</summary>
	public void ConsumeProduct(string sku, Action<bool, string> callback)
	{
		Purchase purchase;
		if (!_Purchases.TryGetValue(sku, out purchase)) {
			callback(false, "Item not owned: " + sku);
			return;
		}
		_ConsumeCallback = callback;
		OpenIAB.consumeProduct(purchase);
	}

	private void onQueryInventorySucceeded(Inventory inventory)
	{
		foreach (Purchase purchase in inventory.GetAllPurchases()) {
			_Purchases[purchase.Sku] = purchase;
		}
		callQueryCallback(true, inventory.GetAllAvailableSkus(), null);
	}

	private void onPurchaseSucceeded(Purchase purchase)
	{
		_Purchases[purchase.Sku] = purchase;
		callPurchaseCallback(true, purchase, null);
	}

	private void callPurchaseCallback(bool success, Purchase purchase, string error)
	{
		Action<bool, Purchase, string> callback = _PurchaseCallback;
		_PurchaseCallback = null;
		if (callback != null) {
			callback(success, purchase, error);
		}
	}

	private void callQueryCallback(bool success, List<SkuDetails> skuDetails, string error)
	{
		Action<bool, List<SkuDetails>, string> callback = _QueryCallback;
		_QueryCallback = null;
		if (callback != null) {
			callback(success, skuDetails, error);
		}
	}

	private void callConsumeCallback(bool success, string error)
	{
		Action<bool, string> callback = _ConsumeCallback;
		_ConsumeCallback = null;
		if (callback != null) {
			callback(success, error);
		}
	}
}
