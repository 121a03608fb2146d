/*
 * Decides whether a car-maxing or remove-ads offer should appear and opens the matching screen.
 * Both checks require the feature flag in Config and loaded app-store data. They then gate on
 * profile play time since the last showing, plus either a loss streak or an offer-dismissal count,
 * and a force flag skips that gating. The car offer is chosen by the coin cost still needed to max
 * the car, and its saving is written onto the returned shop item.
 */
using System.Collections;
using UnityEngine;

public class SpecialOfferController : Singleton<SpecialOfferController>
{
    public static string OFFER_3_ID = "offer3";
    public static string OFFER_6_ID = "offer6";
    public static string OFFER_9_ID = "offer9";
    public static string OFFER_12_ID = "offer12";
    public static string OFFER_REMOVE_ADS_ID = "removeadsoffer";

    protected SpecialOfferController()
    {
    }

    /// <summary>
    /// Returns null when the car is locked, the gates fail, or the cost falls outside 10000 to
    /// 44999.
    /// </summary>
    public ShopItemData GetMaxCarOfferData(CarData carData, bool force = false)
    {
        ShopItemData result = null;
        if (Config.MAX_CAR_UPGRADE_OFFER_ENABLED && IsLoaded() && OnlineProfile.getInstance().isCarUnlocked(carData._CarID) == true)
        {
            if ((OnlineProfile.getInstance().getPlayTime() >= OnlineProfile.getInstance().getSpecialOfferShownPlayTime() + Config.MAX_CAR_OFFER_PLAY_TIME_DELAY_SECS &&
                OnlineProfile.getInstance().GetNumOfLossesInARow() >= Config.MAX_CAR_OFFER_NUMBER_LOSSES_NEEDED) ||
                force == true)
            {
                float maxCost = OnlineProfile.getInstance().GetCostToMaxCar(carData);
                // Bands are half-open: a cost of exactly 15000 picks offer6, not offer3. Below
                // 10000, or from 45000 up, no offer is picked.
                if (maxCost >= 10000 && maxCost < 15000)
                {
                    result = ShopManager.getInstance().getShopItemData(OFFER_3_ID);
                }
                else if (maxCost >= 15000 && maxCost < 25000)
                {
                    result = ShopManager.getInstance().getShopItemData(OFFER_6_ID);
                }
                else if (maxCost >= 25000 && maxCost < 35000)
                {
                    result = ShopManager.getInstance().getShopItemData(OFFER_9_ID);
                }
                else if (maxCost >= 35000 && maxCost < 45000)
                {
                    result = ShopManager.getInstance().getShopItemData(OFFER_12_ID);
                }
                if (result != null)
                {
                    // Saving is the coin gap between the max cost and the offer price converted to
                    // coins, divided by 100 and truncated. For example, a cost of 20000 and a
                    // price worth 4990 coins gives (20000 - 4990) / 100 = 150.
                    result._PercentageSaving = (int)((maxCost - (result._Price * ShopManager.getInstance().GetBaseCoinAmountPerUnitCurrency())) / 100);
                }
            }
        }
        return result;
    }

    public void ShowMaxCarSpecialOfferScreen(ShopItemData offerData, CarData carData)
    {
        // The car sprite is written onto the offer item itself before the screen is pushed.
        offerData._Sprite = carData._CarSprite;
        Hashtable data = new Hashtable();
        data.Add("OFFER_DATA", offerData);
        data.Add("CAR_DATA", carData);
        ScreenManager.GetInstance().PushScreen("ID_MAX_CAR_SPECIAL_OFFER", data);
    }

    public ShopItemData GetRemoveAdsOfferData(bool force)
    {
        if (Config.REMOVE_ADS_OFFER_ENABLED && IsLoaded())
        {
            // Because && binds tighter than ||, force returns the offer even if it was already
            // purchased. It still requires the feature to be enabled and store data to be loaded.
            if (OnlineProfile.getInstance().HasPurchasedRemoveAdsOffer() == false &&
                (OnlineProfile.getInstance().getPlayTime() >= OnlineProfile.getInstance().GetRemoveAdsOfferShownPlayTime() + Config.REMOVE_ADS_OFFER_PLAY_TIME_DELAY_SECS &&
                OnlineProfile.getInstance().GetNumOfAgentOfferDismissals() >= Config.REMOVE_ADS_OFFER_AGENT_OFFER_DISMISSALS_NEEDED) ||
                force == true)
            {
                return ShopManager.getInstance().getShopItemData(OFFER_REMOVE_ADS_ID);
            }
        }
        return null;
    }

    public void ShowRemoveAdsSpecialOfferScreen(ShopItemData offerData)
    {
        Hashtable data = new Hashtable();
        data.Add(RemoveAdsSpecialOfferScreen.OFFER_DATA_KEY, offerData);
        // Unlike the car offer, this replaces the current screen instead of pushing over it.
        ScreenManager.GetInstance().ChangeScreen("ID_REMOVE_ADS_SPECIAL_OFFER", data);
    }

    public bool IsLoaded()
    {
        return ShopManager.getInstance().IsAppstoreDataLoaded();
    }
}
