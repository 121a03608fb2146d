/*
 * Serializable description of one shop item. Its fields are set in the inspector, and the store
 * price details are filled in at runtime.
 */
using System;
using UnityEngine;

[Serializable]
public class ShopItemData
{
	public string _Id;
	public ShopManager.ShopItemType _Type;
	public int _Amount;
	public float _Price;
	string _DisplayPrice;
	string _CurrencyCode;
	[Multiline]
	public string _Description;
	[Multiline]
	public string _BannerText;
	[Multiline]
	public string _OfferText;
	public int _PercentageSaving;
	public Sprite _Sprite;

	public string getStoreIAPId()
	{
		foreach(string iapId in EconomyConfig.IAP_IDS) {
			// Returns the first entry in EconomyConfig.IAP_IDS that contains _Id as a substring,
			// or null if none does.
			if (iapId.Contains(_Id)) {
				return iapId;
			}
		}
		return null;
	}

	public void populateFromStoreInventoryQuery(OnePF.SkuDetails skuDetails)
	{
		// If the price string does not parse, TryParse leaves _Price at 0, and ShopUpsellScreen
		// then treats that pack as the cheapest.
		float.TryParse(skuDetails.PriceValue, out _Price);
		_DisplayPrice = skuDetails.Price;
		_CurrencyCode = skuDetails.CurrencyCode;
	}

	public string getDisplayPrice()
	{
		return _DisplayPrice;
	}

	public string getCurrencyCode()
	{
		return _CurrencyCode;
	}

	public bool isType(ShopManager.ShopItemType type)
	{
		return _Type == type;
	}

	public bool isOffer()
	{
		return _Type == ShopManager.ShopItemType.maxCarOffer
			|| _Type == ShopManager.ShopItemType.removeAdsOffer;
	}
}
