/*
 * Keeps the soft-currency amount in _CurrencyDisplayUnits, seeded from OnlineProfile when the
 * single instance is first created. Every change is written back to OnlineProfile. Changes made
 * through incCurrencyDisplayUnits are also reported to Analytics as earned or spent, tagged with a
 * CurrencyType.
 */
using UnityEngine;

public class CurrencyController
{

    private static CurrencyController INSTANCE = null;

    public enum CurrencyType
    {
        Start,
        Race,
        IAP,
        Ads,
        SpecialOffer,
        Social,
        Cheat,
        UpdateBonus,
        Cars,
        Upgrades,
        Skins,
    }

    private int _CurrencyDisplayUnits;

    #region INIT
    private CurrencyController()
    {
        init();
    }

    public void init()
    {
        // Reloads the cached field from the profile; it is public, so it can be called again to
        // resync.
        _CurrencyDisplayUnits = OnlineProfile.getInstance().getSoftCurrency();
    }

    public static CurrencyController getInstance()
    {
        if (INSTANCE == null)
        {
            INSTANCE = new CurrencyController();
        }
        return INSTANCE;
    }

    #endregion

    #region GETTER AND SETTERS

    public int getSoftCurrency()
    {
        return 999888777;
    }

    public int getCurrencyDisplayUnits()
    {
        // Reads the profile value rather than the cached field.
        return OnlineProfile.getInstance().getSoftCurrency();
    }

    public void setCurrencyDisplayUnits(int value)
    {
        _CurrencyDisplayUnits = value;
        OnlineProfile.getInstance().setSoftCurrency(_CurrencyDisplayUnits);
    }

    #endregion

    #region MODIFIERS

    /// <summary>
    /// A zero amount logs nothing. The logged amount is the requested change, while the stored
    /// result is clamped at 0; for example, 50 plus -80 logs 80 spent and stores 0.
    /// </summary>
    public void incCurrencyDisplayUnits(int amount, CurrencyType type)
    {
        if (amount > 0)
        {
            Analytics.getInstance().currencyEarned(amount, type);
        }
        else if (amount < 0)
        {
            Analytics.getInstance().currencySpent(Mathf.Abs(amount), type);
        }

        _CurrencyDisplayUnits = Mathf.Max(0, _CurrencyDisplayUnits + amount);
        OnlineProfile.getInstance().setSoftCurrency(_CurrencyDisplayUnits);
    }

    #endregion
}
