/*
 * Builds dotted leaderboard short codes from a base name plus game, level and optional country. It
 * also wraps the GameSparks leaderboard data requests so that setting game, level or country
 * rewrites the request's short code. On construction, the wrappers read the base short code
 * already in the request, and they rebuild the full code on every setter call.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using GameSparks.Api;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;

public class SMLevelTimeLeaderboard {

	#region Static Methods
	public static readonly string LEADERBOARD_SHORT_CODE = "leaderboardShortCode";
	public static readonly string MAIN_LEADERBOARD_NAME = "timeLeaderboard";
	public static readonly string COUNTRY_LEADERBOARD_NAME = "countryTimeLeaderboard";
	
	public static string GetShortCode(string shortCode, string game, string level, string country = null, bool isFriends = false) {

		var data = new Dictionary<string, object> {
			{ "game", game },
			{ "level", level },
			{ "country", country },
		};

		// Null values are dropped and the remaining key.value pairs are sorted, so part order
		// never depends on input order: ("countryTimeLeaderboard", "g", "l1", "XX") gives
		// countryTimeLeaderboard.country.XX.game.g.level.l1.
		string result = string.Format("{0}.{1}", shortCode,
		                               string.Join(".", data.Where(pair => (null != pair.Value))
		                            .Select(pair => string.Format("{0}.{1}", pair.Key, pair.Value))
		                            .OrderBy(row => row)
		                            .ToArray()));

		if (isFriends) {
			// Friends boards prefix the whole code, e.g. friends.timeLeaderboard.game.g.level.l1.
			result = "friends." + result;
		}

		return result;
	}
	#endregion
}

#region Leaderboard Data Request
public class SMLeaderboardDataRequest_timeLeaderboard : LeaderboardDataRequest_timeLeaderboard {
	public SMLeaderboardDataRequest_timeLeaderboard() {
		_ShortCode = this.request.GetString(SMLevelTimeLeaderboard.LEADERBOARD_SHORT_CODE);
	}

	string _ShortCode;
	string _GameName;
	string _LevelId;
	public SMLeaderboardDataRequest_timeLeaderboard SetGameName(string gameName) {
		_GameName = gameName;
		SetShortCode();
		return this;
	}

	public SMLeaderboardDataRequest_timeLeaderboard SetLevelId(string levelId) {
		_LevelId = levelId;
		SetShortCode();
		return this;
	}

	void SetShortCode() {
		// Rebuilds from the fields set so far, so the code is complete only after both setters
		// have run; an unset field is simply omitted.
		request.AddString(SMLevelTimeLeaderboard.LEADERBOARD_SHORT_CODE, SMLevelTimeLeaderboard.GetShortCode(_ShortCode, _GameName, _LevelId));
	}
}

public class SMLeaderboardDataRequest_countryTimeLeaderboard : LeaderboardDataRequest_countryTimeLeaderboard {
	public SMLeaderboardDataRequest_countryTimeLeaderboard() {
		_ShortCode = this.request.GetString(SMLevelTimeLeaderboard.LEADERBOARD_SHORT_CODE);
	}

	string _ShortCode;
	string _GameName;
	string _CountryId;
	string _LevelId;

	public SMLeaderboardDataRequest_countryTimeLeaderboard SetGameName(string gameName) {
		_GameName = gameName;
		SetShortCode();
		return this;
	}

	public SMLeaderboardDataRequest_countryTimeLeaderboard SetCountryId(string countryId) {
		_CountryId = countryId;
		SetShortCode();
		return this;
	}

	public SMLeaderboardDataRequest_countryTimeLeaderboard SetLevelId(string levelId) {
		_LevelId = levelId;
		SetShortCode();
		return this;
	}

	void SetShortCode() {
		// Same rebuild, with the country included once SetCountryId has run.
		request.AddString(SMLevelTimeLeaderboard.LEADERBOARD_SHORT_CODE, SMLevelTimeLeaderboard.GetShortCode(_ShortCode, _GameName, _LevelId, _CountryId));
	}
}
#endregion
