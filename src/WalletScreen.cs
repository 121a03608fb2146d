/*
 * Keeps the currency label in sync by polling CurrencyController each frame and rewriting the text
 * only when the value changes; Awake forces the first write. gotoCurrencyShop pushes the shop
 * screen with the current screen's id and data unless the shop is disabled in Defines.
 */
using UnityEngine;
using System.Collections;
using TMPro;

public class WalletScreen : MonoBehaviour
{
	public TextMeshProUGUI _CurrencyText;
	private int _CurrencyDisplayUnits;

    private void Awake()
	{
		gameObject.SetActive (true);
		updateCurrencyText(true);
	}

    private void Update()
	{
		updateCurrencyText();
    }

	private void updateCurrencyText(bool force = false)
	{
		int currencyDisplayUnits = CurrencyController.getInstance().getCurrencyDisplayUnits();
		if (force || _CurrencyDisplayUnits != currencyDisplayUnits)
		{
			_CurrencyDisplayUnits = currencyDisplayUnits;
			_CurrencyText.text = string.Empty + SMUtils.formatNumber(currencyDisplayUnits);
		}
	}

	public void gotoCurrencyShop()
	{	
		if (!Defines.getInstance()._IgnoreShop)
		{
			Hashtable table = new Hashtable();
			table.Add("ShopOpenOrigin", ScreenManager.GetInstance().GetCurrentScreenId());
			table.Add("PrevScreenData", ScreenManager.GetInstance().getCurrentScreenData());
			ScreenManager.GetInstance().PushScreen("ID_CURRENCY_SHOP", table);
		}
	}
}
