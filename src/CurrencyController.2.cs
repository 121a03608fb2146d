/*
 * Lazily created singleton that routes soft-currency changes to OnlineProfile and reports each
 * nonzero change to Analytics as earned or spent. The private total is seeded from the profile by
 * init and updated by the setters, while both getters read the profile directly.
 */
using UnityEngine;

public class CurrencyController {

	private static CurrencyController INSTANCE;
	public enum CurrencyType {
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
		Skins
	};

	private int _CurrencyDisplayUnits; // Amount of soft currency displayed by level end panel, rewarded on close

	
	private CurrencyController () {
		init();
	}

	public void init() {
		_CurrencyDisplayUnits = OnlineProfile.getInstance().getSoftCurrency();
	}
	
	public static CurrencyController getInstance () {
		if (INSTANCE == null) {
			INSTANCE = new CurrencyController ();
		}
		return INSTANCE;
	}
	
	public int getSoftCurrency () {
		return OnlineProfile.getInstance().getSoftCurrency();
	}
	
	public int getCurrencyDisplayUnits() {
		return OnlineProfile.getInstance().getSoftCurrency();
	}
	
	public void setCurrencyDisplayUnits (int value) {
		_CurrencyDisplayUnits = value;
		
		OnlineProfile.getInstance().setSoftCurrency(_CurrencyDisplayUnits);
	}
	
	public void incCurrencyDisplayUnits (int amount, CurrencyType type) {
		
		if (amount > 0) {
			Analytics.getInstance().currencyEarned(amount, type);
		} else if (amount < 0) {
			Analytics.getInstance().currencySpent(Mathf.Abs(amount), type);
		}
		
		// Clamps the balance at zero: a total of 30 with an amount of -50 stores 0, though
		// analytics above still records 50 spent.
		_CurrencyDisplayUnits = Mathf.Max(0, _CurrencyDisplayUnits + amount);

		OnlineProfile.getInstance().setSoftCurrency(_CurrencyDisplayUnits);
	}
}
