/// <summary>
/// Groups the entry menu type, game type, ghost, specific car tier and leaderboard selection for a
/// level start.
/// </summary>
public class LevelStartData
{
	public CoreGameController.MenuEntryType _MenuEntryType;

	public CoreGameController.GameType _GameType;

	public Ghost _Ghost;

	public int _SpecificCarTier;

	public LeaderboardPanel.LeaderboardCategory _LeaderboardCategory;

	public LeaderboardRow _LBRow;
}
