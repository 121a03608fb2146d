/*
 * Reads and writes single-score leaderboard rows over HTTP as JSON, running each request as a
 * coroutine on this singleton. Every request targets one URL per leaderboard name, built from the
 * fixed template. Loads cache the first returned row per leaderboard so getTopRow can answer
 * without the network, while posts only log the outcome.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using System.Text;

public class Leaderboard : Singleton<Leaderboard>
{
    const string SUB_DOMAIN = "-ci";
    const string PORT = "";

    const string GAME = "freeracing";

    const string LEADERBOARD_URL = "http://api{0}.welnoro.com{1}/v1/leaderboard/single/{2}/{3}";

    protected Leaderboard() { }
    readonly Dictionary<string, LeaderboardData> _Leaderboards = new Dictionary<string, LeaderboardData>();

    /// <summary>
    /// Fills the template in order: sub-domain, an empty port segment, the game, then the
    /// leaderboard name, so for leaderboard "abc" the path ends in
    /// "/v1/leaderboard/single/freeracing/abc".
    /// </summary>
    string getLeaderboardURL(string leaderboard)
    {
        return string.Format(LEADERBOARD_URL, SUB_DOMAIN, string.Empty, GAME, leaderboard);
        
    }

    public void testLoadTopRow()
    {
        loadTopRow(GAME, (row) =>
        {
            if (row == null)
                return;

            // userData arrives as a raw JSON string, so it is parsed into a dictionary here; the
            // cast throws if the value is not a string.
            row.userData = JsonConvert.DeserializeObject<Dictionary<string, object>>((string)row.userData);
            Debug.Log("leaderboard row: " + row);
        });
    }

    /// <summary>
    /// Returns only what a successful load has cached, or null if that leaderboard has never loaded
    /// successfully.
    /// </summary>
    public LeaderboardData getTopRow(string leaderboard)
    {
        LeaderboardData result = null;

        _Leaderboards.TryGetValue(leaderboard, out result);

        return result;
    }

    public void loadTopRow(string leaderboard, Action<LeaderboardData> callback)
    {
        StartCoroutine(getWWW(leaderboard, callback));
    }

    /// <summary>
    /// Invokes callback exactly once after the request finishes. It passes the first row on
    /// success, or null on a network error, bad JSON or an empty array, where indexing [0] throws
    /// and is logged. The cache is only updated on success.
    /// </summary>
    IEnumerator getWWW(string leaderboard, Action<LeaderboardData> callback)
    {
        string url = getLeaderboardURL(leaderboard);
        Debug.Log(string.Format("getting top row of {0}\n{1}", leaderboard, url));
        WWW get = new WWW (url);

        yield return get;

        LeaderboardData result = null;

        if (get.error != null)
        {
            Debug.Log("request error: " + get.error + " " + url);
        }
        else
        {
            Debug.Log("request success");
            Debug.Log("returned data: " + get.text);

            try
            {
                result = JsonConvert.DeserializeObject<LeaderboardData[]>(get.text)[0];
                _Leaderboards[leaderboard] = result;
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        callback (result);
    }

    public void testPostRow()
    {
        var userData = new Dictionary<string, object>();
        userData.Add("userId", AWSBridge.userId());
        userData.Add("trackData", 12345);

        var row = new LeaderboardData(1000, userData);

        postRow(GAME, row);
    }

    public void postRow(string leaderboard, LeaderboardData data)
    {
        StartCoroutine(postWWW(leaderboard, data));
    }

    IEnumerator postWWW(string leaderboard, LeaderboardData data)
    {
        string url = getLeaderboardURL(leaderboard);
        Debug.Log(string.Format("posting top row of {0} {1}\n{2} {3}", leaderboard, url, data.score, data.userData));

        // Json.NET writes all three public fields, including reversed.
        var jsonString = JsonConvert.SerializeObject(data);

        UTF8Encoding encoding = new UTF8Encoding();

        //since we are mimicing a POST, tell the server we are sending json. 
        Dictionary<string, string> postHeaders = new Dictionary<string, string>();
        postHeaders.Add("Content-Type", "application/json");

        // Content-Length is the UTF-8 byte count, which is larger than jsonString.Length when the
        // text holds non-ASCII characters.
        postHeaders.Add("Content-Length", encoding.GetByteCount(jsonString).ToString());

        Debug.Log("jsonString: " + jsonString);

        // POST: WWW(url, bytes, headers) – POST with binary data (e.g. image blobs)
        WWW post = new WWW(url, encoding.GetBytes(jsonString), postHeaders);

        // yield return www
        yield return post;

        // Nothing is reported back to the caller; the outcome is only logged.
        if (post.error != null)
        {
            Debug.Log("request error: " + post.error + " " + url);
        }
        else
        {
            Debug.Log("request success");
            Debug.Log("returned data " + post.text);
        }
    }
}
