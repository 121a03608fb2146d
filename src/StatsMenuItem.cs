/*
 * Shows one car stat by writing it straight into a UI slider.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class StatsMenuItem : MonoBehaviour
{
	public Slider _StatsSlider;

	public void setSliderValue(float value)
	{
		_StatsSlider.value = value;
	}
}
