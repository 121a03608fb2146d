/*
 * Static tuning values for ad offers and ad rewards: the offer style, unlock and time gates, coin
 * reward sizing, and weighted percentage tables for upgrade type and for reward type per tier.
 * Each percentage table sums to 100.
 */
using System.Collections.Generic;

public class AdConfig
{
	public enum AgentOfferStyle
	{
		MobilePhone,
		SpeechBubble,
		ForcePopup,
		ShowOfferButton
	}
	/// <summary>
	/// Defaults to ForcePopup; as a mutable static, a change made at runtime is seen by every
	/// reader.
	/// </summary>
	public static AgentOfferStyle _AgentOfferStyle = AgentOfferStyle.ForcePopup;

	public static int AGENT_OFFER_FORCE_POPUP_MIN_LEVELS_UNLOCKED = 2;
	/// <summary>
	/// Delays in seconds: 3 * 60 is 180 for the agent offer, and the shop offer below is 10 * 60,
	/// which is 600.
	/// </summary>
	public static int AGENT_AD_OFFER_TIME_DELAY_SECS = 3 * 60;
	public static int SHOP_AD_OFFER_TIME_DELAY_SECS = 10 * 60;

	public static float AD_REWARD_COIN_FACTOR = 1;
	public static int AD_REWARD_COIN_BUCKET = 25;
	public static int AD_REWARD_MIN_COINS = 100;
	public static int NON_COIN_TYPE_REWARD_VALUE_THRESHOLD = 1250; //10000 * .125;
	public static int MAX_NUM_SKIN_REWARDS_PER_TIER = 1;
	
	/// <summary>
	/// Keys are the CarData upgrade type constants; 75 + 24 + 1 = 100, so recovery dominates and
	/// engine is rare.
	/// </summary>
	public static Dictionary< string , float > _UpragdeTypePercentage = new Dictionary< string , float > ()
	{
		{ CarData.UPGRADE_TYPE_RECOVERY, 75 },
		{ CarData.UPGRADE_TYPE_OFFROAD, 24 },
		{ CarData.UPGRADE_TYPE_ENGINE, 1 },
	};
	
	public static Dictionary< EconomyConfig.RewardType , float > _TutorialRewardPercentages = new Dictionary< EconomyConfig.RewardType , float > ()
	{
		{ EconomyConfig.RewardType.Upgrade , 90 },
		{ EconomyConfig.RewardType.Skin , 10 }
	};

	/// <summary>
	/// Weight shifts toward coins as the tier rises, from 95 to 97 to 98 percent, with upgrades and
	/// skins sharing the rest.
	/// </summary>
	public static Dictionary< EconomyConfig.RewardType , float > _Tier1RewardPercentages = new Dictionary< EconomyConfig.RewardType , float > ()
	{
		{ EconomyConfig.RewardType.Coins , 95 },
		{ EconomyConfig.RewardType.Upgrade , 3 },
		{ EconomyConfig.RewardType.Skin , 2 }
	};

	public static Dictionary< EconomyConfig.RewardType , float > _Tier2RewardPercentages = new Dictionary< EconomyConfig.RewardType , float > ()
	{
		{ EconomyConfig.RewardType.Coins , 97 },
		{ EconomyConfig.RewardType.Upgrade , 2 },
		{ EconomyConfig.RewardType.Skin , 1 }
	};

	public static Dictionary< EconomyConfig.RewardType , float > _Tier3RewardPercentages = new Dictionary< EconomyConfig.RewardType , float > ()
	{
		{ EconomyConfig.RewardType.Coins , 98 },
		{ EconomyConfig.RewardType.Upgrade , 1 },
		{ EconomyConfig.RewardType.Skin , 1 }
	};
}
