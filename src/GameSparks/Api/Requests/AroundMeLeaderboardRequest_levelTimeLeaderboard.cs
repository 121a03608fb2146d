/*
 * Builds a typed around-me leaderboard request that is fixed to the levelTimeLeaderboard short
 * code. The constructor names the request type for the base class and stores the short code. Each
 * setter writes one key into the shared request object and returns the same instance, so calls
 * chain in any order. BuildResponse wraps a reply object in the matching typed response, which
 * exposes entries with the extra fields of this leaderboard.
 */
using System.Collections.Generic;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using GameSparks.Api.Messages;
using GameSparks.Script;
using GameSparks.Core;

namespace GameSparks.Api.Requests
{
	public class AroundMeLeaderboardRequest_levelTimeLeaderboard : GSTypedRequest<AroundMeLeaderboardRequest_levelTimeLeaderboard, AroundMeLeaderboardResponse_levelTimeLeaderboard>
	{
		public AroundMeLeaderboardRequest_levelTimeLeaderboard() : 
				base("AroundMeLeaderboardRequest")
		{
			// The short code is set here, so every instance targets this leaderboard without a
			// setter call.
			request.AddString("leaderboardShortCode", "levelTimeLeaderboard");
		}
		/// <summary>
		/// The result type matches the second generic argument of the base class.
		/// </summary>
		protected override GSTypedResponse BuildResponse(GSObject response)
		{
			return new AroundMeLeaderboardResponse_levelTimeLeaderboard(response);
		}
		
		public AroundMeLeaderboardRequest_levelTimeLeaderboard SetEntryCount(long entryCount)
		{
			request.AddNumber("entryCount", entryCount);
			return this;
		}
		public AroundMeLeaderboardRequest_levelTimeLeaderboard SetFriendIds(List<string> friendIds)
		{
			request.AddStringList("friendIds", friendIds);
			return this;
		}
		/// <summary>
		/// The reply carries lists under the keys first and last, which the First_ and Last_
		/// properties of the typed response read.
		/// </summary>
		public AroundMeLeaderboardRequest_levelTimeLeaderboard SetIncludeFirst(long includeFirst)
		{
			request.AddNumber("includeFirst", includeFirst);
			return this;
		}
		public AroundMeLeaderboardRequest_levelTimeLeaderboard SetIncludeLast(long includeLast)
		{
			request.AddNumber("includeLast", includeLast);
			return this;
		}
		public AroundMeLeaderboardRequest_levelTimeLeaderboard SetSocial(bool social)
		{
			request.AddBoolean("social", social);
			return this;
		}
		public AroundMeLeaderboardRequest_levelTimeLeaderboard SetTeamIds(List<string> teamIds)
		{
			request.AddStringList("teamIds", teamIds);
			return this;
		}
		public AroundMeLeaderboardRequest_levelTimeLeaderboard SetTeamTypes(List<string> teamTypes)
		{
			request.AddStringList("teamTypes", teamTypes);
			return this;
		}
	}
}
