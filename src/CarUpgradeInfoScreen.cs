/*
 * Info screen for one car upgrade: on Start it reads an UpgradeType from its data under
 * UPGRADE_TYPE_KEY, the same key UpgradeMenuItem.onUpgradeInfoPressed fills, and sets the header,
 * body text and icon for that type; back pops it.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class CarUpgradeInfoScreen : SMScreen
{
	/// <summary>
	/// Key the caller must use when putting the UpgradeType into the screen data.
	/// </summary>
	public const string UPGRADE_TYPE_KEY = "UPGRADE_TYPE_KEY";

	public enum UpgradeType
	{
		TOP_SPEED,
		OFFROAD,
		MAGNET,
		RESPAWN_TIME,
		/// <summary>
		/// Count of the values above; Start matches no branch for it, leaving text and icon as set
		/// in the scene.
		/// </summary>
		NUM_UPGRADES
	}

	public TextMeshProUGUI _HeaderText;
	public TextMeshProUGUI _BodyText;

	public Sprite _SpeedSprite;
	public Sprite _OffroadSprite;
	public Sprite _MagnetSprite;
	public Sprite _RespawnSprite;

	public Image _ActiveImg;

	public override void Start()
	{   
		base.Start();
        // The stored value must be an UpgradeType; there is no fallback if it is missing.
        UpgradeType upgradeType = (UpgradeType)_Data[UPGRADE_TYPE_KEY];

        if(upgradeType == UpgradeType.TOP_SPEED)
		{
			_HeaderText.text = MasterText.GetText(MasterText.TextIds.CarUpgrade_top_speed_Header, string.Empty, string.Empty, string.Empty);
			_BodyText.text = MasterText.GetText(MasterText.TextIds.CarUpgrade_top_speed_Body, string.Empty, string.Empty, string.Empty);
			_ActiveImg.sprite = _SpeedSprite;
		}
		else if(upgradeType == UpgradeType.OFFROAD)
		{
			_HeaderText.text = MasterText.GetText(MasterText.TextIds.CarUpgrade_offroad_Header, string.Empty, string.Empty, string.Empty);
			_BodyText.text = MasterText.GetText(MasterText.TextIds.CarUpgrade_offroad_Body, string.Empty, string.Empty, string.Empty);
			_ActiveImg.sprite = _OffroadSprite;
		}
		else if(upgradeType == UpgradeType.MAGNET)
		{
			_HeaderText.text = MasterText.GetText(MasterText.TextIds.CarUpgrade_magnet_Header, string.Empty, string.Empty, string.Empty);
			_BodyText.text = MasterText.GetText(MasterText.TextIds.CarUpgrade_magnet_Body, string.Empty, string.Empty, string.Empty);
			_ActiveImg.sprite = _MagnetSprite;

			// The magnet icon is moved 6 units up from its current position, so running Start
			// again would move it further.
			_ActiveImg.rectTransform.anchoredPosition = _ActiveImg.rectTransform.anchoredPosition + new Vector2(0f, 6f);
		}
		else if(upgradeType == UpgradeType.RESPAWN_TIME)
		{
			_HeaderText.text = MasterText.GetText(MasterText.TextIds.CarUpgrade_respawn_time_Header, string.Empty, string.Empty, string.Empty);
			_BodyText.text = MasterText.GetText(MasterText.TextIds.CarUpgrade_respawn_time_Body, string.Empty, string.Empty, string.Empty);
			_ActiveImg.sprite = _RespawnSprite;
		}
	}

	/// <summary>
	/// Runs the base back handling, then removes this screen from the stack.
	/// </summary>
	public override void onBackPressed()
	{
		base.onBackPressed();
		ScreenManager.GetInstance().PopScreen();
	}
}
