/// <summary>
/// The friends list of a level and tier: the same board and short code as
/// SMLeaderboardDataRequest_levelTimeLeaderboard, asked with SetSocial(true).
/// </summary>
public class SMSocialLeaderboardDataRequest_levelTimeLeaderboard : SMLeaderboardDataRequest_levelTimeLeaderboard
{
}
