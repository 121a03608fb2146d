/*
 * Decides whether to offer a discounted "max out this car" pack and opens the offer screen.
 * GetMaxCarOfferData applies its checks in order: the feature flag, whether store data has loaded,
 * whether the car is unlocked, the play-time delay, and the loss streak. It then picks a shop item
 * according to the cost of maxing the car. The force flag skips only the play-time and loss-streak
 * checks. It returns null whenever a check fails or the cost falls outside every price band.
 */
using System.Collections;
using UnityEngine;

public class SpecialOfferController : Singleton<SpecialOfferController>
{
	protected SpecialOfferController()
	{
        // dont allow constructor, because singleton
	}

    public ShopItemData GetMaxCarOfferData (CarData carData, bool force = false)
    {
        ShopItemData maxCarOfferData = null;

        if (Config.MAX_CAR_OFFER_ENABLED && IsLoaded() && OnlineProfile.getInstance().isCarUnlocked(carData._CarID))
        {
            if (OfferTimestampCheck() || force)
            {
                if (OnlineProfile.getInstance().GetNumberOfLossesInARow() >= Config.MAX_CAR_OFFER_NUMBER_LOSSES_NEEDED || force)
                {
                    // The offer is chosen by price band. 10000–14999 gives offer3, 15000–24999
                    // gives offer6, 25000–34999 gives offer9, and 35000–44999 gives offer12. A
                    // cost below 10000 or of 45000 and up leaves the result null.
                    float costToMaxCar = OnlineProfile.getInstance().GetCostToMaxCar(carData);

                    if (costToMaxCar >= 10000 && costToMaxCar < 15000)
                    {
                        maxCarOfferData = ShopManager.getInstance().getShopItemData("offer3");
                    }
                    else if (costToMaxCar >= 15000 && costToMaxCar < 25000)
                    {
                        maxCarOfferData = ShopManager.getInstance().getShopItemData("offer6");
                    }
                    else if (costToMaxCar >= 25000 && costToMaxCar < 35000)
                    {
                        maxCarOfferData = ShopManager.getInstance().getShopItemData("offer9");
                    }
                    else if (costToMaxCar >= 35000 && costToMaxCar < 45000)
                    {
                        maxCarOfferData = ShopManager.getInstance().getShopItemData("offer12");
                    }

                    // Reason for casting this as an int:
                    // E.g. Without int cast, value for PercentageSaving will be 33.33333
                    // With int cast, value will be 33
                    if (maxCarOfferData != null)
                    {
                        // The saving is the cost minus the offer price converted into coins,
                        // divided by 100. For example, with a cost of 20000 and offer6 priced at
                        // 120 units times 100 coins per unit, the result is (20000 − 12000) / 100
                        // = 80. The value is written onto the returned item data.
                        maxCarOfferData._PercentageSaving = (int)((costToMaxCar - (maxCarOfferData._Price * ShopManager.getInstance().GetBaseCoinAmountPerUnitCurrency())) / 100);
                    }
                }
            }
        }

        return maxCarOfferData;
    }

    public void ShowMaxCarSpecialOfferScreen (ShopItemData offerData, CarData carData, Sprite carSprite)
    {
        // The car sprite is stored on the offer data itself, so the pushed screen can read it from
        // the same object.
        offerData._Sprite = carSprite;

        Hashtable dataIn = new Hashtable();
        dataIn.Add("OFFER_DATA", offerData);
        dataIn.Add("CAR_DATA", carData);

        ScreenManager.GetInstance().PushScreen("ID_SPECIAL_OFFER", dataIn);
    }

    public bool OfferTimestampCheck ()
    {
        // True once total play time has reached the play time recorded when the last offer was
        // shown plus the configured delay. For example, shown at 600s with a 300s delay, this is
        // true from 900s onward.
        return OnlineProfile.getInstance().getPlayTime() >= OnlineProfile.getInstance().getSpecialOfferShownPlayTime() + Config.SPECIAL_OFFER_PLAY_TIME_DELAY_SECS;
    }

    public bool IsLoaded ()
    {
        return ShopManager.getInstance().IsAppstoreDataLoaded();
    }
}
