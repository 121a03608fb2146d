/*
 * Builds a typed leaderboard data request that is bound to the levelTimeLeaderboard short code. It
 * has the same shape as the around-me request, but it uses the request type LeaderboardDataRequest
 * and adds setters for a challenge instance id and an offset. Each setter stores one key on the
 * shared request object and returns this, so calls chain. BuildResponse turns a reply object into
 * LeaderboardDataResponse_levelTimeLeaderboard so that callers get typed entries.
 */
using System.Collections.Generic;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using GameSparks.Api.Messages;
using GameSparks.Script;
using GameSparks.Core;

namespace GameSparks.Api.Requests
{
	public class LeaderboardDataRequest_levelTimeLeaderboard : GSTypedRequest<LeaderboardDataRequest_levelTimeLeaderboard, LeaderboardDataResponse_levelTimeLeaderboard>
	{
		public LeaderboardDataRequest_levelTimeLeaderboard() : 
				base("LeaderboardDataRequest")
		{
			// The short code is stored at construction, so each request is tied to this
			// leaderboard.
			request.AddString("leaderboardShortCode", "levelTimeLeaderboard");
		}
		/// <summary>
		/// This wraps the raw reply in the typed response, whose Data_, First_ and Last_ properties
		/// read its lists.
		/// </summary>
		protected override GSTypedResponse BuildResponse(GSObject response)
		{
			return new LeaderboardDataResponse_levelTimeLeaderboard(response);
		}
		
		public LeaderboardDataRequest_levelTimeLeaderboard SetChallengeInstanceId(string challengeInstanceId)
		{
			request.AddString("challengeInstanceId", challengeInstanceId);
			return this;
		}
		public LeaderboardDataRequest_levelTimeLeaderboard SetEntryCount(long entryCount)
		{
			request.AddNumber("entryCount", entryCount);
			return this;
		}
		public LeaderboardDataRequest_levelTimeLeaderboard SetFriendIds(List<string> friendIds)
		{
			request.AddStringList("friendIds", friendIds);
			return this;
		}
		public LeaderboardDataRequest_levelTimeLeaderboard SetIncludeFirst(long includeFirst)
		{
			request.AddNumber("includeFirst", includeFirst);
			return this;
		}
		public LeaderboardDataRequest_levelTimeLeaderboard SetIncludeLast(long includeLast)
		{
			request.AddNumber("includeLast", includeLast);
			return this;
		}
		/// <summary>
		/// Offset is a setter only this request type has; the around-me request has no equivalent.
		/// </summary>
		public LeaderboardDataRequest_levelTimeLeaderboard SetOffset(long offset)
		{
			request.AddNumber("offset", offset);
			return this;
		}
		public LeaderboardDataRequest_levelTimeLeaderboard SetSocial(bool social)
		{
			request.AddBoolean("social", social);
			return this;
		}
		public LeaderboardDataRequest_levelTimeLeaderboard SetTeamIds(List<string> teamIds)
		{
			request.AddStringList("teamIds", teamIds);
			return this;
		}
		public LeaderboardDataRequest_levelTimeLeaderboard SetTeamTypes(List<string> teamTypes)
		{
			request.AddStringList("teamTypes", teamTypes);
			return this;
		}
	}
}
