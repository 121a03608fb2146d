/*
 * Extends the base leaderboard entry with typed getters for the custom fields of
 * levelTimeLeaderboard. Each getter reads one key straight from the entry's data on every call.
 */
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using GameSparks.Api.Messages;
using GameSparks.Script;
using GameSparks.Core;

namespace GameSparks.Api.Responses
{
	public class _LeaderboardEntry_levelTimeLeaderboard : LeaderboardDataResponse._LeaderboardData
	{
		public _LeaderboardEntry_levelTimeLeaderboard (GSData data) : base(data){}
		public string game{
			get{
				return response.GetString("game");
			}
		}
		
		public string level{
			get{
				return response.GetString("level");
			}
		}
		
		/// <summary>
		/// The type is nullable long, so callers must handle a null result from GetNumber.
		/// </summary>
		public long? carTier{
			get{
				return response.GetNumber("carTier");
			}
		}
		
		public long? time{
			get{
				return response.GetNumber("time");
			}
		}
		
		public string cognitoId{
			get{
				return response.GetString("cognitoId");
			}
		}
		
		public string gpImgUrl{
			get{
				return response.GetString("gpImgUrl");
			}
		}
		
	}
}
