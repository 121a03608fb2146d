using GameSparks.Core;
using GameSparks.Api.Requests;

public class SMAroundMeLeaderboardRequest_countryLevelTimeLeaderboard : AroundMeLeaderboardRequest_countryLevelTimeLeaderboard
{
    private string _ShortCode;

    private string _GameName;
    private string _CountryId;
    private string _LevelId;
    private int _CarTier;

    public SMAroundMeLeaderboardRequest_countryLevelTimeLeaderboard() : base()
    {
        // The base constructor stored the board's short code; it is kept as the prefix.
        _ShortCode = request.GetString(SMLevelTimeLeaderboard.LEADERBOARD_SHORT_CODE);
    }

    public SMAroundMeLeaderboardRequest_countryLevelTimeLeaderboard SetGameName(string gameName)
    {
        _GameName = gameName;
        SetShortCode();
        return this;
    }

    public SMAroundMeLeaderboardRequest_countryLevelTimeLeaderboard SetCountryId(string countryId)
    {
        _CountryId = countryId;
        SetShortCode();
        return this;
    }

    public SMAroundMeLeaderboardRequest_countryLevelTimeLeaderboard SetLevelId(string levelId)
    {
        _LevelId = levelId;
        SetShortCode();
        return this;
    }

    public SMAroundMeLeaderboardRequest_countryLevelTimeLeaderboard SetCarTier(int carTier)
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
        request.AddString(SMLevelTimeLeaderboard.LEADERBOARD_SHORT_CODE, SMLevelTimeLeaderboard.GetShortCode(_ShortCode, _GameName, _LevelId, _CarTier, _CountryId));
    }
}
