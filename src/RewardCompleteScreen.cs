/*
 * Shows the reward just granted. Once the screen's data is in place, it caches the RewardData
 * stored under REWARD_DATA_KEY, and the view reads the sprite, text, skin id and car model from
 * that cached reward. Continue pops this screen off ScreenManager's stack, and a sound plays when
 * the transition on finishes.
 */
using UnityEngine;

public class RewardCompleteScreen : SMScreen 
{
	public const string REWARD_DATA_KEY = "AdReward";

	public Sprite _CoinRewardSprite, _EngineRewardSprite, _OffroadRewardSprite, _RecoveryRewardSprite;
	private RewardData _AdReward;

	protected override void PostDataPreViewInit()
	{
		base.PostDataPreViewInit();

		// Hashtable indexing gives null for a missing key, and the as cast gives null for another
		// type. Every getter below dereferences _AdReward, so a RewardData must be stored here
		// before the view calls them.
		_AdReward = _Data[REWARD_DATA_KEY] as RewardData;
	}

	public void onContinuePressed()
	{
		ScreenManager.GetInstance().PopScreen();
	}

	public Sprite getRewardSprite()
	{
		if(_AdReward._Type == EconomyConfig.RewardType.Coins)
			return _CoinRewardSprite;
		else if (_AdReward._Type == EconomyConfig.RewardType.Upgrade)
		{
			if (_AdReward._UpgradeType == CarData.UPGRADE_TYPE_ENGINE)
				return _EngineRewardSprite;
			else if (_AdReward._UpgradeType == CarData.UPGRADE_TYPE_OFFROAD)
				return _OffroadRewardSprite;
			else if (_AdReward._UpgradeType == CarData.UPGRADE_TYPE_RECOVERY)
				return _RecoveryRewardSprite;
		}
		// Skin rewards and unmatched upgrade types reach this line and get no sprite.
		return null;
	}

	public string getRewardText()
	{
		if(_AdReward._Type == EconomyConfig.RewardType.Coins)
			return MasterText.GetText(2, SMUtils.formatNumber( _AdReward._RewardAmount , false), string.Empty, string.Empty);			
		else if (_AdReward._Type == EconomyConfig.RewardType.Upgrade)
		{
			if (_AdReward._UpgradeType == CarData.UPGRADE_TYPE_ENGINE)
				return MasterText.GetText(4, string.Empty, string.Empty, string.Empty);
			else if (_AdReward._UpgradeType == CarData.UPGRADE_TYPE_OFFROAD)
				return MasterText.GetText(5, string.Empty, string.Empty, string.Empty);
			else if (_AdReward._UpgradeType == CarData.UPGRADE_TYPE_RECOVERY)
				return MasterText.GetText(6, string.Empty, string.Empty, string.Empty);
		}
		else if (_AdReward._Type == EconomyConfig.RewardType.Skin)
		{
			return MasterText.GetText(3, string.Empty, string.Empty, string.Empty);
		}
		return null;
	}

	public override void OnTransitionOnComplete ()
	{
		base.OnTransitionOnComplete ();
		AudioManager.getInstance().PlaySfx("ID_COIN_PURCHASE", false, false, 0f, true, 1f);
	}

	public CarModel getCarModel()
	{
		return _AdReward._CarModel;
	}

	public CarConfig.SkinIds getRewardSkinId()
	{
		return _AdReward.getRewardSkinId();
	}
}
