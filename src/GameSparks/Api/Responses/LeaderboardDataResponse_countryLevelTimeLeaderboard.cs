using GameSparks.Core;

namespace GameSparks.Api.Responses
{
	/// <summary>
	/// Typed full-list reply for countryLevelTimeLeaderboard.
	/// </summary>
	public class LeaderboardDataResponse_countryLevelTimeLeaderboard : LeaderboardDataResponse
	{
		public LeaderboardDataResponse_countryLevelTimeLeaderboard (GSData data) : base(data){}
	}
}
