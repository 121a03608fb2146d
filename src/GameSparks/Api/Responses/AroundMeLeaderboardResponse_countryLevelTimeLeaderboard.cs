/*
 * Gives typed views of an around-me response for the countryLevelTimeLeaderboard. Each of the
 * three properties reads one object list from the response under a fixed key (data, first or
 * last). It wraps that list in a GSEnumerable whose converter turns each raw GSData into a
 * _LeaderboardEntry_countryLevelTimeLeaderboard. Each get builds a new enumerable, so no result is
 * kept between calls.
 */
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using GameSparks.Api.Messages;
using GameSparks.Script;
using GameSparks.Core;

namespace GameSparks.Api.Responses
{
	public class AroundMeLeaderboardResponse_countryLevelTimeLeaderboard : AroundMeLeaderboardResponse
	{
		public AroundMeLeaderboardResponse_countryLevelTimeLeaderboard (GSData data) : base(data){}
		public GSEnumerable<_LeaderboardEntry_countryLevelTimeLeaderboard> Data_countryLevelTimeLeaderboard{
			get{
				// The lambda is the per-element converter, and it maps one raw entry object to the
				// typed entry.
				return new GSEnumerable<_LeaderboardEntry_countryLevelTimeLeaderboard>(response.GetObjectList("data"), (data) => {
					return new _LeaderboardEntry_countryLevelTimeLeaderboard(data);
				});
			}
		}
		
		public GSEnumerable<_LeaderboardEntry_countryLevelTimeLeaderboard> First_countryLevelTimeLeaderboard{
			get{
				return new GSEnumerable<_LeaderboardEntry_countryLevelTimeLeaderboard>(response.GetObjectList("first"), (data) => {
					return new _LeaderboardEntry_countryLevelTimeLeaderboard(data);
				});
			}
		}
		
		public GSEnumerable<_LeaderboardEntry_countryLevelTimeLeaderboard> Last_countryLevelTimeLeaderboard{
			get{
				return new GSEnumerable<_LeaderboardEntry_countryLevelTimeLeaderboard>(response.GetObjectList("last"), (data) => {
					return new _LeaderboardEntry_countryLevelTimeLeaderboard(data);
				});
			}
		}
	}
}
