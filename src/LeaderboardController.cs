/*
 * Queries and posts level times against GameSparks leaderboards, turning each response into a
 * LeaderboardRow sequence for a caller callback. World, country and around-me queries first pass
 * through _GetCount, which consults or refreshes a per-short-code entry-count cache and
 * short-circuits to an empty result when a board has no entries. Around-me queries fall back to
 * the plain top-of-board query when the server reports no entry for the player. Row responses are
 * funneled into onLeaderboardResponse, which swaps errors for an empty sequence before rows are
 * converted.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using GameSparks.Core;
using System.Linq;

public class LeaderboardController : Singleton<LeaderboardController> {

	private LeaderboardController()
	{
		_LeaderboardCounts = new Dictionary<string, int>();
	}

	/// <summary>
	/// Entry count used when a query passes no entryCount, and the bound below which a cached count
	/// is trusted.
	/// </summary>
	private readonly int DEFAULT_ENTRYCOUNT = 10;

	/// <summary>
	/// Maps a leaderboard short code to its last known entry count; filled by _GetCount from the
	/// server and by SetCount after friend queries.
	/// </summary>
	private Dictionary<string, int> _LeaderboardCounts;

	#region Post
	public void PostTime(string levelId, int carTier, long time, Action<bool> successCallback)
	{
		LogEventRequest_postTime request = new LogEventRequest_postTime()
			.Set_cognitoId(AWSBridge.userId())
			.Set_game(Config.GAMENAME)
			.Set_country(SocialHelper.getInstance().Country)
			.Set_level(levelId)
			.Set_carTier(carTier)
			.Set_time(time);
		// The profile image URL is attached only when the Google Play helper reports a login.
		if (Singleton<SMGooglePlay>.Instance.IsLoggedIn()) {
			request.Set_gpImgUrl(Singleton<SMGooglePlay>.Instance.ProfileImageURL(200));
		}

		request.Send((response) => {
			// Reports true when the response has no errors; no other response data reaches the
			// caller.
			successCallback(!response.HasErrors);
		});
	}
	#endregion

	#region Leaderboard Cache
	public string GetShortCode(string levelId, bool byCountry, bool isFriends)
	{
		// Country boards add the player's country to the code; for other boards the null country
		// is left out of the code.
		return SMLevelTimeLeaderboard.GetShortCode(byCountry ? SMLevelTimeLeaderboard.COUNTRY_LEADERBOARD_NAME : SMLevelTimeLeaderboard.MAIN_LEADERBOARD_NAME,
		                                           Config.GAMENAME,
		                                           levelId,
		                                           byCountry ? SocialHelper.getInstance().Country : null,
		                                           isFriends);
	}

	public int GetCount(string levelId, bool byCountry, bool isFriends)
	{
		string lboardShortcode = GetShortCode(levelId, byCountry, isFriends);

		int count = 0;
		// Unknown short codes yield 0, the same as a board known to be empty.
		_LeaderboardCounts.TryGetValue(lboardShortcode, out count);
		return count;
	}

	public void SetCount(string levelId, int count, bool byCountry, bool isFriends)
	{
		// Keeps the larger of cached and new count, so a smaller or error-time 0 never lowers it:
		// cached 7, new 3 stays 7.
		_LeaderboardCounts[GetShortCode(levelId, byCountry, isFriends)] = Math.Max(GetCount(levelId, byCountry, isFriends), count);
	}

	private void _GetCount(string levelId, bool byCountry, bool isFriends, Action<IEnumerable<LeaderboardRow>> emptyCallback, Action callback)
	{
		string lboardShortcode = GetShortCode(levelId, byCountry, isFriends);

		// A cached count from 1 to 9 is trusted and the query runs at once; a missing, zero or
		// 10-plus count triggers a fresh server count. For example, a cached 4 calls callback
		// directly, while a cached 10 asks again.
		if (_LeaderboardCounts.ContainsKey(lboardShortcode) && 0 < _LeaderboardCounts[lboardShortcode] && _LeaderboardCounts[lboardShortcode] < DEFAULT_ENTRYCOUNT) {

			callback();

		} else {

			// The server count is always taken from the non-friends board and stored under that
			// code, even when isFriends was true.
			lboardShortcode = GetShortCode(levelId, byCountry, false);

			new LogEventRequest_getLeaderboardCount()
				.Set_leaderboardShortCode(lboardShortcode)
				.Send((LogEventResponse response) => {
					int count = 0;
					// A failed count request leaves count at 0, which is then treated as an empty
					// board.
					if (!response.HasErrors) {
						count = response.BaseData.GetObject("scriptData").GetInt("entryCount").Value;
					}

					_LeaderboardCounts[lboardShortcode] = count;

					if (count == 0) {
						// An empty board skips the row query and gives the caller an empty
						// sequence through emptyCallback instead of callback.
						emptyCallback(Enumerable.Empty<LeaderboardRow>());
					} else {
						callback();
					}
				});
		}

	}
	#endregion

	#region World
	public void WorldLeaderboardQuery(string levelId, Action<IEnumerable<LeaderboardRow>> callback, int offset = 0, int? entryCount = null) {

		_GetCount(levelId, false, false, callback, () => {

			new SMLeaderboardDataRequest_timeLeaderboard()
				.SetGameName(Config.GAMENAME)
				.SetLevelId(levelId)
				.SetEntryCount(entryCount ?? DEFAULT_ENTRYCOUNT)
				.SetOffset(offset)
				.Send((LeaderboardDataResponse_timeLeaderboard leadResponse) => {
					onLeaderboardResponse(leadResponse.LeaderboardShortCode, leadResponse.HasErrors, leadResponse.Errors, leadResponse.Data, callback);
				});

			});

	}
	#endregion

	#region Social
	public void FriendLeaderboardQuery(string levelId, Action<IEnumerable<LeaderboardRow>> callback, int offset = 0, int? entryCount = null) {

		// Skips _GetCount and always asks for 200 social rows from offset, ignoring entryCount;
		// the number of rows returned is recorded under the friends short code.
		new SMLeaderboardDataRequest_timeLeaderboard()
			.SetGameName(Config.GAMENAME)
			.SetLevelId(levelId)
			.SetEntryCount(200)
			.SetOffset(offset)
			.SetSocial(true)
			.Send((LeaderboardDataResponse_timeLeaderboard leadResponse) => {
				SetCount(levelId, leadResponse.HasErrors ? 0 : leadResponse.Data.Count(), false, true);

				onLeaderboardResponse(leadResponse.LeaderboardShortCode, leadResponse.HasErrors, leadResponse.Errors, leadResponse.Data, callback);
			});
	}
	#endregion

	#region Country
	public void CountryLeaderboardQuery(string levelId, Action<IEnumerable<LeaderboardRow>> callback, int offset = 0, int? entryCount = null) {

		_GetCount(levelId, true, false, callback, () => {

			new SMLeaderboardDataRequest_countryTimeLeaderboard()
				.SetGameName(Config.GAMENAME)
				.SetCountryId(SocialHelper.getInstance().Country)
				.SetLevelId(levelId)
				.SetEntryCount(entryCount ?? DEFAULT_ENTRYCOUNT)
				.SetOffset(offset)
				.Send((LeaderboardDataResponse_countryTimeLeaderboard leadResponse) => {
					onLeaderboardResponse(leadResponse.LeaderboardShortCode, leadResponse.HasErrors, leadResponse.Errors, leadResponse.Data, callback);
				});
			});
	}
	#endregion

	#region AroundMe
	public delegate void AroundMe(string levelId, Action<IEnumerable<LeaderboardRow>> callback, int? entryCount = null);
	/// <summary>
	/// StraightUp matches the World and Country query signatures so they can serve as the fallback
	/// when the player has no around-me entry.
	/// </summary>
	public delegate void StraightUp(string levelId, Action<IEnumerable<LeaderboardRow>> callback, int offset = 0, int? entryCount = null);

	public void AroundMeLeaderboardQuery(string levelId, Action<IEnumerable<LeaderboardRow>> callback, int? entryCount = null) {

		_GetCount(levelId, false, false, callback, () => {

			new SMAroundMeLeaderboardRequest_timeLeaderboard()
				.SetGameName(Config.GAMENAME)
				.SetLevelId(levelId)
				.SetEntryCount(entryCount ?? DEFAULT_ENTRYCOUNT)
				.Send((AroundMeLeaderboardResponse_timeLeaderboard leadResponse) => {
					// With no entry for the player, the world top rows are loaded from offset 0
					// instead.
					onAroundMeLeaderboardResponse(leadResponse.LeaderboardShortCode, leadResponse.HasErrors, leadResponse.Errors, leadResponse.Data, WorldLeaderboardQuery, callback, levelId, entryCount);
				});
			});
	}

	public void AroundMeCountryLeaderboardQuery(string levelId, Action<IEnumerable<LeaderboardRow>> callback, int? entryCount = null) {

		_GetCount(levelId, true, false, callback, () => {

			new SMAroundMeLeaderboardRequest_countryTimeLeaderboard()
				.SetGameName(Config.GAMENAME)
				.SetCountryId(SocialHelper.getInstance().Country)
				.SetLevelId(levelId)
				.SetEntryCount(entryCount ?? DEFAULT_ENTRYCOUNT)
				.Send((AroundMeLeaderboardResponse_countryTimeLeaderboard leadResponse) => {
					onAroundMeLeaderboardResponse(leadResponse.LeaderboardShortCode, leadResponse.HasErrors, leadResponse.Errors, leadResponse.Data, CountryLeaderboardQuery, callback, levelId, entryCount);
				});
			});
	}

	public void AroundMeFriendLeaderboardQuery(string levelId, Action<IEnumerable<LeaderboardRow>> callback, int? entryCount = null) {

		// Checks the friends count, requests 200 social rows around the player and records their
		// number; unlike the other around-me queries it has no fallback for a missing entry.
		_GetCount(levelId, false, true, callback, () => {

			new SMAroundMeLeaderboardRequest_timeLeaderboard()
				.SetGameName(Config.GAMENAME)
				.SetLevelId(levelId)
				.SetEntryCount(200)
				.SetSocial(true)
				.Send((AroundMeLeaderboardResponse_timeLeaderboard leadResponse) => {
					SetCount(levelId, leadResponse.HasErrors ? 0 : leadResponse.Data.Count(), false, true);

					onLeaderboardResponse(leadResponse.LeaderboardShortCode, leadResponse.HasErrors, leadResponse.Errors, leadResponse.Data, callback);
				});
			});
	}

	private void onAroundMeLeaderboardResponse(string lboardShortcode, bool hasErrors, GSData errors, IEnumerable<AroundMeLeaderboardResponse._LeaderboardData> data, StraightUp onErrorCall, Action<IEnumerable<LeaderboardRow>> callback, string levelId, int? entryCount = null) {
		// Only this exact error JSON triggers the fallback; any other error goes through
		// onLeaderboardResponse and yields an empty sequence.
		if (hasErrors && "{\"leaderboardShortCode\":\"NO_ENTRY\"}" == errors.JSON) {
			onErrorCall(levelId, callback, 0, entryCount);
		} else {
			onLeaderboardResponse<AroundMeLeaderboardResponse._LeaderboardData>(lboardShortcode, hasErrors, errors, data, callback);
		}
	}
	#endregion

	#region Time To
	public void AroundTimeLeaderboardQuery(string levelId, float time, Action<IEnumerable<LeaderboardRow>> callback, int? entryCount = null) {
		string lboardShortcode = GetShortCode(levelId, false, false);
		
		_GetCount(levelId, false, true, callback, () => {
			new LogEventRequest_aroundTime()
				.Set_leaderboardShortCode(lboardShortcode)
				.Set_time(Singleton<LeaderboardController>.Instance.convertTimeToLBTime(time))
				.Set_count(entryCount ?? DEFAULT_ENTRYCOUNT)
				.Set_cognitoId(AWSBridge.userId())
				.Send((LogEventResponse leadResponse) => {
					onAroundTimeResponse(lboardShortcode, leadResponse, callback);
				});
			});
	}

	public void AroundTimeCountryLeaderboardQuery(string levelId, float time, Action<IEnumerable<LeaderboardRow>> callback, int? entryCount = null) {
		string lboardShortcode = GetShortCode(levelId, true, false);

		_GetCount(levelId, true, false, callback, () => {
			new LogEventRequest_aroundTime()
				.Set_leaderboardShortCode(lboardShortcode)
				.Set_time(Singleton<LeaderboardController>.Instance.convertTimeToLBTime(time))
				.Set_count(entryCount ?? DEFAULT_ENTRYCOUNT)
				.Set_cognitoId(AWSBridge.userId())
				.Send((LogEventResponse leadResponse) => {
					onAroundTimeResponse(lboardShortcode, leadResponse, callback);
				});
			});
	}
	
	private void onAroundTimeResponse(string lboardShortcode, LogEventResponse response, Action<IEnumerable<LeaderboardRow>> callback) {
		IEnumerable<LeaderboardDataResponse._LeaderboardData> data = null; 
		if (!response.HasErrors) {
			// Expects ScriptData to hold a list under "data" whose items are dictionaries, each
			// wrapped in GSData to reuse the standard row type; on error data stays null.
			data = ((List<object>)((IDictionary<string, object>)response.ScriptData.BaseData)["data"])
				.Select(o => new LeaderboardDataResponse._LeaderboardData(new GSData(o as Dictionary<string, object>)));
		}

		onLeaderboardResponse(lboardShortcode, response.HasErrors, response.Errors, data, callback);
	}
	#endregion

	private void onLeaderboardResponse<T>(string lboardShortcode, bool hasErrors, GSData errors, IEnumerable<T> data, Action<IEnumerable<LeaderboardRow>> callback) {
		if (hasErrors) {

			// An error response reaches the callback as an empty sequence rather than null or
			// partial data.
			data = Enumerable.Empty<T>();
		}

		onLeaderboardDataLoaded(lboardShortcode, data, callback);
	}

	private void onLeaderboardDataLoaded<T>(string lboardShortcode, IEnumerable<T> data, Action<IEnumerable<LeaderboardRow>> callback) {
		// T picks the conversion: around-me rows and standard rows are each cast through
		// SMUtils.ConvertValue to their own type before LeaderboardRow.FromRow.
		Boolean aroundMeType = (typeof(AroundMeLeaderboardResponse._LeaderboardData) == typeof(T));

		// Select is deferred, so rows are converted only when the callback enumerates results, and
		// again on each enumeration.
		IEnumerable<LeaderboardRow> results = data.Select(_row => {
			if (aroundMeType) {
				return LeaderboardRow.FromRow(SMUtils.ConvertValue<AroundMeLeaderboardResponse._LeaderboardData>(_row));
			} else {
				return LeaderboardRow.FromRow(SMUtils.ConvertValue<LeaderboardDataResponse._LeaderboardData>(_row));
			}
		});

		callback(results);
	}

	#region Time Conversions
	public long convertTimeToLBTime(float time) {
		// Multiplies by 1000 and truncates toward zero: 12.3456f becomes 12345.
		return (long)(time * 1000f);
	}
	
	public float convertLBTimeToTime(long lbTime) {
		// Divides by 1000, so 12345 becomes 12.345; precision dropped by the truncation above is
		// not restored.
		return (lbTime / 1000f);
	}
	#endregion
}
