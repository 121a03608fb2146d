using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// The analytics sink behind Analytics: events, and purchases as they go to game analytics (price in
/// hundredths) and to install tracking (price as a number), all sent through Flurry.
/// </summary>
public class AnalyticsService
{
    private static AnalyticsService _INSTANCE;

    private FlurryAnalytics _Flurry;

    public static AnalyticsService GetInstance()
    {
        return _INSTANCE = _INSTANCE ?? new AnalyticsService();
    }

    public void Init()
    {
        _Flurry = FlurryAnalytics.Instance();
        UnityEngine.Debug.Log("Analytics: started");
    }

    public void LogEvent(string eventName)
    {
        LogEvent(eventName, null);
    }

    public void LogEvent(string eventName, Dictionary<string, string> parameters)
    {
        // Before Init there is no session to send to, so the event is dropped.
        if (_Flurry != null)
        {
            _Flurry.LogEvent(eventName, parameters, false);
        }
    }

    public void LogGAPurchaseEvent(string currency, int amountInCents, string itemType, string itemId, string cartType, string receipt, string signature)
    {
        LogEvent("GA_PURCHASE", new Dictionary<string, string> {
            { "currency", currency }, { "amount", amountInCents.ToString(CultureInfo.InvariantCulture) }, { "itemType", itemType },
            { "itemId", itemId }, { "cartType", cartType }, { "receipt", receipt }, { "signature", signature } });
    }

    public void LogMATPurchaseEvent(string currency, string itemId, float price, string receipt, string signature)
    {
        LogEvent("MAT_PURCHASE", new Dictionary<string, string> {
            { "currency", currency }, { "itemId", itemId }, { "price", price.ToString(CultureInfo.InvariantCulture) },
            { "receipt", receipt }, { "signature", signature } });
    }
}
