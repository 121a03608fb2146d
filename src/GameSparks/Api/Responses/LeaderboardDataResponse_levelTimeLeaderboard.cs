/*
 * Gives typed views of a leaderboard data response for levelTimeLeaderboard. Its base is
 * LeaderboardDataResponse, not AroundMeLeaderboardResponse. Each property wraps the list under
 * data, first or last in a GSEnumerable that converts every element to
 * _LeaderboardEntry_levelTimeLeaderboard. Nothing is cached, so each get wraps the list again.
 */
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using GameSparks.Api.Messages;
using GameSparks.Script;
using GameSparks.Core;

namespace GameSparks.Api.Responses
{
	public class LeaderboardDataResponse_levelTimeLeaderboard : LeaderboardDataResponse
	{
		public LeaderboardDataResponse_levelTimeLeaderboard (GSData data) : base(data){}
		public GSEnumerable<_LeaderboardEntry_levelTimeLeaderboard> Data_levelTimeLeaderboard{
			get{
				return new GSEnumerable<_LeaderboardEntry_levelTimeLeaderboard>(response.GetObjectList("data"), (data) => {
					return new _LeaderboardEntry_levelTimeLeaderboard(data);
				});
			}
		}
		
		public GSEnumerable<_LeaderboardEntry_levelTimeLeaderboard> First_levelTimeLeaderboard{
			get{
				return new GSEnumerable<_LeaderboardEntry_levelTimeLeaderboard>(response.GetObjectList("first"), (data) => {
					return new _LeaderboardEntry_levelTimeLeaderboard(data);
				});
			}
		}
		
		/// <summary>
		/// This reads the key last, which mirrors the First_ property.
		/// </summary>
		public GSEnumerable<_LeaderboardEntry_levelTimeLeaderboard> Last_levelTimeLeaderboard{
			get{
				return new GSEnumerable<_LeaderboardEntry_levelTimeLeaderboard>(response.GetObjectList("last"), (data) => {
					return new _LeaderboardEntry_levelTimeLeaderboard(data);
				});
			}
		}
	}
}
