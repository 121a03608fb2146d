/*
 * Plain row model with a score, free-form userData and a reversed flag, written and read by
 * Json.NET as the leaderboard request and response body.
 */
using Newtonsoft.Json;

public class LeaderboardData
{
    public bool reversed;
    public float score;
    public object userData;

    public LeaderboardData()
    {
    }

    public LeaderboardData(float score, object userData, bool reversed)
    {
        this.score = score;
        this.userData = userData;
        this.reversed = reversed;
    }

    /// <summary>
    /// reversed defaults to true.
    /// </summary>
    public LeaderboardData(float score, object userData) : this (score, userData, true)
    {

    }
}
