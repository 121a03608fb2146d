/*
 * Fetches and posts single-score leaderboard rows over plain HTTP with Unity WWW coroutines, using
 * Json.NET for the body. loadTopRow starts a coroutine that builds the URL, waits for the GET,
 * takes the first element of the returned JSON array, caches it by leaderboard name and hands it
 * (or null) to the caller. postRow serializes a LeaderboardData and POSTs it without reporting
 * back. LeaderboardData is the row shape used in both directions.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using System;
using System.Text;

public class Leaderboard: Singleton<Leaderboard> {

	private const string SUB_DOMAIN = "-ci";
	private const string PORT = "";
	private const string GAME = "freeracing";
	
	/// <summary>
	/// Placeholders in order: sub-domain, port, game, leaderboard name.
	/// </summary>
	private const string LEADERBOARD_URL = "http://api{0}.racing-scores.example{1}/v1/leaderboard/single/{2}/{3}";

	protected Leaderboard()
	{
	}

	#region Cached Leaderboards
	public void testLoadTopRow() {
		loadTopRow(GAME, delegate(LeaderboardData row) {
			if (row == null) return;
			// userData arrives here as a JSON string and is parsed a second time into a
			// dictionary; a non-string value would make the cast throw.
			row.userData = JsonConvert.DeserializeObject <Dictionary<string,object>>((string)row.userData);
			Debug.Log("leaderboard row: "+row);
		});
	}

	/// <summary>
	/// Holds the last successfully parsed top row per leaderboard name; entries are replaced, never
	/// removed, and getTopRow returns null for names never loaded.
	/// </summary>
	readonly Dictionary<string, LeaderboardData> _Leaderboards = new Dictionary<string, LeaderboardData>();
	public LeaderboardData getTopRow(string leaderboard) {
		LeaderboardData row = null;
		_Leaderboards.TryGetValue(leaderboard, out row);
		return row;
	}
	#endregion

	#region GET
	private string getLeaderboardURL(string leaderboard) {
		// Fills the port placeholder with an empty string, so the host gets no port suffix.
		return string.Format(LEADERBOARD_URL, SUB_DOMAIN, string.Empty, GAME, leaderboard);
	}

	public void loadTopRow(string leaderboard, Action<LeaderboardData> callback) {
		StartCoroutine(getWWW(leaderboard, callback));
	}

	private IEnumerator getWWW(string leaderboard, Action<LeaderboardData> callback) {
		string url = getLeaderboardURL(leaderboard);
		Debug.Log(string.Format("getting top row of {0}\n{1}", leaderboard, url));

		WWW get = new WWW(url);
		yield return get;

		LeaderboardData row = null;
		if (get.error != null) {
			Debug.Log("request error: " + get.error + " " + url);
		} else {
			Debug.Log("request success");
			Debug.Log("returned data: " + get.text);

			// An empty array makes result[0] throw and a malformed body makes the parse throw;
			// both are logged and leave row null and the cache untouched.
			try {
				LeaderboardData[] result = JsonConvert.DeserializeObject <LeaderboardData[]>(get.text);
				row = result[0];
				_Leaderboards[leaderboard] = row;
			} catch (Exception e) {
				Debug.LogException(e);
			}
		}

		// Reached on every path, with null on request error or parse failure.
		callback(row);
	}
	#endregion

	#region POST
	public void testPostRow() {
		Dictionary<string, object> userData = new Dictionary<string, object>();
		userData.Add("userId", AWSBridge.userId());
		userData.Add("trackData", 12345);

		LeaderboardData data = new LeaderboardData(1000f, userData);

		postRow(GAME, data);
	}

	public void postRow(string leaderboard, LeaderboardData data) {
		StartCoroutine(postWWW(leaderboard, data));
	}

	private IEnumerator postWWW(string leaderboard, LeaderboardData data) {
		string url = getLeaderboardURL(leaderboard);
		Debug.Log(string.Format("posting top row of {0} {1}\n{2} {3}", leaderboard, url, data.score, data.userData));

		string jsonString = JsonConvert.SerializeObject(data);

		System.Text.UTF8Encoding encoding = new System.Text.UTF8Encoding();
		Dictionary<string,string> postHeaders = new Dictionary<string,string>();
		postHeaders["Content-Type"] = "application/json";
		// The length is the UTF-8 byte count of the same string encoded below, so multi-byte
		// characters are counted correctly.
		postHeaders["Content-Length"] = encoding.GetByteCount(jsonString).ToString();

		Debug.Log("jsonString: " + jsonString);

		WWW post = new WWW(url, encoding.GetBytes(jsonString), postHeaders);
		yield return post;

		if (post.error != null) {
			Debug.Log("request error: " + post.error + " " + url);
		} else {
			Debug.Log("request success");
			Debug.Log("returned data " + post.text);
		}
	}
	#endregion
}

public class LeaderboardData {
	public bool reversed;
	public float score;
	public object userData;

	public LeaderboardData() {
	}

	public LeaderboardData(float score, object userData, bool reversed) {
		this.score = score;
		this.userData = userData;
		this.reversed = reversed;
	}

	/// <summary>
	/// reversed defaults to true when omitted.
	/// </summary>
	public LeaderboardData(float score, object userData)
	: this(score, userData, true) {
	}
}
