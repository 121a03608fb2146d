/*
 * Holds the UI Text component that displays a currency amount.
 */
using UnityEngine;
using UnityEngine.UI;

public class CurrencyPanel : MonoBehaviour
{
    public Text _AmountText;
}
