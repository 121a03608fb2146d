/*
 * One upgrade row: pips for the current level, a cost button replaced by a maxed image at full
 * upgrade, and an info action that pushes the upgrade info screen with this row's UpgradeType.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using TMPro;

public class UpgradeMenuItem : MonoBehaviour
{
	public Image[] _PipImgs;
	public Button _UpgradeBtn;
	public TextMeshProUGUI _UpgradeBtnText;
	public Image _MaxedImg;
    public Sprite _EnabledBtnSprite;
    public Sprite _DisabledBtnSprite;

	public CarUpgradeInfoScreen.UpgradeType _UpgradeType;

	public delegate void OnUpgradeClickDelegate(string upgradeType);
	public void setOnUpgradeClickAction(OnUpgradeClickDelegate del, string upgradeType)
	{
		// Clearing first makes re-binding replace the handler instead of adding another; the
		// lambda captures the type string for this row.
		_UpgradeBtn.onClick.RemoveAllListeners();
		_UpgradeBtn.onClick.AddListener( () => { del(upgradeType); } );
	}

	public void setUpgradeIndex(int index)
	{
		for(int i = 0; i < _PipImgs.Length; ++i)
		{
			// Index 3 enables the first three pips; an index past the array length enables all of
			// them.
			_PipImgs[i].enabled = i < index;
		}
	}

	public void setFullyUpgraded(bool fullyUpgraded)
	{
		_MaxedImg.enabled = fullyUpgraded;
		_UpgradeBtn.gameObject.SetActive(!fullyUpgraded);
	}

	/// <summary>
	/// Only the sprite changes; the button stays clickable whichever sprite it shows.
	/// </summary>
	public void setUpgradeBtnInteractable(bool interactable)
	{
		if(interactable)
		{
            _UpgradeBtn.image.sprite = _EnabledBtnSprite;
		}
		else
		{
            _UpgradeBtn.image.sprite = _DisabledBtnSprite;
		}
	}

	public void setUpgradeCost(float cost)
	{
		_UpgradeBtnText.text = SMUtils.formatNumber(cost, false);
	}

	public void onUpgradeInfoPressed()
	{
		Hashtable data = new Hashtable();
		data.Add(CarUpgradeInfoScreen.UPGRADE_TYPE_KEY, _UpgradeType);

		// The screen id plus the data table carrying the type under UPGRADE_TYPE_KEY.
		ScreenManager.GetInstance().PushScreen("ID_CAR_UPGRADE_INFO", data);
	}
}
