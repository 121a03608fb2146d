/*
 * Holds the Text that shows a currency amount and has no behaviour of its own.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class CurrencyPanel : MonoBehaviour
{
    public Text _AmountText;
}
