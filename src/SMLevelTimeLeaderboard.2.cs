/*
 * Builds leaderboard short codes by appending every non-null key.value pair, sorted as strings, to
 * a base name, with an optional "friends." prefix.
 */
using GameSparks.Api.Requests;
using System.Linq;
using System.Collections.Generic;

public class SMLevelTimeLeaderboard
{
    public static readonly string LEADERBOARD_SHORT_CODE = "leaderboardShortCode";
    public static readonly string MAIN_LEADERBOARD_NAME = "levelTimeLeaderboard";
    public static readonly string COUNTRY_LEADERBOARD_NAME = "countryLevelTimeLeaderboard";

    public static string GetShortCode(string shortCode, string game, string level, int carTier, string country = null, bool isFriends = false)
    {
        // For name "levelTimeLeaderboard", game "g", level "3", tier 2 and no country, the result
        // is "levelTimeLeaderboard.carTier.2.game.g.level.3". A country adds "country.<id>" after
        // the tier part, and a null level is dropped.
        string result = string.Format("{0}.{1}",
            shortCode, 
            string.Join(".", new Dictionary<string, object> {
                { "game", game },
                { "level", level },
                {"carTier", carTier},
                { "country", country },
            }.Where(pair => null != pair.Value).Select(pair => string.Format("{0}.{1}", pair.Key, pair.Value)).OrderBy(row => row).ToArray<string>())
        );

        if (isFriends)
        {
            result = "friends." + result;
        }

        return result;
    }
}
