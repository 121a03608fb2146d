/*
 * A plain data record for one leaderboard row. It can be built from either of two leaderboard
 * response row types by copying their shared fields, then reading level, tier, time, ids and image
 * link from the row's base data and external-id maps.
 */
using GameSparks.Api.Responses;
using GameSparks.Core;
public class LeaderboardRow
{
	public string _CognitoId;
	public string _GameSparksId;
	public string _Country;
	public string _LevelId;
	public int _CarTier;
	public long _Time;
	public int _Rank;
	
	public string _FbId;
	public string _TwId;
	public string _GpId;
	public string _UserName;
	public string _GpImgUrl;

    public LeaderboardRow() { }

    public static LeaderboardRow FromRow(LeaderboardDataResponse._LeaderboardData row)
    {
        return Row(row.UserId, row.Country, row.Rank, row.UserName, row.BaseData, row.ExternalIds);
    }

    public static LeaderboardRow FromRow(AroundMeLeaderboardResponse._LeaderboardData row)
    {
        return Row(row.UserId, row.Country, row.Rank, row.UserName, row.BaseData, row.ExternalIds);
    }

    /// <summary>
    /// The nullable rank is cast to int, so a row with no rank makes the cast throw.
    /// </summary>
    static LeaderboardRow Row(string gsId, string country, long? rank, string userName, GSData baseData, GSData extIds)
    {
        var row = new LeaderboardRow { _GameSparksId = gsId,
            _Country = country,
            _Rank = (int)rank,
            _UserName = userName};

        SetOthers(row, baseData, extIds);
        return row;
    }
	
	/// <summary>
	/// Numeric values fall back to the field's current value, which is 0 on a new row, when the key
	/// yields no number.
	/// </summary>
	static void SetOthers(LeaderboardRow row, GSData gs, GSData extIds) {
		row._CognitoId = gs.GetString("cognitoId");
		row._LevelId = gs.GetString("level");
		row._CarTier = (int) gs.GetNumber("carTier").GetValueOrDefault(row._CarTier);
		row._Time = (long) gs.GetNumber("time").GetValueOrDefault(row._Time);
		
		row._FbId = extIds.GetString("FB");
		row._TwId = extIds.GetString("TW");
		row._GpId = extIds.GetString("GP");
		row._GpImgUrl = gs.GetString("gpImgUrl");
	}
}
