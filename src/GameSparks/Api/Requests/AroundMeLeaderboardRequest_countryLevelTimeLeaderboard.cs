/*
 * Builds a GameSparks AroundMeLeaderboardRequest whose leaderboard short code the constructor
 * fixes to "countryLevelTimeLeaderboard". SetEntryCount adds the entry count and returns the same
 * request, so calls chain. BuildResponse wraps the server's reply in this leaderboard's typed
 * around-me response.
 */
using GameSparks.Api.Responses;
using GameSparks.Core;

namespace GameSparks.Api.Requests
{
	/// <summary>
	/// Asks for the entries around the current player on "countryLevelTimeLeaderboard".
	/// </summary>
	public class AroundMeLeaderboardRequest_countryLevelTimeLeaderboard : GSTypedRequest<AroundMeLeaderboardRequest_countryLevelTimeLeaderboard, AroundMeLeaderboardResponse_countryLevelTimeLeaderboard>
	{
		public AroundMeLeaderboardRequest_countryLevelTimeLeaderboard() : 
				base("AroundMeLeaderboardRequest")
		{
			request.AddString("leaderboardShortCode", "countryLevelTimeLeaderboard");
		}
		protected override GSTypedResponse BuildResponse(GSObject response)
		{
			return new AroundMeLeaderboardResponse_countryLevelTimeLeaderboard(response);
		}
		
		public AroundMeLeaderboardRequest_countryLevelTimeLeaderboard SetEntryCount(long entryCount)
		{
			request.AddNumber("entryCount", entryCount);
			return this;
		}
	}
}
