/// <summary>
/// Holds the race details the ad reward roll needs. fromLevelEndData copies them from the level end
/// results and subtracts the win coin bonus, so coin rewards scale only with the rest of the
/// currency earned.
/// </summary>
public class ShowAdData {
	public string _LevelId;
	public int _CarTier;
	public int _CurrencyEarnedNoBonus;
	public CarData _CarData;
	public CarModel _CarModel;	// Temp hack

	public ShowAdData() {

	}

	public static ShowAdData fromLevelEndData(LevelEndData levelEndData) {
		return new ShowAdData() {
			_LevelId = levelEndData._LevelId,
			_CarData = levelEndData._CarData,
			_CarModel = levelEndData._CarModel,
			_CarTier = levelEndData._CarTier,
			_CurrencyEarnedNoBonus = levelEndData._CurrencyEarned - levelEndData._WinCoinBonusAmout
		};

	}
}
