/*
 * Builds leaderboard requests for three fixed GameSparks leaderboards and wraps their replies in
 * typed objects. Each request class writes its leaderboard short code in its constructor, and
 * callers chain setters that each add one more key to the same request. The GameSparks base class
 * then hands the raw reply to BuildResponse, which wraps it in the matching response class.
 * Response classes expose the reply's data, first and last lists as enumerables of entry wrappers.
 * Each entry wrapper reads game-specific fields from its own slice of the reply. The around-me
 * requests take no offset or challenge instance ID; their other setters match the paged requests.
 */
using GameSparks.Core;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;

namespace GameSparks.Api.Responses
{
/// <summary>
/// Typed around-me reply for the country-level board. It holds no state of its own and reads
/// everything from the reply object kept by the base class.
/// </summary>
public class AroundMeLeaderboardResponse_countryLevelTimeLeaderboard : AroundMeLeaderboardResponse
{
	public AroundMeLeaderboardResponse_countryLevelTimeLeaderboard (GameSparks.Core.GSData data) : base(data)
	{
	}

			/// <summary>
			/// A new GSEnumerable is built on every read of this property, so a caller that
			/// iterates several times may want to keep one reference.
			/// </summary>
			public GSEnumerable<_LeaderboardEntry_countryLevelTimeLeaderboard> Data_countryLevelTimeLeaderboard{
			get{
				// Each element of the list stored under the data key is mapped through the lambda
				// into an entry wrapper over that element.
				return new GSEnumerable<_LeaderboardEntry_countryLevelTimeLeaderboard>((response.GetObjectList("data")) as System.Collections.Generic.List<object>, (data) => {
						return new _LeaderboardEntry_countryLevelTimeLeaderboard(data);
					});
			}
		}
	
			/// <summary>
			/// Same mapping over the reply's first key, which is the block that SetIncludeFirst
			/// asks for.
			/// </summary>
			public GSEnumerable<_LeaderboardEntry_countryLevelTimeLeaderboard> First_countryLevelTimeLeaderboard{
			get{
				return new GSEnumerable<_LeaderboardEntry_countryLevelTimeLeaderboard>((response.GetObjectList("first")) as System.Collections.Generic.List<object>, (data) => {
						return new _LeaderboardEntry_countryLevelTimeLeaderboard(data);
					});
			}
		}
	
			/// <summary>
			/// Same mapping over the reply's last key, which pairs with SetIncludeLast. The three
			/// lists are read from separate keys, so reading one never touches the others.
			/// </summary>
			public GSEnumerable<_LeaderboardEntry_countryLevelTimeLeaderboard> Last_countryLevelTimeLeaderboard{
			get{
				return new GSEnumerable<_LeaderboardEntry_countryLevelTimeLeaderboard>((response.GetObjectList("last")) as System.Collections.Generic.List<object>, (data) => {
						return new _LeaderboardEntry_countryLevelTimeLeaderboard(data);
					});
			}
		}
}
}

namespace GameSparks.Api.Requests
{
/// <summary>
/// Paged query for the country time board. The first generic argument is the class itself, so
/// chained setters keep this concrete type. The second is the response class that BuildResponse
/// must produce.
/// </summary>
public class LeaderboardDataRequest_countryTimeLeaderboard : GSTypedRequest<LeaderboardDataRequest_countryTimeLeaderboard,LeaderboardDataResponse_countryTimeLeaderboard>
{
	public LeaderboardDataRequest_countryTimeLeaderboard() : base("LeaderboardDataRequest")
	{
		// Writing the short code here makes every instance target this board before any setter
		// runs. No setter writes this key afterwards.
		request.AddString("leaderboardShortCode", "countryTimeLeaderboard");
	}
	
	/// <summary>
	/// The base request calls this with the raw reply. The returned type has to stay in step with
	/// the second generic argument above.
	/// </summary>
	override protected GSTypedResponse BuildResponse(GSObject response)
	{
		return new LeaderboardDataResponse_countryTimeLeaderboard(response);
	}
	
	
		/// <summary>
		/// A Unique instance ID for this challenge
		/// </summary>
public LeaderboardDataRequest_countryTimeLeaderboard SetChallengeInstanceId(string challengeInstanceId)
	{
		request.AddString("challengeInstanceId", challengeInstanceId);
		// Returning this lets calls chain, for example new
		// LeaderboardDataRequest_countryTimeLeaderboard().SetEntryCount(10).SetOffset(20). Each
		// call adds one key to the same request object.
		return this;
	}
	
		/// <summary>
		/// How many entries to return
		/// </summary>
public LeaderboardDataRequest_countryTimeLeaderboard SetEntryCount(long entryCount)
	{
		// Sent as a number with no range check here, so zero or negative counts go out exactly as
		// given.
		request.AddNumber("entryCount", entryCount);
		return this;
	}
	
		/// <summary>
		/// A list of friend IDs
		/// </summary>
public LeaderboardDataRequest_countryTimeLeaderboard SetFriendIds(System.Collections.Generic.List<string> friendIds)
	{
		// The list is handed to the request as is. Nothing here checks it for null, empty strings
		// or duplicates.
		request.AddStringList("friendIds", friendIds);
		return this;
	}
	
		/// <summary>
		/// Include the first N entries
		/// </summary>
public LeaderboardDataRequest_countryTimeLeaderboard SetIncludeFirst(long includeFirst)
	{
		// Pairs with First_countryTimeLeaderboard on the response, which reads the reply's first
		// key.
		request.AddNumber("includeFirst", includeFirst);
		return this;
	}
	
		/// <summary>
		/// Include the last N entries
		/// </summary>
public LeaderboardDataRequest_countryTimeLeaderboard SetIncludeLast(long includeLast)
	{
		// Pairs with Last_countryTimeLeaderboard on the response, which reads the reply's last
		// key.
		request.AddNumber("includeLast", includeLast);
		return this;
	}
	
		/// <summary>
		/// The offset into the set of leaderboards returned
		/// </summary>
public LeaderboardDataRequest_countryTimeLeaderboard SetOffset(long offset)
	{
		// Only the paged requests offer an offset. With an entry count of 10, offsets 0, 10 and 20
		// ask for consecutive blocks of ten.
		request.AddNumber("offset", offset);
		return this;
	}
	
		/// <summary>
		/// Whether to return social leaderboards
		/// </summary>
public LeaderboardDataRequest_countryTimeLeaderboard SetSocial(bool social)
	{
		// Leaving this unset sends no social key at all, because the constructor writes only the
		// short code.
		request.AddBoolean("social", social);
		return this;
	}
	
		/// <summary>
		/// Defines a list of team ids
		/// </summary>
public LeaderboardDataRequest_countryTimeLeaderboard SetTeamIds(System.Collections.Generic.List<string> teamIds)
	{
		// Team filters are sent as string lists. This setter and SetTeamTypes each write their own
		// key.
		request.AddStringList("teamIds", teamIds);
		return this;
	}
	
		/// <summary>
		/// A list of team types to include
		/// </summary>
public LeaderboardDataRequest_countryTimeLeaderboard SetTeamTypes(System.Collections.Generic.List<string> teamTypes)
	{
		request.AddStringList("teamTypes", teamTypes);
		return this;
	}
}
}
    

namespace GameSparks.Api.Requests
{
/// <summary>
/// Around-me form of the country time query. It shares its entry type with the paged form, but it
/// lacks SetOffset and SetChallengeInstanceId, so it cannot be paged by offset.
/// </summary>
public class AroundMeLeaderboardRequest_countryTimeLeaderboard : GSTypedRequest<AroundMeLeaderboardRequest_countryTimeLeaderboard,AroundMeLeaderboardResponse_countryTimeLeaderboard>
{
	public AroundMeLeaderboardRequest_countryTimeLeaderboard() : base("AroundMeLeaderboardRequest")
	{
		// Same short code as the paged request. The two forms read the same board and differ only
		// in the request type name passed to the base.
		request.AddString("leaderboardShortCode", "countryTimeLeaderboard");
	}
	
	/// <summary>
	/// Wraps the reply in the around-me response, whose lists hold the same entry type as the paged
	/// response.
	/// </summary>
	override protected GSTypedResponse BuildResponse(GSObject response)
	{
		return new AroundMeLeaderboardResponse_countryTimeLeaderboard(response);
	}
	
	
		/// <summary>
		/// How many entries to return
		/// </summary>
public AroundMeLeaderboardRequest_countryTimeLeaderboard SetEntryCount(long entryCount)
	{
		// As in the paged request, the count is sent without any check.
		request.AddNumber("entryCount", entryCount);
		return this;
	}
	
		/// <summary>
		/// A list of friend IDs
		/// </summary>
public AroundMeLeaderboardRequest_countryTimeLeaderboard SetFriendIds(System.Collections.Generic.List<string> friendIds)
	{
		request.AddStringList("friendIds", friendIds);
		return this;
	}
	
		/// <summary>
		/// Include the first N entries
		/// </summary>
public AroundMeLeaderboardRequest_countryTimeLeaderboard SetIncludeFirst(long includeFirst)
	{
		// Pairs with First_countryTimeLeaderboard on the around-me response.
		request.AddNumber("includeFirst", includeFirst);
		return this;
	}
	
		/// <summary>
		/// Include the last N entries
		/// </summary>
public AroundMeLeaderboardRequest_countryTimeLeaderboard SetIncludeLast(long includeLast)
	{
		// Pairs with Last_countryTimeLeaderboard on the around-me response.
		request.AddNumber("includeLast", includeLast);
		return this;
	}
	
		/// <summary>
		/// Whether to return social leaderboards
		/// </summary>
public AroundMeLeaderboardRequest_countryTimeLeaderboard SetSocial(bool social)
	{
		request.AddBoolean("social", social);
		return this;
	}
	
		/// <summary>
		/// Defines a list of team ids
		/// </summary>
public AroundMeLeaderboardRequest_countryTimeLeaderboard SetTeamIds(System.Collections.Generic.List<string> teamIds)
	{
		request.AddStringList("teamIds", teamIds);
		return this;
	}
	
		/// <summary>
		/// A list of team types to include
		/// </summary>
public AroundMeLeaderboardRequest_countryTimeLeaderboard SetTeamTypes(System.Collections.Generic.List<string> teamTypes)
	{
		request.AddStringList("teamTypes", teamTypes);
		return this;
	}
}
}
    
namespace GameSparks.Api.Responses
{
	/// <summary>
	/// One entry of the country time board. It inherits the standard entry fields from its base and
	/// reads the extra game fields below from the same data object. Every accessor reads by key on
	/// each access, and nothing is cached.
	/// </summary>
	public class _LeaderboardEntry_countryTimeLeaderboard : LeaderboardDataResponse._LeaderboardData
	{
		public _LeaderboardEntry_countryTimeLeaderboard(GSData data) : base(data){}
		public string game { 
			get{return response.GetString("game");} 
		}
		public string country { 
			get{return response.GetString("country");} 
		}
		public string level { 
			get{return response.GetString("level");} 
		}
		/// <summary>
		/// Nullable because GetNumber returns long?, so check HasValue before comparing or
		/// formatting lap times.
		/// </summary>
		public long? time { 
			get{return response.GetNumber("time");} 
		}
		/// <summary>
		/// Car tier also comes back as a nullable number, unlike level, which is read as a string.
		/// </summary>
		public long? carTier { 
			get{return response.GetNumber("carTier");} 
		}
		public string cognitoId { 
			get{return response.GetString("cognitoId");} 
		}
		/// <summary>
		/// The profile image location is returned as a plain string. Nothing here validates or
		/// loads it.
		/// </summary>
		public string gpImgUrl { 
			get{return response.GetString("gpImgUrl");} 
		}

}
/// <summary>
/// Paged reply for the country time board. Each of its three properties maps one list of the reply
/// into _LeaderboardEntry_countryTimeLeaderboard items.
/// </summary>
public class LeaderboardDataResponse_countryTimeLeaderboard : LeaderboardDataResponse
{
	public LeaderboardDataResponse_countryTimeLeaderboard (GSData data) : base(data)
	{
	}

			/// <summary>
			/// Main page of entries, built as a new enumerable on each read.
			/// </summary>
			public GSEnumerable<_LeaderboardEntry_countryTimeLeaderboard> Data_countryTimeLeaderboard{
			get{
				return new GSEnumerable<_LeaderboardEntry_countryTimeLeaderboard>((response.GetObjectList("data")) as System.Collections.Generic.List<object>, (data) => {
						return new _LeaderboardEntry_countryTimeLeaderboard(data);
					});
			}
		}
	
			/// <summary>
			/// The first-N block that SetIncludeFirst on the paged request asks for.
			/// </summary>
			public GSEnumerable<_LeaderboardEntry_countryTimeLeaderboard> First_countryTimeLeaderboard{
			get{
				return new GSEnumerable<_LeaderboardEntry_countryTimeLeaderboard>((response.GetObjectList("first")) as System.Collections.Generic.List<object>, (data) => {
						return new _LeaderboardEntry_countryTimeLeaderboard(data);
					});
			}
		}
	
			/// <summary>
			/// The last-N block that SetIncludeLast asks for.
			/// </summary>
			public GSEnumerable<_LeaderboardEntry_countryTimeLeaderboard> Last_countryTimeLeaderboard{
			get{
				return new GSEnumerable<_LeaderboardEntry_countryTimeLeaderboard>((response.GetObjectList("last")) as System.Collections.Generic.List<object>, (data) => {
						return new _LeaderboardEntry_countryTimeLeaderboard(data);
					});
			}
		}
}
/// <summary>
/// Around-me reply for the country time board. Its property names match the paged response, so code
/// reading entries can move between the two mostly by changing the declared type.
/// </summary>
public class AroundMeLeaderboardResponse_countryTimeLeaderboard : AroundMeLeaderboardResponse
{
	public AroundMeLeaderboardResponse_countryTimeLeaderboard (GameSparks.Core.GSData data) : base(data)
	{
	}

			/// <summary>
			/// Same mapping as the paged reply, applied to this reply's data key.
			/// </summary>
			public GSEnumerable<_LeaderboardEntry_countryTimeLeaderboard> Data_countryTimeLeaderboard{
			get{
				return new GSEnumerable<_LeaderboardEntry_countryTimeLeaderboard>((response.GetObjectList("data")) as System.Collections.Generic.List<object>, (data) => {
						return new _LeaderboardEntry_countryTimeLeaderboard(data);
					});
			}
		}
	
			public GSEnumerable<_LeaderboardEntry_countryTimeLeaderboard> First_countryTimeLeaderboard{
			get{
				return new GSEnumerable<_LeaderboardEntry_countryTimeLeaderboard>((response.GetObjectList("first")) as System.Collections.Generic.List<object>, (data) => {
						return new _LeaderboardEntry_countryTimeLeaderboard(data);
					});
			}
		}
	
			public GSEnumerable<_LeaderboardEntry_countryTimeLeaderboard> Last_countryTimeLeaderboard{
			get{
				return new GSEnumerable<_LeaderboardEntry_countryTimeLeaderboard>((response.GetObjectList("last")) as System.Collections.Generic.List<object>, (data) => {
						return new _LeaderboardEntry_countryTimeLeaderboard(data);
					});
			}
		}
}
}

namespace GameSparks.Api.Requests
{
/// <summary>
/// Paged query for the per-level time board. It is built like the country form, but its entries
/// carry no country field.
/// </summary>
public class LeaderboardDataRequest_levelTimeLeaderboard : GSTypedRequest<LeaderboardDataRequest_levelTimeLeaderboard,LeaderboardDataResponse_levelTimeLeaderboard>
{
	public LeaderboardDataRequest_levelTimeLeaderboard() : base("LeaderboardDataRequest")
	{
		// Fixes this request to the per-level board. The around-me request below uses the same
		// short code.
		request.AddString("leaderboardShortCode", "levelTimeLeaderboard");
	}
	
	/// <summary>
	/// Must return the level-time response so that callers receive Data_levelTimeLeaderboard and
	/// its sibling properties.
	/// </summary>
	override protected GSTypedResponse BuildResponse(GSObject response)
	{
		return new LeaderboardDataResponse_levelTimeLeaderboard(response);
	}
	
	
		/// <summary>
		/// A Unique instance ID for this challenge
		/// </summary>
public LeaderboardDataRequest_levelTimeLeaderboard SetChallengeInstanceId(string challengeInstanceId)
	{
		request.AddString("challengeInstanceId", challengeInstanceId);
		return this;
	}
	
		/// <summary>
		/// How many entries to return
		/// </summary>
public LeaderboardDataRequest_levelTimeLeaderboard SetEntryCount(long entryCount)
	{
		// The count goes out unchecked, as in the other requests.
		request.AddNumber("entryCount", entryCount);
		return this;
	}
	
		/// <summary>
		/// A list of friend IDs
		/// </summary>
public LeaderboardDataRequest_levelTimeLeaderboard SetFriendIds(System.Collections.Generic.List<string> friendIds)
	{
		request.AddStringList("friendIds", friendIds);
		return this;
	}
	
		/// <summary>
		/// Include the first N entries
		/// </summary>
public LeaderboardDataRequest_levelTimeLeaderboard SetIncludeFirst(long includeFirst)
	{
		request.AddNumber("includeFirst", includeFirst);
		return this;
	}
	
		/// <summary>
		/// Include the last N entries
		/// </summary>
public LeaderboardDataRequest_levelTimeLeaderboard SetIncludeLast(long includeLast)
	{
		request.AddNumber("includeLast", includeLast);
		return this;
	}
	
		/// <summary>
		/// The offset into the set of leaderboards returned
		/// </summary>
public LeaderboardDataRequest_levelTimeLeaderboard SetOffset(long offset)
	{
		// Offset into this board. Nothing here keeps it non-negative.
		request.AddNumber("offset", offset);
		return this;
	}
	
		/// <summary>
		/// Whether to return social leaderboards
		/// </summary>
public LeaderboardDataRequest_levelTimeLeaderboard SetSocial(bool social)
	{
		request.AddBoolean("social", social);
		return this;
	}
	
		/// <summary>
		/// Defines a list of team ids
		/// </summary>
public LeaderboardDataRequest_levelTimeLeaderboard SetTeamIds(System.Collections.Generic.List<string> teamIds)
	{
		request.AddStringList("teamIds", teamIds);
		return this;
	}
	
		/// <summary>
		/// A list of team types to include
		/// </summary>
public LeaderboardDataRequest_levelTimeLeaderboard SetTeamTypes(System.Collections.Generic.List<string> teamTypes)
	{
		request.AddStringList("teamTypes", teamTypes);
		return this;
	}
}
}
    

namespace GameSparks.Api.Requests
{
/// <summary>
/// Around-me query for the per-level board. Like the other around-me requests, it has no offset or
/// challenge instance setter.
/// </summary>
public class AroundMeLeaderboardRequest_levelTimeLeaderboard : GSTypedRequest<AroundMeLeaderboardRequest_levelTimeLeaderboard,AroundMeLeaderboardResponse_levelTimeLeaderboard>
{
	public AroundMeLeaderboardRequest_levelTimeLeaderboard() : base("AroundMeLeaderboardRequest")
	{
		// Same short code as the paged per-level request. Only the request type name passed to the
		// base differs.
		request.AddString("leaderboardShortCode", "levelTimeLeaderboard");
	}
	
	/// <summary>
	/// Produces the around-me level response, whose lists use
	/// _LeaderboardEntry_levelTimeLeaderboard.
	/// </summary>
	override protected GSTypedResponse BuildResponse(GSObject response)
	{
		return new AroundMeLeaderboardResponse_levelTimeLeaderboard(response);
	}
	
	
		/// <summary>
		/// How many entries to return
		/// </summary>
public AroundMeLeaderboardRequest_levelTimeLeaderboard SetEntryCount(long entryCount)
	{
		request.AddNumber("entryCount", entryCount);
		return this;
	}
	
		/// <summary>
		/// A list of friend IDs
		/// </summary>
public AroundMeLeaderboardRequest_levelTimeLeaderboard SetFriendIds(System.Collections.Generic.List<string> friendIds)
	{
		request.AddStringList("friendIds", friendIds);
		return this;
	}
	
		/// <summary>
		/// Include the first N entries
		/// </summary>
public AroundMeLeaderboardRequest_levelTimeLeaderboard SetIncludeFirst(long includeFirst)
	{
		request.AddNumber("includeFirst", includeFirst);
		return this;
	}
	
		/// <summary>
		/// Include the last N entries
		/// </summary>
public AroundMeLeaderboardRequest_levelTimeLeaderboard SetIncludeLast(long includeLast)
	{
		request.AddNumber("includeLast", includeLast);
		return this;
	}
	
		/// <summary>
		/// Whether to return social leaderboards
		/// </summary>
public AroundMeLeaderboardRequest_levelTimeLeaderboard SetSocial(bool social)
	{
		request.AddBoolean("social", social);
		return this;
	}
	
		/// <summary>
		/// Defines a list of team ids
		/// </summary>
public AroundMeLeaderboardRequest_levelTimeLeaderboard SetTeamIds(System.Collections.Generic.List<string> teamIds)
	{
		request.AddStringList("teamIds", teamIds);
		return this;
	}
	
		/// <summary>
		/// A list of team types to include
		/// </summary>
public AroundMeLeaderboardRequest_levelTimeLeaderboard SetTeamTypes(System.Collections.Generic.List<string> teamTypes)
	{
		request.AddStringList("teamTypes", teamTypes);
		return this;
	}
}
}
    namespace GameSparks.Api.Responses
{
	/// <summary>
	/// Per-level entry. It has the same fields as the country entry except that there is no country
	/// accessor, so callers needing the country must read another board.
	/// </summary>
	public class _LeaderboardEntry_levelTimeLeaderboard : LeaderboardDataResponse._LeaderboardData
	{
		public _LeaderboardEntry_levelTimeLeaderboard(GSData data) : base(data){}
		public string game { 
			get{return response.GetString("game");} 
		}
		public string level { 
			get{return response.GetString("level");} 
		}
		/// <summary>
		/// Field order differs from the other entry classes, but each accessor reads by key, so the
		/// order has no effect.
		/// </summary>
		public long? carTier { 
			get{return response.GetNumber("carTier");} 
		}
		/// <summary>
		/// Nullable lap time, since GetNumber returns long?. Check HasValue before using it.
		/// </summary>
		public long? time { 
			get{return response.GetNumber("time");} 
		}
		public string cognitoId { 
			get{return response.GetString("cognitoId");} 
		}
		public string gpImgUrl { 
			get{return response.GetString("gpImgUrl");} 
		}

}
/// <summary>
/// Paged reply for the per-level board, mapping the data, first and last lists into per-level
/// entries.
/// </summary>
public class LeaderboardDataResponse_levelTimeLeaderboard : LeaderboardDataResponse
{
	public LeaderboardDataResponse_levelTimeLeaderboard (GSData data) : base(data)
	{
	}

			/// <summary>
			/// Rebuilt on every read from the reply's data key.
			/// </summary>
			public GSEnumerable<_LeaderboardEntry_levelTimeLeaderboard> Data_levelTimeLeaderboard{
			get{
				return new GSEnumerable<_LeaderboardEntry_levelTimeLeaderboard>((response.GetObjectList("data")) as System.Collections.Generic.List<object>, (data) => {
						return new _LeaderboardEntry_levelTimeLeaderboard(data);
					});
			}
		}
	
			/// <summary>
			/// The block that SetIncludeFirst on the per-level request asks for.
			/// </summary>
			public GSEnumerable<_LeaderboardEntry_levelTimeLeaderboard> First_levelTimeLeaderboard{
			get{
				return new GSEnumerable<_LeaderboardEntry_levelTimeLeaderboard>((response.GetObjectList("first")) as System.Collections.Generic.List<object>, (data) => {
						return new _LeaderboardEntry_levelTimeLeaderboard(data);
					});
			}
		}
	
			/// <summary>
			/// The block that SetIncludeLast on the per-level request asks for.
			/// </summary>
			public GSEnumerable<_LeaderboardEntry_levelTimeLeaderboard> Last_levelTimeLeaderboard{
			get{
				return new GSEnumerable<_LeaderboardEntry_levelTimeLeaderboard>((response.GetObjectList("last")) as System.Collections.Generic.List<object>, (data) => {
						return new _LeaderboardEntry_levelTimeLeaderboard(data);
					});
			}
		}
}
/// <summary>
/// Around-me reply for the per-level board. It uses the same entry type and property names as the
/// paged reply.
/// </summary>
public class AroundMeLeaderboardResponse_levelTimeLeaderboard : AroundMeLeaderboardResponse
{
	public AroundMeLeaderboardResponse_levelTimeLeaderboard (GameSparks.Core.GSData data) : base(data)
	{
	}

			/// <summary>
			/// Each element of the data list becomes one per-level entry wrapper.
			/// </summary>
			public GSEnumerable<_LeaderboardEntry_levelTimeLeaderboard> Data_levelTimeLeaderboard{
			get{
				return new GSEnumerable<_LeaderboardEntry_levelTimeLeaderboard>((response.GetObjectList("data")) as System.Collections.Generic.List<object>, (data) => {
						return new _LeaderboardEntry_levelTimeLeaderboard(data);
					});
			}
		}
	
			public GSEnumerable<_LeaderboardEntry_levelTimeLeaderboard> First_levelTimeLeaderboard{
			get{
				return new GSEnumerable<_LeaderboardEntry_levelTimeLeaderboard>((response.GetObjectList("first")) as System.Collections.Generic.List<object>, (data) => {
						return new _LeaderboardEntry_levelTimeLeaderboard(data);
					});
			}
		}
	
			public GSEnumerable<_LeaderboardEntry_levelTimeLeaderboard> Last_levelTimeLeaderboard{
			get{
				return new GSEnumerable<_LeaderboardEntry_levelTimeLeaderboard>((response.GetObjectList("last")) as System.Collections.Generic.List<object>, (data) => {
						return new _LeaderboardEntry_levelTimeLeaderboard(data);
					});
			}
		}
}
}

namespace GameSparks.Api.Requests
{
/// <summary>
/// Paged query for the overall time board. Its entry type exposes both level and country, so one
/// list can show both for each player.
/// </summary>
public class LeaderboardDataRequest_timeLeaderboard : GSTypedRequest<LeaderboardDataRequest_timeLeaderboard,LeaderboardDataResponse_timeLeaderboard>
{
	public LeaderboardDataRequest_timeLeaderboard() : base("LeaderboardDataRequest")
	{
		// Binds every instance to the overall time board.
		request.AddString("leaderboardShortCode", "timeLeaderboard");
	}
	
	/// <summary>
	/// Wraps the reply in LeaderboardDataResponse_timeLeaderboard, matching the second generic
	/// argument.
	/// </summary>
	override protected GSTypedResponse BuildResponse(GSObject response)
	{
		return new LeaderboardDataResponse_timeLeaderboard(response);
	}
	
	
		/// <summary>
		/// A Unique instance ID for this challenge
		/// </summary>
public LeaderboardDataRequest_timeLeaderboard SetChallengeInstanceId(string challengeInstanceId)
	{
		request.AddString("challengeInstanceId", challengeInstanceId);
		return this;
	}
	
		/// <summary>
		/// How many entries to return
		/// </summary>
public LeaderboardDataRequest_timeLeaderboard SetEntryCount(long entryCount)
	{
		request.AddNumber("entryCount", entryCount);
		return this;
	}
	
		/// <summary>
		/// A list of friend IDs
		/// </summary>
public LeaderboardDataRequest_timeLeaderboard SetFriendIds(System.Collections.Generic.List<string> friendIds)
	{
		request.AddStringList("friendIds", friendIds);
		return this;
	}
	
		/// <summary>
		/// Include the first N entries
		/// </summary>
public LeaderboardDataRequest_timeLeaderboard SetIncludeFirst(long includeFirst)
	{
		request.AddNumber("includeFirst", includeFirst);
		return this;
	}
	
		/// <summary>
		/// Include the last N entries
		/// </summary>
public LeaderboardDataRequest_timeLeaderboard SetIncludeLast(long includeLast)
	{
		request.AddNumber("includeLast", includeLast);
		return this;
	}
	
		/// <summary>
		/// The offset into the set of leaderboards returned
		/// </summary>
public LeaderboardDataRequest_timeLeaderboard SetOffset(long offset)
	{
		// As on the other paged requests, an offset paired with an entry count selects a block
		// further down the board.
		request.AddNumber("offset", offset);
		return this;
	}
	
		/// <summary>
		/// Whether to return social leaderboards
		/// </summary>
public LeaderboardDataRequest_timeLeaderboard SetSocial(bool social)
	{
		request.AddBoolean("social", social);
		return this;
	}
	
		/// <summary>
		/// Defines a list of team ids
		/// </summary>
public LeaderboardDataRequest_timeLeaderboard SetTeamIds(System.Collections.Generic.List<string> teamIds)
	{
		request.AddStringList("teamIds", teamIds);
		return this;
	}
	
		/// <summary>
		/// A list of team types to include
		/// </summary>
public LeaderboardDataRequest_timeLeaderboard SetTeamTypes(System.Collections.Generic.List<string> teamTypes)
	{
		request.AddStringList("teamTypes", teamTypes);
		return this;
	}
}
}
    

namespace GameSparks.Api.Requests
{
/// <summary>
/// Around-me query for the overall time board. It has no offset or challenge instance setter.
/// </summary>
public class AroundMeLeaderboardRequest_timeLeaderboard : GSTypedRequest<AroundMeLeaderboardRequest_timeLeaderboard,AroundMeLeaderboardResponse_timeLeaderboard>
{
	public AroundMeLeaderboardRequest_timeLeaderboard() : base("AroundMeLeaderboardRequest")
	{
		// Same short code as the paged overall request.
		request.AddString("leaderboardShortCode", "timeLeaderboard");
	}
	
	/// <summary>
	/// Produces the around-me overall response.
	/// </summary>
	override protected GSTypedResponse BuildResponse(GSObject response)
	{
		return new AroundMeLeaderboardResponse_timeLeaderboard(response);
	}
	
	
		/// <summary>
		/// How many entries to return
		/// </summary>
public AroundMeLeaderboardRequest_timeLeaderboard SetEntryCount(long entryCount)
	{
		request.AddNumber("entryCount", entryCount);
		return this;
	}
	
		/// <summary>
		/// A list of friend IDs
		/// </summary>
public AroundMeLeaderboardRequest_timeLeaderboard SetFriendIds(System.Collections.Generic.List<string> friendIds)
	{
		request.AddStringList("friendIds", friendIds);
		return this;
	}
	
		/// <summary>
		/// Include the first N entries
		/// </summary>
public AroundMeLeaderboardRequest_timeLeaderboard SetIncludeFirst(long includeFirst)
	{
		request.AddNumber("includeFirst", includeFirst);
		return this;
	}
	
		/// <summary>
		/// Include the last N entries
		/// </summary>
public AroundMeLeaderboardRequest_timeLeaderboard SetIncludeLast(long includeLast)
	{
		request.AddNumber("includeLast", includeLast);
		return this;
	}
	
		/// <summary>
		/// Whether to return social leaderboards
		/// </summary>
public AroundMeLeaderboardRequest_timeLeaderboard SetSocial(bool social)
	{
		request.AddBoolean("social", social);
		return this;
	}
	
		/// <summary>
		/// Defines a list of team ids
		/// </summary>
public AroundMeLeaderboardRequest_timeLeaderboard SetTeamIds(System.Collections.Generic.List<string> teamIds)
	{
		request.AddStringList("teamIds", teamIds);
		return this;
	}
	
		/// <summary>
		/// A list of team types to include
		/// </summary>
public AroundMeLeaderboardRequest_timeLeaderboard SetTeamTypes(System.Collections.Generic.List<string> teamTypes)
	{
		request.AddStringList("teamTypes", teamTypes);
		return this;
	}
}
}
    namespace GameSparks.Api.Responses
{
	/// <summary>
	/// Entry of the overall time board. Unlike the per-level entry, it also reads a country field.
	/// </summary>
	public class _LeaderboardEntry_timeLeaderboard : LeaderboardDataResponse._LeaderboardData
	{
		public _LeaderboardEntry_timeLeaderboard(GSData data) : base(data){}
		public string game { 
			get{return response.GetString("game");} 
		}
		public string level { 
			get{return response.GetString("level");} 
		}
		/// <summary>
		/// Nullable lap time, so check HasValue before arithmetic.
		/// </summary>
		public long? time { 
			get{return response.GetNumber("time");} 
		}
		/// <summary>
		/// Read as a string by key. Nothing here normalises its format.
		/// </summary>
		public string country { 
			get{return response.GetString("country");} 
		}
		public long? carTier { 
			get{return response.GetNumber("carTier");} 
		}
		public string cognitoId { 
			get{return response.GetString("cognitoId");} 
		}
		public string gpImgUrl { 
			get{return response.GetString("gpImgUrl");} 
		}

}
/// <summary>
/// Paged reply for the overall board, with the same three list properties as the other paged
/// replies.
/// </summary>
public class LeaderboardDataResponse_timeLeaderboard : LeaderboardDataResponse
{
	public LeaderboardDataResponse_timeLeaderboard (GSData data) : base(data)
	{
	}

			/// <summary>
			/// Main entries, rebuilt on every read.
			/// </summary>
			public GSEnumerable<_LeaderboardEntry_timeLeaderboard> Data_timeLeaderboard{
			get{
				return new GSEnumerable<_LeaderboardEntry_timeLeaderboard>((response.GetObjectList("data")) as System.Collections.Generic.List<object>, (data) => {
						return new _LeaderboardEntry_timeLeaderboard(data);
					});
			}
		}
	
			/// <summary>
			/// The block that SetIncludeFirst on the overall request asks for.
			/// </summary>
			public GSEnumerable<_LeaderboardEntry_timeLeaderboard> First_timeLeaderboard{
			get{
				return new GSEnumerable<_LeaderboardEntry_timeLeaderboard>((response.GetObjectList("first")) as System.Collections.Generic.List<object>, (data) => {
						return new _LeaderboardEntry_timeLeaderboard(data);
					});
			}
		}
	
			/// <summary>
			/// The block that SetIncludeLast on the overall request asks for.
			/// </summary>
			public GSEnumerable<_LeaderboardEntry_timeLeaderboard> Last_timeLeaderboard{
			get{
				return new GSEnumerable<_LeaderboardEntry_timeLeaderboard>((response.GetObjectList("last")) as System.Collections.Generic.List<object>, (data) => {
						return new _LeaderboardEntry_timeLeaderboard(data);
					});
			}
		}
}
}
