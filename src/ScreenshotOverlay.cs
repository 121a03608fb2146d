/*
 * Holds UI text fields for a player's and an opponent's name and time.
 */
using UnityEngine;
using UnityEngine.UI;
using UtilityFunctions;

public class ScreenshotOverlay : MonoBehaviour
{
	public Text _PlayerName;
	public Text _PlayerTime;
	public Text _OppName;
	public Text _OppTime;

	public void Init(LevelEndData levelEndData)
	{

	}
}
