/*
 * Extends the generated level-time leaderboard request so its short code names one game, level and
 * car tier. The base short code is read once at construction and kept as a prefix. Each setter
 * then rewrites the request's short code from that prefix plus every field set so far, so the
 * final value does not depend on setter order.
 */
using GameSparks.Core;
using GameSparks.Api.Requests;

public class SMLeaderboardDataRequest_levelTimeLeaderboard : LeaderboardDataRequest_levelTimeLeaderboard
{
    private string _ShortCode;

    private string _GameName;
    private string _LevelId;
    private int _CarTier;

    public SMLeaderboardDataRequest_levelTimeLeaderboard() : base()
    {
        _ShortCode = request.GetString(SMLevelTimeLeaderboard.LEADERBOARD_SHORT_CODE);
    }

    public SMLeaderboardDataRequest_levelTimeLeaderboard SetGameName(string gameName)
    {
        _GameName = gameName;
        SetShortCode();
        return this;
    }

    public SMLeaderboardDataRequest_levelTimeLeaderboard SetLevelId(string levelId)
    {
        _LevelId = levelId;
        SetShortCode();
        return this;
    }

    public SMLeaderboardDataRequest_levelTimeLeaderboard SetCarTier(int carTier)
    {
        _CarTier = carTier;
        SetShortCode();
        return this;
    }

    
    /// <summary>
    /// Until all setters have run, unset name fields are dropped as null while the tier shows as 0,
    /// so after SetGameName alone the code holds the prefix, "carTier.0" and "game.&lt;name&gt;".
    /// </summary>
    private void SetShortCode()
    {
        request.AddString(SMLevelTimeLeaderboard.LEADERBOARD_SHORT_CODE, SMLevelTimeLeaderboard.GetShortCode(_ShortCode, _GameName, _LevelId, _CarTier));
    }
    
}
