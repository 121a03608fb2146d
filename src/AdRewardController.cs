/*
 * Picks and offers the reward for watching a rewarded video after a race. shouldShowAdOffer
 * decides whether the offer may appear, based on unlocked levels, whether an ad is ready and how
 * long ago the last offer was shown. showAdRewardPopup rolls the reward through getPostRaceReward,
 * passes it with the car tier and callback to the ID_AGENT_OFFER screen, and restarts the delay.
 * The roll picks a percentage table from the player's past ad wins and the car tier, then walks
 * cumulative percentages to a reward type, falling back to coins whenever the chosen type cannot
 * be given.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


public class AdRewardController : Singleton<AdRewardController> {

	protected AdRewardController(){}

	#region ShowOfferPopup

	/// <summary>
	/// Under the ForcePopup style the offer stays hidden until enough levels are unlocked; in every
	/// style it then needs a rewarded video ready and at least the configured delay since the
	/// timestamp that showAdRewardPopup records.
	/// </summary>
	public bool shouldShowAdOffer() {
		if (AdConfig._AgentOfferStyle == AdConfig.AgentOfferStyle.ForcePopup) {
			int numLevelsUnlocked = OnlineProfile.getInstance().getNumLevelsUnlocked(true);
			if (numLevelsUnlocked < AdConfig.AGENT_OFFER_FORCE_POPUP_MIN_LEVELS_UNLOCKED) {
				return false;
			}
		}

		double timeSinceLastDisplay = SMUtils.getTimeSinceEpochSecs() - OnlineProfile.getInstance().getAgentOfferShownTimestamp();
		return AdService.GetInstance().AdAvailableToShow(AdService.REWARDED_VIDEO_ZONE) &&
				timeSinceLastDisplay >= AdConfig.AGENT_AD_OFFER_TIME_DELAY_SECS;
	}

	/// <summary>
	/// The reward is rolled before the screen opens, so the screen and the caller get the same
	/// RewardData.
	/// </summary>
	public RewardData showAdRewardPopup(ShowAdData showAdData, System.Action onAdRewardStartedCallback = null) {
		RewardData postRaceReward = Singleton<AdRewardController>.Instance.getPostRaceReward(showAdData);
		Analytics.getInstance().promoAdOfferButtonClicked(showAdData._LevelId, postRaceReward._Type);
		Hashtable data = new Hashtable();
		data.Add("AdReward", postRaceReward);
		data.Add("CarTier", showAdData._CarTier);
		data.Add("AdStartedCallback", onAdRewardStartedCallback);
		ScreenManager.GetInstance().PushScreen("ID_AGENT_OFFER", data);
		// Recording the time here restarts the delay checked by shouldShowAdOffer.
		OnlineProfile.getInstance().setAgentOfferShownTimestamp();

		return postRaceReward;
	}

	#endregion

	#region GetReward

	/// <summary>
	/// Scales the coins earned without the win bonus, rounds down to a multiple of the bucket size,
	/// then lifts the result to the minimum; e.g. a scaled value of 237 with a bucket of 50 becomes
	/// 200, and with a minimum of 250 the result is 250. Integer division does the rounding, so
	/// anything below one bucket becomes 0 before the minimum applies.
	/// </summary>
	public int getCoinRewardAmount(int coinsEarnedNoBonus) {
		int rewardAmount = (int) (coinsEarnedNoBonus * AdConfig.AD_REWARD_COIN_FACTOR);
		rewardAmount = (rewardAmount / AdConfig.AD_REWARD_COIN_BUCKET) * AdConfig.AD_REWARD_COIN_BUCKET;
		rewardAmount = Mathf.Max(rewardAmount, AdConfig.AD_REWARD_MIN_COINS);
		return rewardAmount;
	}

	public RewardData getPostRaceReward(ShowAdData showAdData) {
		int coinsAmount = getCoinRewardAmount(showAdData._CurrencyEarnedNoBonus);
		Dictionary<EconomyConfig.RewardType, float> tieredRewardChances;
		// A player with no non-coin ad rewards in any tier uses the tutorial table whatever the
		// car tier; any tier other than 1 or 2 uses the tier 3 table.
		if (hasWonOnlyCoins()) {
			tieredRewardChances = AdConfig._TutorialRewardPercentages;
		}
		else if (showAdData._CarTier == 1) {
			tieredRewardChances = AdConfig._Tier1RewardPercentages;
		}
		else if (showAdData._CarTier == 2) {
			tieredRewardChances = AdConfig._Tier2RewardPercentages;
		} else {
			tieredRewardChances = AdConfig._Tier3RewardPercentages;
		}

		return getTieredAdRewardType(tieredRewardChances, showAdData);
	}

	private RewardData getTieredAdRewardType (Dictionary<EconomyConfig.RewardType, float> tieredRewardPercentages, ShowAdData showAdData) {
		int coinsAmount = getCoinRewardAmount(showAdData._CurrencyEarnedNoBonus);
		// With integer arguments Range returns a whole number from 0 to 99, so a table summing to
		// 100 covers every roll.
		float randPercentageResult = UnityEngine.Random.Range(0, 100);
		float percentTotal = 0;
		List<EconomyConfig.RewardType> rewardTypes = SMUtils.GetEnumValues<EconomyConfig.RewardType>().ToList();

		// Types are checked in enum order, each adding its percentage to a running total, and the
		// first type whose total exceeds the roll is chosen; e.g. Coins 60 then Upgrade 30 gives
		// coins for rolls 0 to 59 and an upgrade for 60 to 89. Types missing from the table add
		// nothing.
		foreach (EconomyConfig.RewardType rewardType in rewardTypes) {
			EconomyConfig.RewardType type = rewardType;
			if (tieredRewardPercentages.ContainsKey(type)) {
				percentTotal += tieredRewardPercentages[type];
			}
			// Percentage found in range
			if (randPercentageResult < percentTotal) {

				// When skins are disabled, a skin pick is handled as an upgrade pick.
				if (Defines.getInstance()._DisableCarSkins && type == EconomyConfig.RewardType.Skin) {
					Debug.Log("Skins disabled fallback to upgrade");
					type = EconomyConfig.RewardType.Upgrade;
				}

				// COINS
				if (type == EconomyConfig.RewardType.Coins) {
					Debug.Log(string.Format("RewardType {0}%", randPercentageResult));
					return new RewardData(EconomyConfig.RewardType.Coins, null, coinsAmount);
				}
				// UPGRADES
				else if (type == EconomyConfig.RewardType.Upgrade) {
					float upgradeTypeResult = UnityEngine.Random.Range(0, 100);
					float upgradePercentTotal = 0;
					// A second roll walks the upgrade type percentages the same way; if it matches
					// none, the outer loop goes on and the next reward type in enum order is
					// handled with the same first roll.
					foreach (string upgradeType in AdConfig._UpragdeTypePercentage.Keys) {
						upgradePercentTotal += AdConfig._UpragdeTypePercentage[upgradeType];
						if (upgradeTypeResult < upgradePercentTotal) {
							Upgrade upgradeToApply;
							if (upgradeType == CarData.UPGRADE_TYPE_ENGINE) {
								upgradeToApply = showAdData._CarData.getUpgradeByType(CarData.UPGRADE_TYPE_OFFROAD);
							} else {
								upgradeToApply = showAdData._CarData.getUpgradeByType(upgradeType);
							}

							// An upgrade that is already maxed out or costs more than the non-coin
							// value threshold is replaced by the coin reward.
							if (isFullyUpgraded(upgradeToApply) || getUpgradeCost(upgradeToApply) > AdConfig.NON_COIN_TYPE_REWARD_VALUE_THRESHOLD) {
								Debug.Log(string.Format("RewardType {0}% UpgradeType {1}% , Upgrade too expensive", randPercentageResult, upgradeTypeResult));
								return new RewardData(EconomyConfig.RewardType.Coins, null, coinsAmount);
							} else {
								Debug.Log(string.Format("RewardType {0}% UpgradeType {1}%", randPercentageResult, upgradeTypeResult));
								return new RewardData(EconomyConfig.RewardType.Upgrade, upgradeToApply._Id, 0, upgradeToApply._Type);
							}
						}
					}
				}
				// SKINS
				else if (type == EconomyConfig.RewardType.Skin) {
					// Skin wins are capped per car tier, and the tier here comes from the car
					// data, not from _CarTier.
					if (getNumSkinsWonFromAds(showAdData._CarData._TierNum) < AdConfig.MAX_NUM_SKIN_REWARDS_PER_TIER) {
						List<CarConfig.SkinIds> skinIds = showAdData._CarData._SkinIds;
						List<CarConfig.SkinIds> skinsAvailable = new List<CarConfig.SkinIds>();

						for (int i=0; i<skinIds.Count; ++i) {
							if (OnlineProfile.getInstance().isSkinUnlocked(skinIds[i]) == false) {
								skinsAvailable.Add(skinIds[i]);
							}
						}
						if (skinsAvailable.Count > 0) {
							// Range with integer bounds excludes the upper bound, so the index
							// stays inside the list.
							int skinIndex = (int)UnityEngine.Random.Range(0, skinsAvailable.Count);
							Debug.Log(string.Format("RewardType {0}% SkinId {1}%", randPercentageResult, skinsAvailable[skinIndex]));
							// The skin id is stored as its enum name; RewardData.getRewardSkinId
							// parses it back.
							return new RewardData(EconomyConfig.RewardType.Skin, skinsAvailable[skinIndex].ToString(), 0, null, showAdData._CarModel);
						} else {
							Debug.Log(string.Format("RewardType {0}% Fallback to coins, all skins already unlocked for this car", randPercentageResult));
							return new RewardData(EconomyConfig.RewardType.Coins, null, coinsAmount);
						}
					} else {
						Debug.Log(string.Format("RewardType {0}% Fallback to coins, too many won already for this tier", randPercentageResult));
						return new RewardData(EconomyConfig.RewardType.Coins, null, coinsAmount);
					}
				}
				// CARS
				else if (type == EconomyConfig.RewardType.Car) {
					// A Car pick is never granted as a car; it gives coins.
					return new RewardData(EconomyConfig.RewardType.Coins, null, coinsAmount);
				}
			}
		}

		// Reached when the roll is not below the final running total, e.g. when the table sums to
		// less than 100.
		return new RewardData(EconomyConfig.RewardType.Coins, null, coinsAmount);
	}

	private bool isFullyUpgraded(Upgrade upgrade) {
		return OnlineProfile.getInstance().isFullyUpgraded(upgrade);
	}

	private int getUpgradeCost(Upgrade upgrade) {
		return OnlineProfile.getInstance().getUpgradeCost(upgrade);
	}

	#endregion

	#region Helpers
	/// <summary>
	/// Returns false as soon as any tier from 1 to NUM_CAR_TIERS has a recorded ad win of a
	/// non-coin type, and true when none does.
	/// </summary>
	public bool hasWonOnlyCoins() {
		List<EconomyConfig.RewardType> rewardTypes = SMUtils.GetEnumValues<EconomyConfig.RewardType>().ToList();

		foreach (EconomyConfig.RewardType type in rewardTypes) {
			for (int carTier=1; carTier<=Config.NUM_CAR_TIERS; ++carTier) {
				if (type != EconomyConfig.RewardType.Coins && OnlineProfile.getInstance().getNumAdRewardWinsOfType(carTier, type) > 0) {
					return false;
				}
			}
		}
		return true;
	}

	public int getNumSkinsWonFromAds(int carTier) {
		return OnlineProfile.getInstance().getNumAdRewardWinsOfType(carTier, EconomyConfig.RewardType.Skin);
	}

	#endregion
}
