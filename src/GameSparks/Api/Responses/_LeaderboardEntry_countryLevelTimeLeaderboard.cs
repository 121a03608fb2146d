using GameSparks.Core;

namespace GameSparks.Api.Responses
{
	/// <summary>
	/// One row of countryLevelTimeLeaderboard.
	/// </summary>
	public class _LeaderboardEntry_countryLevelTimeLeaderboard : LeaderboardDataResponse._LeaderboardData
	{
		public _LeaderboardEntry_countryLevelTimeLeaderboard (GSData data) : base(data){}
	}
}
