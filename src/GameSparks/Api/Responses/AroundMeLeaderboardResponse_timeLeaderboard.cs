using GameSparks.Core;

namespace GameSparks.Api.Responses
{
	/// <summary>
	/// Typed around-me reply for timeLeaderboard.
	/// </summary>
	public class AroundMeLeaderboardResponse_timeLeaderboard : AroundMeLeaderboardResponse
	{
		public AroundMeLeaderboardResponse_timeLeaderboard (GSData data) : base(data){}
	}
}
