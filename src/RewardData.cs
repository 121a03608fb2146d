/// <summary>
/// Carries one rolled ad reward: its type plus, depending on type, a coin amount, an upgrade id and
/// type, or a skin enum name and car model. getRewardSkinId parses that name back, returning None
/// for other types.
/// </summary>
public class RewardData {
	public EconomyConfig.RewardType _Type;
	public string _RewardId;
	public int _RewardAmount;
	public string _UpgradeType;

	public CarModel _CarModel;

	public RewardData(EconomyConfig.RewardType type, string rewardId = null, int rewardAmount = 0, string upgradeType = null, CarModel carModel = null) {
		_RewardId = rewardId;
		_Type = type;
		_RewardAmount = rewardAmount;
		_UpgradeType = upgradeType;
		_CarModel = carModel;
	}

	public CarConfig.SkinIds getRewardSkinId() {
		if (_Type == EconomyConfig.RewardType.Skin) {
			return (CarConfig.SkinIds) System.Enum.Parse(typeof(CarConfig.SkinIds), _RewardId);
		}
		return CarConfig.SkinIds.None;
	}

}
