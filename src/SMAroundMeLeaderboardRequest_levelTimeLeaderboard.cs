using GameSparks.Core;
using GameSparks.Api.Requests;

public class SMAroundMeLeaderboardRequest_levelTimeLeaderboard : AroundMeLeaderboardRequest_levelTimeLeaderboard
{
    private string _ShortCode;

    private string _GameName;
    private string _LevelId;
    private int _CarTier;

    public SMAroundMeLeaderboardRequest_levelTimeLeaderboard() : base()
    {
        // The base constructor stored the board's short code; it is kept as the prefix.
        _ShortCode = request.GetString(SMLevelTimeLeaderboard.LEADERBOARD_SHORT_CODE);
    }

    public SMAroundMeLeaderboardRequest_levelTimeLeaderboard SetGameName(string gameName)
    {
        _GameName = gameName;
        SetShortCode();
        return this;
    }

    public SMAroundMeLeaderboardRequest_levelTimeLeaderboard SetLevelId(string levelId)
    {
        _LevelId = levelId;
        SetShortCode();
        return this;
    }

    public SMAroundMeLeaderboardRequest_levelTimeLeaderboard SetCarTier(int carTier)
    {
        _CarTier = carTier;
        SetShortCode();
        return this;
    }

    /// <summary>
    /// Rebuilt after every setter, so the final code reflects all values regardless of call order.
    /// </summary>
    private void SetShortCode()
    {
        request.AddString(SMLevelTimeLeaderboard.LEADERBOARD_SHORT_CODE, SMLevelTimeLeaderboard.GetShortCode(_ShortCode, _GameName, _LevelId, _CarTier));
    }
}
