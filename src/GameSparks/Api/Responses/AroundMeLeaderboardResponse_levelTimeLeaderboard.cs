/*
 * Gives typed views of an around-me response for levelTimeLeaderboard. Each property reads the
 * list under data, first or last and maps every element to _LeaderboardEntry_levelTimeLeaderboard
 * through a converter lambda. A new GSEnumerable is built on each get. The entry type is the same
 * one that LeaderboardDataResponse_levelTimeLeaderboard uses, so code that reads entries works
 * with either response.
 */
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using GameSparks.Api.Messages;
using GameSparks.Script;
using GameSparks.Core;

namespace GameSparks.Api.Responses
{
	public class AroundMeLeaderboardResponse_levelTimeLeaderboard : AroundMeLeaderboardResponse
	{
		public AroundMeLeaderboardResponse_levelTimeLeaderboard (GSData data) : base(data){}
		public GSEnumerable<_LeaderboardEntry_levelTimeLeaderboard> Data_levelTimeLeaderboard{
			get{
				return new GSEnumerable<_LeaderboardEntry_levelTimeLeaderboard>(response.GetObjectList("data"), (data) => {
					return new _LeaderboardEntry_levelTimeLeaderboard(data);
				});
			}
		}
		
		/// <summary>
		/// This reads the key first instead of data, and the conversion is the same.
		/// </summary>
		public GSEnumerable<_LeaderboardEntry_levelTimeLeaderboard> First_levelTimeLeaderboard{
			get{
				return new GSEnumerable<_LeaderboardEntry_levelTimeLeaderboard>(response.GetObjectList("first"), (data) => {
					return new _LeaderboardEntry_levelTimeLeaderboard(data);
				});
			}
		}
		
		public GSEnumerable<_LeaderboardEntry_levelTimeLeaderboard> Last_levelTimeLeaderboard{
			get{
				return new GSEnumerable<_LeaderboardEntry_levelTimeLeaderboard>(response.GetObjectList("last"), (data) => {
					return new _LeaderboardEntry_levelTimeLeaderboard(data);
				});
			}
		}
	}
}
