/*
 * Serializable data for a shop item. Fields set in the inspector describe the item, and the store
 * query fills in price, display price and currency code. getStoreIAPId maps the short _Id onto a
 * full store product id.
 */
using UnityEngine;
using OnePF;

[System.Serializable]
public class ShopItemData
{
    public string _Id;

    public ShopManager.ShopItemType _Type;

    public int _Amount;
    public float _Price;
    private string _DisplayPrice;
    private string _CurrencyCode;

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
        // Returns the first IAP id that contains _Id as a substring, so list order decides the
        // result when several match. Returns null if none match.
        foreach (string id in EconomyConfig.IAP_IDS)
        {
            if (id.Contains(_Id))
            {
                return id;
            }
        }
        return null;
    }

    public void populateFromStoreInventoryQuery(SkuDetails skuDetails)
    {
        // If PriceValue does not parse, float.TryParse sets _Price to 0.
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

    /// <summary>
    /// Only maxCarOffer items count as offers; the currency shop list skips them.
    /// </summary>
    public bool isOffer()
    {
        return _Type == ShopManager.ShopItemType.maxCarOffer;
    }
}
