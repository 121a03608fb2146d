/*
 * Turns gameplay, shop, ad, social and launch actions into named analytics events. Each event's
 * parameters are a string-to-string dictionary passed to AnalyticsService.GetInstance().LogEvent.
 * One instance is created on first use of getInstance and then shared. Each public method is an
 * independent call that reads player context at call time from the CarConfig, LevelsConfig,
 * OnlineProfile and CurrencyController singletons, so logged values reflect the moment of the
 * call. Apart from logging, the only state changed is two SplashScreen static fields reset by
 * launchLoadingTime, and iapComplete also forwards price and receipt data to two purchase-specific
 * logging calls.
 */
using System.Collections.Generic;

public partial class Analytics
{
    /// <summary>
    /// The remove-ads offer events carry no parameters.
    /// </summary>
    public void removeAdsSpecialOfferShown()
    {
        AnalyticsService.GetInstance().LogEvent("RemoveAdsSpecialOfferShown");
    }

    public void removeAdsSpecialOfferClicked()
    {
        AnalyticsService.GetInstance().LogEvent("RemoveAdsSpecialOfferClicked");
    }
}
