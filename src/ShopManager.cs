using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;
using OnePF;

/// <summary>
/// The shop's catalogue: a coin pack or max-car offer for each store product (EconomyConfig.IAP_IDS)
/// and the rewarded-video item. The server config's SHOP_CONFIG section sets each item's fields by item
/// id (as CAR_CONFIG does for CarConfig); the prices come from the store's listing.
/// </summary>
public class ShopManager : RuntimeConfig
{
    public enum ShopItemType { coins, ad, maxCarOffer, removeAdsOffer }

    public const string AD_ITEM_ID = "video";

    private static ShopManager _INSTANCE;

    public List<ShopItemData> _ShopItemDatas;

    private bool _AppstoreDataLoaded;

    public static ShopManager getInstance()
    {
        if (_INSTANCE == null)
        {
            GameObject go = new GameObject("ShopManager");
            DontDestroyOnLoad(go);
            _INSTANCE = go.AddComponent<ShopManager>();
        }
        return _INSTANCE;
    }

    protected override void init(string classConfigKey)
    {
        base.init(ServerConfig.SHOP_CONFIG_KEY);
        if (_ShopItemDatas == null || _ShopItemDatas.Count == 0)
        {
            // Store ids are the package id, the item id and, on iOS, a platform suffix.
            _ShopItemDatas = EconomyConfig.IAP_IDS.Select(iapId => iapId.Substring(ConfigFramework.PACKAGE_ID.Length + 1).Split('.')[0])
                .Select(id => new ShopItemData { _Id = id, _Type = id.StartsWith("offer") ? ShopItemType.maxCarOffer : ShopItemType.coins })
                .ToList();
            _ShopItemDatas.Add(new ShopItemData { _Id = AD_ITEM_ID, _Type = ShopItemType.ad, _Amount = AdConfig.AD_REWARD_MIN_COINS });
        }
    }

    protected override void UpdateConfigFromServer(Dictionary<string, object> configData)
    {
        base.UpdateConfigFromServer(configData);
        if (configData == null)
        {
            return;
        }
        foreach (ShopItemData data in _ShopItemDatas)
        {
            if (configData.ContainsKey(data._Id))
            {
                JsonConvert.PopulateObject(SMUtils.SerializeToString(configData[data._Id]), data);
            }
        }
    }

    public ShopItemData getShopItemData(string id)
    {
        return _ShopItemDatas.Find(data => data._Id == id);
    }

    public bool IsAppstoreDataLoaded()
    {
        return _AppstoreDataLoaded;
    }

    /// <summary>Asks the store for its listing of the catalogue's products and takes their prices.</summary>
    public void queryAppstoreInventory(Action<bool> callback)
    {
        List<string> skus = _ShopItemDatas.Select(data => data.getStoreIAPId()).Where(sku => sku != null).ToList();
        Singleton<SMOpenIAB>.Instance.QueryInventory(skus, (bool success, List<SkuDetails> skuDetailsList, string error) =>
        {
            if (success)
            {
                foreach (SkuDetails skuDetails in skuDetailsList)
                {
                    foreach (ShopItemData data in _ShopItemDatas.Where(data => data.getStoreIAPId() == skuDetails.Sku))
                    {
                        data.populateFromStoreInventoryQuery(skuDetails);
                    }
                }
                _AppstoreDataLoaded = true;
            }
            if (callback != null)
            {
                callback(success);
            }
        });
    }

    /// <summary>Coins per unit of real currency in the cheapest coin pack with a price; 0 without prices.</summary>
    public float GetBaseCoinAmountPerUnitCurrency()
    {
        ShopItemData basePack = _ShopItemDatas.Where(data => data.isType(ShopItemType.coins) && data._Price > 0f)
            .OrderBy(data => data._Price).FirstOrDefault();
        return basePack == null ? 0f : basePack._Amount / basePack._Price;
    }
}
