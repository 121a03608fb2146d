/*
 * Fetches and posts level-time leaderboard data through GameSparks and turns every result into a
 * LeaderboardRow sequence handed to a callback. Most queries first pass through _GetCount, which
 * reads or refreshes a per-short-code entry count so that an empty board returns an empty sequence
 * without a data request. Responses then go through onLeaderboardResponse, which replaces errors
 * with an empty sequence, and onLeaderboardDataLoaded, which maps rows lazily. Around-me queries
 * fall back to a straight world or country query when the player has no entry.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using GameSparks.Core;

public class LeaderboardController : Singleton<LeaderboardController>
{
    /// <summary>
    /// Signature shared by WorldLeaderboardQuery and CountryLeaderboardQuery, so either can be
    /// passed to onAroundMeLeaderboardResponse as the fallback query.
    /// </summary>
    public delegate void StraightUp(string levelId, int carTier, System.Action<IEnumerable<LeaderboardRow>> callback, int offset = 0, int? entryCount = null);

    public delegate void AroundMe(string levelId, int carTier, System.Action<IEnumerable<LeaderboardRow>> callback, int? entryCount = null);

    /// <summary>
    /// Row count used whenever a caller passes no entryCount.
    /// </summary>
    readonly int DEFAULT_ENTRYCOUNT = 10;

    /// <summary>
    /// Known entry counts keyed by full leaderboard short code, including any "friends." prefix.
    /// _GetCount and SetCount fill it, and entries are kept for the life of this instance.
    /// </summary>
    Dictionary<string, int> _LeaderboardCounts;

    LeaderboardController()
    {
        _LeaderboardCounts = new Dictionary<string, int>();
    }

    public void PostTime(string levelId, int carTier, long time, System.Action<bool> successCallback)
    {
        var request = new GameSparks.Api.Requests.LogEventRequest_postTime()
                .Set_cognitoId(AWSBridge.userId())
                .Set_game(Config.GAMENAME)
                .Set_country(SocialHelper.getInstance().Country)
                .Set_level(levelId)
                .Set_carTier(carTier)
                .Set_time(time);

        
        // The profile image URL is added only for a player signed in to Google Play; other
        // requests omit it.
        if (SMGooglePlay.Instance.IsLoggedIn())
            request.Set_gpImgUrl(SMGooglePlay.Instance.ProfileImageURL(200));

        request.Send((response) =>
        {
            // Reports true only when the response has no errors; the callback gets no other
            // detail.
            successCallback(!response.HasErrors);
        });
    }

    /// <summary>
    /// Country goes into the short code only for country boards, so the world board's code has no
    /// country part; the format is built by SMLevelTimeLeaderboard.GetShortCode.
    /// </summary>
    public string GetShortCode(string levelId, int carTier, bool byCountry, bool isFriends)
    {
        return SMLevelTimeLeaderboard.GetShortCode(
            byCountry ? SMLevelTimeLeaderboard.COUNTRY_LEADERBOARD_NAME : SMLevelTimeLeaderboard.MAIN_LEADERBOARD_NAME,
            Config.GAMENAME, levelId, carTier, 
            byCountry ? SocialHelper.getInstance().Country : null,
            isFriends
        );
    }

    public int GetCount(string levelId, int carTier, bool byCountry, bool isFriends)
    {
        int count = 0;
        // An unknown short code leaves count at 0, so "never fetched" and "empty" both read as 0.
        _LeaderboardCounts.TryGetValue(GetShortCode(levelId, carTier, byCountry, isFriends), out count);
        return count;
    }

    public void SetCount(string levelId, int carTier, int count, bool byCountry, bool isFriends)
    {
        // Counts only grow: with 7 cached and a new count of 3, 7 is kept.
        _LeaderboardCounts[GetShortCode(levelId, carTier, byCountry, isFriends)] = Math.Max(GetCount(levelId, carTier, byCountry, isFriends), count);
    }

    /// <summary>
    /// Runs callback only when the board is known or found to have entries, and otherwise gives
    /// emptyCallback an empty sequence.
    /// </summary>
    void _GetCount(string levelId, int carTier, bool byCountry, bool isFriends, Action<IEnumerable<LeaderboardRow>> emptyCallback, Action callback)
    {
        var lboardShortcode = GetShortCode(levelId, carTier, byCountry, isFriends);
        // A cached count from 1 to 9 skips the server. A count of 0, of 10 or more, or a missing
        // entry triggers a fresh count request, so a cached 4 calls callback at once while a
        // cached 12 is counted again.
        if (_LeaderboardCounts.ContainsKey(lboardShortcode) && 0 < _LeaderboardCounts[lboardShortcode] && _LeaderboardCounts[lboardShortcode] < 10)
        {
            callback();
            return;
        }

        // The count request always uses the non-friends short code, and its result is stored under
        // that key.
        lboardShortcode = GetShortCode(levelId, carTier, byCountry, false);

        new LogEventRequest_getLeaderboardCount()
            .Set_leaderboardShortCode(lboardShortcode)
            .Send((response) =>
            {
                int entryCount = 0;

                // On error entryCount stays 0, which routes to emptyCallback below.
                if (!response.HasErrors)
                {
                    entryCount = response.BaseData.GetObject("scriptData").GetInt("entryCount").Value;
                }

                _LeaderboardCounts[lboardShortcode] = entryCount;

                // Exactly one of the two callbacks runs per count response.
                if (entryCount == 0)
                        emptyCallback(Enumerable.Empty<LeaderboardRow>());
                    else
                        callback();
            });
    }

    /// <summary>
    /// Paged world query where offset and entryCount select the slice, with 10 rows when entryCount
    /// is null.
    /// </summary>
    public void WorldLeaderboardQuery(string levelId, int carTier, System.Action<IEnumerable<LeaderboardRow>> callback, int offset = 0, int? entryCount = null)
    {
        _GetCount(levelId, carTier, false, false, callback, () =>
        {
            new SMLeaderboardDataRequest_levelTimeLeaderboard()
                        .SetGameName(Config.GAMENAME)
                        .SetLevelId(levelId)
                        .SetCarTier(carTier)
                        .SetEntryCount(entryCount.HasValue ? entryCount.Value : DEFAULT_ENTRYCOUNT)
                        .SetOffset(offset)
                        .Send((leadResponse) =>
                    {
                        onLeaderboardResponse(leadResponse.LeaderboardShortCode, leadResponse.HasErrors, leadResponse.Errors, leadResponse.Data, callback);
                    });
        });
    }

    /// <summary>
    /// Skips _GetCount and fetches up to 200 friend rows in one page; entryCount is not used here.
    /// </summary>
    public void FriendLeaderboardQuery(string levelId, int carTier, System.Action<IEnumerable<LeaderboardRow>> callback, int offset = 0, int? entryCount = null)
    {
        new SMSocialLeaderboardDataRequest_levelTimeLeaderboard()
            .SetGameName(Config.GAMENAME)
            .SetLevelId(levelId)
            .SetCarTier(carTier)
            .SetEntryCount(200) //We need ALL friends. Gamesparks has a limit of 200
            .SetOffset(offset)
            .SetSocial(true)
            .Send((leadResponse) =>
            {
                // Records the number of friend rows received, or 0 on error, as the friends count;
                // SetCount will not let this lower a larger cached value.
                SetCount(levelId, carTier, leadResponse.HasErrors ? 0 : leadResponse.Data.Count(), false, true);
                onLeaderboardResponse(leadResponse.LeaderboardShortCode, leadResponse.HasErrors, leadResponse.Errors, leadResponse.Data, callback);
            });
    }

    /// <summary>
    /// Same flow as WorldLeaderboardQuery but against the player's country board, with the country
    /// read from SocialHelper when the request is built.
    /// </summary>
    public void CountryLeaderboardQuery(string levelId, int carTier, System.Action<IEnumerable<LeaderboardRow>> callback, int offset = 0, int? entryCount = null)
    {
        _GetCount(levelId, carTier, true, false, callback, () =>
        {
            new SMLeaderboardDataRequest_countryLevelTimeLeaderboard()
                    .SetGameName(Config.GAMENAME)
                    .SetCountryId(SocialHelper.getInstance().Country)
                    .SetLevelId(levelId)
                    .SetCarTier(carTier)
                    .SetCarTier(carTier)
                    .SetEntryCount(entryCount.HasValue ? entryCount.Value : DEFAULT_ENTRYCOUNT)
                    .SetOffset(offset)
                    .Send((leadResponse) =>
                    {
                        onLeaderboardResponse(leadResponse.LeaderboardShortCode, leadResponse.HasErrors, leadResponse.Errors, leadResponse.Data, callback);
                    });
        });
    }

    public void AroundMeLeaderboardQuery(string levelId, int carTier, System.Action<IEnumerable<LeaderboardRow>> callback, int? entryCount = null)
    {
        _GetCount(levelId, carTier, false, false, callback, () =>
        {
            new SMAroundMeLeaderboardRequest_levelTimeLeaderboard()
                    .SetGameName(Config.GAMENAME)
                    .SetLevelId(levelId)
                    .SetCarTier(carTier)
                    .SetEntryCount(entryCount.HasValue ? entryCount.Value : DEFAULT_ENTRYCOUNT)
                    .Send((leadResponse) =>
                    {
                        // If the player has no entry, onAroundMeLeaderboardResponse reruns this as
                        // a world query from offset 0 with the same callback.
                        onAroundMeLeaderboardResponse(leadResponse.LeaderboardShortCode, leadResponse.HasErrors, leadResponse.Errors, leadResponse.Data, WorldLeaderboardQuery, callback, levelId, carTier, entryCount);
                    });
        });
    }

    public void AroundMeCountryLeaderboardQuery(string levelId, int carTier, System.Action<IEnumerable<LeaderboardRow>> callback, int? entryCount = null)
    {
        _GetCount(levelId, carTier, true, false, callback, () =>
        {
            new SMAroundMeLeaderboardRequest_countryLevelTimeLeaderboard()
                    .SetGameName(Config.GAMENAME)
                    .SetCountryId(SocialHelper.getInstance().Country)
                    .SetLevelId(levelId)
                    .SetCarTier(carTier)
                    .SetEntryCount(entryCount.HasValue ? entryCount.Value : DEFAULT_ENTRYCOUNT)
                    .Send((leadResponse) =>
                    {
                        // The fallback here is the country query rather than the world query.
                        onAroundMeLeaderboardResponse(leadResponse.LeaderboardShortCode, leadResponse.HasErrors, leadResponse.Errors, leadResponse.Data, CountryLeaderboardQuery, callback, levelId, carTier, entryCount);
                    });
        });
    }

    public void AroundMeFriendLeaderboardQuery(string levelId, int carTier, System.Action<IEnumerable<LeaderboardRow>> callback, int? entryCount = null)
    {
        // The count check uses the friends key, which the SetCount call below fills once a friends
        // response arrives.
        _GetCount(levelId, carTier, false, true, callback, () =>
        {
            new SMAroundMeLeaderboardRequest_levelTimeLeaderboard()
                .SetGameName(Config.GAMENAME)
                .SetLevelId(levelId)
                .SetCarTier(carTier)
                .SetEntryCount(200) //We need ALL friends. Gamesparks has a limit of 200
                .SetSocial(true)
                .Send((leadResponse) =>
                {
                    SetCount(levelId, carTier, leadResponse.HasErrors ? 0 : leadResponse.Data.Count(), false, true);
                    onLeaderboardResponse(leadResponse.LeaderboardShortCode, leadResponse.HasErrors, leadResponse.Errors, leadResponse.Data, callback);
                });
        });
    }

    /// <summary>
    /// Chooses between the fallback query and normal handling, passing the original callback either
    /// way so the caller still gets a single result.
    /// </summary>
    void onAroundMeLeaderboardResponse(string lboardShortcode, bool hasErrors, GSData errors, IEnumerable<AroundMeLeaderboardResponse._LeaderboardData> data, StraightUp onErrorCall, System.Action<IEnumerable<LeaderboardRow>> callback, string levelId, int carTier, int? entryCount = null)
    {
        // Only this exact error JSON triggers the fallback, and any other error becomes an empty
        // sequence; errors is read only when hasErrors is true.
        if (hasErrors && "{\"leaderboardShortCode\":\"NO_ENTRY\"}" == errors.JSON)
        {
            onErrorCall(levelId, carTier, callback, 0, entryCount);

            return;
        }

        onLeaderboardResponse(lboardShortcode, hasErrors, errors, data, callback);
    }

    /// <summary>
    /// Fetches rows around a given time rather than around the player's own entry, converting the
    /// float time with convertTimeToLBTime before sending.
    /// </summary>
    public void AroundTimeLeaderboardQuery(string levelId, int carTier, float time, System.Action<IEnumerable<LeaderboardRow>> callback, int? entryCount = null)
    {
        var lboardShortcode = GetShortCode(levelId, carTier, false, false);

        _GetCount(
            levelId, carTier, false, true, callback,
            () =>
            {
                new LogEventRequest_aroundTime()
                    .Set_leaderboardShortCode(lboardShortcode)
                    .Set_time(Singleton<LeaderboardController>.Instance.convertTimeToLBTime(time))
                    .Set_count(entryCount.HasValue ? entryCount.Value : DEFAULT_ENTRYCOUNT)
                    .Set_cognitoId(AWSBridge.userId())
                    .Send((leadResponse) =>
                    {
                        onAroundTimeResponse(lboardShortcode, leadResponse, callback);
                    });
            }
        );    
    }

    public void AroundTimeCountryLeaderboardQuery(string levelId, int carTier, float time, System.Action<IEnumerable<LeaderboardRow>> callback, int? entryCount = null)
    {
        var lboardShortcode = GetShortCode(levelId, carTier, true, false);

        _GetCount(
            levelId, carTier, true, false, callback,
            () =>
            {
                new LogEventRequest_aroundTime()
                    .Set_leaderboardShortCode(lboardShortcode)
                    .Set_time(Singleton<LeaderboardController>.Instance.convertTimeToLBTime(time))
                    .Set_count(entryCount.HasValue ? entryCount.Value : DEFAULT_ENTRYCOUNT)
                    .Set_cognitoId(AWSBridge.userId())
                    .Send((leadResponse) =>
                    { 
                        onAroundTimeResponse(lboardShortcode, leadResponse, callback);
                    });
            }
        );    
    }

    void onAroundTimeResponse(string lboardShortcode, LogEventResponse response, System.Action<IEnumerable<LeaderboardRow>> callback)
    {
        IEnumerable<LeaderboardDataResponse._LeaderboardData> data = null;
        if (!response.HasErrors)
        {
            // The cast to List<object> happens now, but each dictionary is wrapped as a GSData row
            // only when the result is enumerated, so it reads like a normal leaderboard data row.
            data = ((List <object>)response.ScriptData.BaseData["data"]).Select((o) => {
                return new LeaderboardDataResponse._LeaderboardData(new GSData(o as Dictionary<string, object>));
            });
        }

        onLeaderboardResponse(lboardShortcode, response.HasErrors, response.Errors, data, callback);
    }

    /// <summary>
    /// Errors become an empty sequence of the same row type, so callers never receive null on
    /// failure.
    /// </summary>
    void onLeaderboardResponse<T>(string lboardShortcode, bool hasErrors, GSData errors, IEnumerable<T> data, System.Action<IEnumerable<LeaderboardRow>> callback)
    {
        if (hasErrors)
        {
            data = Enumerable.Empty<T>();
        }

        onLeaderboardDataLoaded(lboardShortcode, data, callback);
    }

    void onLeaderboardDataLoaded<T>(string lboardShortcode, IEnumerable<T> data, System.Action<IEnumerable<LeaderboardRow>> callback)
    {
        // T is fixed for each call, so this single check selects one of the two row conversions
        // for the whole sequence.
        bool aroundMeType = typeof(AroundMeLeaderboardResponse._LeaderboardData) == typeof(T);

        // Select is lazy: rows are converted when the callback enumerates them, and again on each
        // new enumeration.
        var leaderboardRows = data.Select((_row) =>
            {
                if (aroundMeType)
                {
                    return LeaderboardRow.FromRow(SMUtils.ConvertValue<AroundMeLeaderboardResponse._LeaderboardData>(_row));
                }

                return LeaderboardRow.FromRow(SMUtils.ConvertValue<LeaderboardDataResponse._LeaderboardData>(_row));
            }
        );

        callback(leaderboardRows);
    }

    public long convertTimeToLBTime(float time)
    {
        // Multiplies by 1000 and truncates toward zero, so 12.3456 becomes 12345.
        return (long)(time * 1000);
    }

    public float convertLBTimeToTime(long lbTime)
    {
        // Divides by 1000 as a float, so 12345 becomes 12.345.
        return (float)lbTime / 1000f;
    }
}
