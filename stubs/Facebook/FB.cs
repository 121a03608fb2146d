// Stand-in for the old Facebook SDK for Unity (FB, FBResult, the delegates, and the namespace Facebook with
// HttpMethod and Util) as the game calls it. No network: logging in signs in the local user (id and name
// from the environment variable GAME_FB_USER as "id:name", or one value for both, else a local test user), with no
// friends; the session is kept in facebook/session.json under the data folder, as the SDK keeps its token;
// Graph API queries about the user are answered from it. Callbacks come on the next frame.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Facebook;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.StandIn;

public delegate void InitDelegate();

public delegate void FacebookDelegate(FBResult result);

public class FBResult
{
    public string Text { get; private set; }
    public string Error { get; private set; }

    public FBResult(string text, string error = null)
    {
        Text = text;
        Error = error;
    }

    public override string ToString()
    {
        return Error == null ? Text : "Error: " + Error;
    }
}

public static class FB
{
    private class Session
    {
        public string userId;
        public string name;
        public string accessToken;
    }

    private static Session s_Session;

    private static string SessionPath { get { return Path.Combine(Engine.DataDir, "facebook", "session.json"); } }

    public static bool IsInitialized { get; private set; }
    public static bool IsLoggedIn { get { return s_Session != null; } }
    public static string UserId { get { return s_Session == null ? "" : s_Session.userId; } }
    public static string AccessToken { get { return s_Session == null ? "" : s_Session.accessToken; } }

    /// <summary>The name of the user a token stands for, as the Graph API gives it to a backend (null for another token).</summary>
    internal static string NameFor(string accessToken) { return s_Session != null && s_Session.accessToken == accessToken ? s_Session.name : null; }

    public static void Init(InitDelegate onInitComplete)
    {
        s_Session = File.Exists(SessionPath) ? JsonConvert.DeserializeObject<Session>(File.ReadAllText(SessionPath)) : null;
        IsInitialized = true;
        MainThread.Post(() => onInitComplete());
    }

    public static void Login(string scope, FacebookDelegate callback)
    {
        if (!IsInitialized)
        {
            MainThread.Post(() => callback(new FBResult(null, "FB.Login() called before FB.Init()")));
            return;
        }
        string user = Environment.GetEnvironmentVariable("GAME_FB_USER");
        string[] idAndName = string.IsNullOrEmpty(user) ? new[] { "100000000000001", "Local Player" } : user.Split(new[] { ':' }, 2);
        s_Session = new Session
        {
            userId = idAndName[0],
            name = idAndName[idAndName.Length - 1],
            // Stands for the user to the other services' stand-ins, which know the user by it.
            accessToken = "local-fb-" + idAndName[0],
        };
        Directory.CreateDirectory(Path.GetDirectoryName(SessionPath));
        File.WriteAllText(SessionPath, JsonConvert.SerializeObject(s_Session));
        string text = JsonConvert.SerializeObject(new Dictionary<string, object> {
            { "is_logged_in", true }, { "user_id", s_Session.userId }, { "access_token", s_Session.accessToken }, { "granted_scopes", scope } });
        MainThread.Post(() => callback(new FBResult(text)));
    }

    public static void Logout()
    {
        s_Session = null;
        if (File.Exists(SessionPath))
        {
            File.Delete(SessionPath);
        }
    }

    /// <summary>
    /// Answers queries about the signed-in user: "me" (or the user's id) and "?ids=..." for the ids it
    /// knows, with the fields asked for (those it has no value for come as null), and "me/friends".
    /// The user has no friends. The rest is an error, as from Graph.
    /// </summary>
    public static void API(string query, HttpMethod method, FacebookDelegate callback, Dictionary<string, string> formData = null)
    {
        FBResult result;
        string[] pathAndQuery = query.TrimStart('/').Split(new[] { '?' }, 2);
        string path = pathAndQuery[0].StartsWith("v2.") ? pathAndQuery[0].Substring(pathAndQuery[0].IndexOf('/') + 1) : pathAndQuery[0];
        Dictionary<string, string> parameters = (pathAndQuery.Length > 1 ? pathAndQuery[1] : "").Split('&')
            .Select(p => p.Split(new[] { '=' }, 2)).Where(p => p.Length == 2).ToDictionary(p => p[0], p => p[1]);
        string ids;
        if (s_Session == null)
        {
            result = new FBResult(null, "An active access token must be used to query information about the current user.");
        }
        else if (method != HttpMethod.GET)
        {
            result = new FBResult(null, "Unsupported request: " + method + " " + query);
        }
        else if (path == "me" || path == s_Session.userId)
        {
            result = new FBResult(JsonConvert.SerializeObject(Me(parameters)));
        }
        else if (path == "me/friends")
        {
            result = new FBResult(JsonConvert.SerializeObject(NoFriends()));
        }
        else if (path == "" && parameters.TryGetValue("ids", out ids) && ids.Split(',').All(id => id == s_Session.userId))
        {
            result = new FBResult(JsonConvert.SerializeObject(new Dictionary<string, object> { { s_Session.userId, Me(parameters) } }));
        }
        else
        {
            result = new FBResult(null, "Unsupported get request: " + query);
        }
        MainThread.Post(() => callback(result));
    }

    /// <summary>The user's fields named in the "fields" parameter (by default id and name).</summary>
    private static Dictionary<string, object> Me(Dictionary<string, string> parameters)
    {
        string fields;
        if (!parameters.TryGetValue("fields", out fields))
        {
            fields = "id,name";
        }
        Dictionary<string, object> me = new Dictionary<string, object> { { "id", s_Session.userId } };
        int depth = 0;
        int start = 0;
        for (int i = 0; i <= fields.Length; i++)
        {
            if (i == fields.Length || (fields[i] == ',' && depth == 0))
            {
                string field = fields.Substring(start, i - start).Split('.', '(')[0];
                me[field] = field == "id" ? s_Session.userId
                    : field == "name" ? s_Session.name
                    : field == "friends" ? NoFriends()
                    : field == "picture" ? new Dictionary<string, object> { { "data", new Dictionary<string, object> {
                        { "url", string.Format("https://graph.facebook.com/{0}/picture?type=normal", s_Session.userId) } } } }
                    : (object)null;
                start = i + 1;
            }
            else if (fields[i] == '(') depth++;
            else if (fields[i] == ')') depth--;
        }
        return me;
    }

    private static Dictionary<string, object> NoFriends()
    {
        return new Dictionary<string, object> { { "data", new List<object>() } };
    }
}

namespace Facebook
{
    public enum HttpMethod
    {
        GET,
        POST,
        DELETE,
    }

    /// <summary>The SDK's logging helper.</summary>
    public static class Util
    {
        public static void Log(string message)
        {
            Debug.Log(message);
        }

        public static void LogError(string message)
        {
            Debug.LogError(message);
        }
    }
}
