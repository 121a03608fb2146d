/*
 * Builds a GameSparks LeaderboardDataRequest whose short code the constructor fixes to
 * "countryLevelTimeLeaderboard". SetEntryCount and SetOffset each add one number to the request
 * and return it, so a page of the list is asked for in one chain. BuildResponse wraps the reply in
 * the typed full-list response for this leaderboard.
 */
using GameSparks.Api.Responses;
using GameSparks.Core;

namespace GameSparks.Api.Requests
{
	/// <summary>
	/// Full-list request bound to "countryLevelTimeLeaderboard".
	/// </summary>
	public class LeaderboardDataRequest_countryLevelTimeLeaderboard : GSTypedRequest<LeaderboardDataRequest_countryLevelTimeLeaderboard, LeaderboardDataResponse_countryLevelTimeLeaderboard>
	{
		public LeaderboardDataRequest_countryLevelTimeLeaderboard() : 
				base("LeaderboardDataRequest")
		{
			request.AddString("leaderboardShortCode", "countryLevelTimeLeaderboard");
		}
		protected override GSTypedResponse BuildResponse(GSObject response)
		{
			return new LeaderboardDataResponse_countryLevelTimeLeaderboard(response);
		}
		
		public LeaderboardDataRequest_countryLevelTimeLeaderboard SetEntryCount(long entryCount)
		{
			request.AddNumber("entryCount", entryCount);
			return this;
		}
		public LeaderboardDataRequest_countryLevelTimeLeaderboard SetOffset(long offset)
		{
			request.AddNumber("offset", offset);
			return this;
		}
	}
}
