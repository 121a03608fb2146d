/*
 * Resolves Twitter profile image URLs for user ids using application-only authentication, and
 * tracks whether the local Twitter user is logged in. getImageUrl answers from a per-id URL cache
 * when it can. Otherwise it obtains a bearer token once, queuing ids requested meanwhile, and then
 * looks up the user. Lookups requested within one frame are batched into a single request, and
 * every callback registered for an id runs when that id comes back. All state is static and
 * shared.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;
using System.Collections;
using System.Text;
using System.Linq;

public class TwitterUser {
	private static bool _InProcess = false;
	
	private static string _TwitterBearerToken = null;
	
	/// <summary>
	/// Requests that arrive while the token request is running, replayed once the token request
	/// succeeds.
	/// </summary>
	private static List<Tuple<string, Action<string>>> _QueuedIds = new List<Tuple<string, Action<string>>>();
	
	private static Dictionary<string, string> _ImageUrlMap = new Dictionary<string, string>();
	/// <summary>
	/// Pending callbacks per id, combined when the same id is requested again before its lookup
	/// returns.
	/// </summary>
	private static Dictionary<string, Action<string>> _CallbackMap = new Dictionary<string, Action<string>>();
	
	/// <summary>
	/// Non-null only during the frame in which a batch of ids is being gathered.
	/// </summary>
	private static List<string> _IdsToGet = null;


	public static string TWITTER_API_KEY;
	public static string TWITTER_API_SECRET;


	public static TwitterUser me {get; private set;}
	public TwitterUser(string id) {
		this.id = id;
	}
	public string id {get; private set;}

	/// <summary>
	/// Copies SMTwitter's login state into me.
	/// </summary>
	public static void Refresh() {
		if (Singleton<SMTwitter>.Instance.IsLoggedIn()) {
			Login();
		} else {
			Logout();
		}
	}

	public static void Login() {
		if (IsLoggedIn()) {
			return;
		}

		me = new TwitterUser(Singleton<SMTwitter>.Instance.UserId());
	}

	public static void Logout() {
		me = null;
	}

	public static bool IsLoggedIn() {
		return me != null;
	}
	
	/// <summary>
	/// initial false marks a replay after a token attempt, and such a call gives up if there is
	/// still no token. When the token fetch fails, queued requests are not replayed and stay in the
	/// queue.
	/// </summary>
	public static void getImageUrl(string userId, Action<string> callback, bool initial = true, bool success = false) {
		if (_ImageUrlMap.ContainsKey(userId)) {
			callback(_ImageUrlMap[userId]);
		} else if (null == _TwitterBearerToken) {
			if (_InProcess) {
				_QueuedIds.Add(new Tuple<string, Action<string>>(userId, callback));
			} else if(initial) {
				_InProcess = true;
				
				
				SMUtils.StartCoroutine(getTwitterBearerToken((_success) => {
					_InProcess = false;
					if (_success) {
						var queuedIds = _QueuedIds.ToArray();
						_QueuedIds.Clear();
						foreach(var tuple in queuedIds) {
							getImageUrl(tuple.First, tuple.Second, false, _success);
						}
					}
					getImageUrl(userId, callback, false, _success);
				}));
			} else {
				Debug.Log("Cannot get twitter bearer token, giving up");
			}
		} else {
			try
			{
				getTwitterUserImage(userId, callback);
			}
			catch (Exception)
			{
				// The token is dropped so the request fetches a new one; a request that was
				// already a retry gives up instead of calling itself again.
				_TwitterBearerToken = null;
				getImageUrl(userId, callback, initial);
			}
		}
	}
	
	private class TwitterOAuthResponse {
		public string token_type;
		public string access_token;
	}
	
	private class TwitterUserLookupResponse {
		public string id_str;
		public string profile_image_url;
	}
	
	
	/// <summary>
	/// Builds the Basic credential: the URI-escaped key and secret joined by a colon,
	/// ASCII-encoded, then Base64.
	/// </summary>
	private static string getBase64Token() {
		string sep = ":";
		var keys = new List<string>{TWITTER_API_KEY, TWITTER_API_SECRET};

		var combined = String.Join(sep, keys.Select( s => { return Uri.EscapeUriString(s); }).ToArray());
				
		var byteArray = Encoding.ASCII.GetBytes(combined);
		string base64 = Convert.ToBase64String(byteArray);
		return base64;
	}
	
	private static IEnumerator getTwitterBearerToken(Action<bool> callback) {
		WWW www = new WWW("https://api.twitter.com/oauth2/token", 
		                  Encoding.ASCII.GetBytes("grant_type=client_credentials"),
		                  new Dictionary<string, string>() {
			                  {"Content-type", "application/x-www-form-urlencoded;charset=UTF-8"},
			                  {"Authorization", "Basic " + getBase64Token()} 
		                  });
		
		yield return www;
		
		// Only a null error counts as success, and the stored token is whatever access_token the
		// response carries.
		bool success = null == www.error;
		if (success) {
			TwitterOAuthResponse resp = JsonConvert.DeserializeObject<TwitterOAuthResponse>(www.text);
			_TwitterBearerToken = resp.access_token;
		} else {
			Debug.Log(www.error);
		}
		
		callback(success);
	}
	
	private static void getTwitterUserImage(string userId, Action<string> callback) {
		// Callbacks for the same user id are combined, so every request before the lookup
		// finishes is answered.
		_CallbackMap[userId] = _CallbackMap.ContainsKey(userId) ? _CallbackMap[userId] + callback : callback;
		
		SMUtils.StartCoroutine(getTwitterUser(userId));
		
		
	}
	
	private static IEnumerator getTwitterUser(string userId) {
		// The first call in a frame owns the batch, and later calls only add their id. After one
		// frame the owner sends a single lookup for all collected ids. Example: ids 1, 2 and 3
		// requested in one frame give user_id=1,2,3 in one request.
		var shouldRun = null == _IdsToGet;
		if(shouldRun) {
			_IdsToGet = new List<string>();
		}
		_IdsToGet.Add(userId);
		
		yield return null;
		
		if (!shouldRun) {
			yield break;
		}

		string url = "https://api.twitter.com/1.1/users/lookup.json?user_id=" + String.Join(",", _IdsToGet.ToArray());
		_IdsToGet = null;
		
		WWW www = new WWW(url, null, new Dictionary<string, string>{
			{"Authorization", "Bearer " + _TwitterBearerToken}});
		
		yield return www;
		
		bool success = null == www.error;
		if (success) {
			var users = JsonConvert.DeserializeObject<List<TwitterUserLookupResponse>>(www.text);
			// Callbacks run only for ids the response returns. Other ids keep their pending
			// callbacks, and no URL is cached for them.
			foreach(TwitterUserLookupResponse user in users) {
				_ImageUrlMap[user.id_str] = user.profile_image_url;
				if (_CallbackMap.ContainsKey(user.id_str)) {
					_CallbackMap[user.id_str](user.profile_image_url);
					_CallbackMap.Remove(user.id_str);
				}
			}
		} else {
			Debug.Log(www.error);
		}
	}
}
