// Stand-in for the GameSparks SDK's core (GameSparks.Core): the GS entry point, its JSON-like data
// objects and the typed request/response bases. Requests go to the local game server stand-in
// (Server/LocalGameServer.cs), never to the network; each is answered on the next engine frame, on the
// main thread, as the SDK delivered its responses.
using System;
using System.Collections;
using System.Collections.Generic;
using GameSparks.Platforms;
using GameSparks.Server;
using Newtonsoft.Json;
using UnityEngine;

namespace GameSparks.Core
{
    public static class GS
    {
        static PlatformBase s_Platform;
        static List<KeyValuePair<GSRequestData, Action<GSData>>> s_Queue = new List<KeyValuePair<GSRequestData, Action<GSData>>>();

        /// <summary>The platform object keeps the player's id and auth token and pumps the responses.
        /// A hidden one is made on first use unless a PlatformBase is already in the scene.</summary>
        public static PlatformBase GSPlatform { get { EnsurePlatform(); return s_Platform; } }

        static void EnsurePlatform()
        {
            if (s_Platform != null) return;
            GameObject go = new GameObject("GameSparks");
            go.hideFlags = HideFlags.HideAndDontSave;
            UnityEngine.Object.DontDestroyOnLoad(go);
            s_Platform = go.AddComponent<LocalPlatform>();
        }

        public static bool Authenticated { get { return !string.IsNullOrEmpty(GSPlatform.AuthToken); } }

        /// <summary>Forgets the signed-in player.</summary>
        public static void Reset()
        {
            GSPlatform.UserId = "";
            GSPlatform.AuthToken = "";
        }

        internal static void Attach(PlatformBase platform)
        {
            if (s_Platform == null) s_Platform = platform;
        }

        internal static void Send(GSRequestData request, Action<GSData> onResponse)
        {
            EnsurePlatform();
            s_Queue.Add(new KeyValuePair<GSRequestData, Action<GSData>>(request, onResponse));
        }

        /// <summary>Answers what was sent before this frame; requests sent from a callback wait a frame.</summary>
        internal static void Update(PlatformBase platform)
        {
            if (platform != s_Platform) return;
            var batch = s_Queue.ToArray();
            s_Queue.Clear();
            foreach (var item in batch)
            {
                GSData response = LocalGameServer.Handle(item.Key, platform.AuthToken);
                if (!response.BaseData.ContainsKey("error"))
                {
                    if (response.GetString("authToken") != null)
                    {
                        platform.AuthToken = response.GetString("authToken");
                        platform.UserId = response.GetString("userId");
                    }
                    else if (item.Key.GetString("@class") == ".EndSessionRequest")
                        platform.AuthToken = "";
                }
                try { item.Value(response); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }
    }

    /// <summary>String-keyed JSON-like data: values are strings, numbers, booleans, nested
    /// Dictionary&lt;string, object&gt; objects and List&lt;object&gt; lists.</summary>
    public class GSData
    {
        public GSData() : this(null) { }
        public GSData(Dictionary<string, object> data) { BaseData = data ?? new Dictionary<string, object>(); }

        public Dictionary<string, object> BaseData { get; private set; }
        public string JSON { get { return JsonConvert.SerializeObject(BaseData); } }

        object Get(string key)
        {
            object value;
            return BaseData.TryGetValue(key, out value) ? value : null;
        }

        public string GetString(string key) { return Get(key) as string; }
        public bool? GetBoolean(string key) { return Get(key) as bool?; }
        public long? GetNumber(string key)
        {
            object value = Get(key);
            return value == null || value is string ? (long?)null : Convert.ToInt64(value);
        }
        public int? GetInt(string key) { return (int?)GetNumber(key); }
        public GSData GetObject(string key)
        {
            Dictionary<string, object> value = Get(key) as Dictionary<string, object>;
            return value == null ? null : new GSData(value);
        }
        public List<object> GetObjectList(string key) { return Get(key) as List<object>; }
    }

    public class GSObject : GSData
    {
        public GSObject(Dictionary<string, object> data) : base(data) { }
    }

    public class GSRequestData : GSData
    {
        public void AddString(string key, string value) { BaseData[key] = value; }
        public void AddNumber(string key, long value) { BaseData[key] = value; }
        public void AddBoolean(string key, bool value) { BaseData[key] = value; }
        public void AddStringList(string key, List<string> value) { BaseData[key] = value == null ? null : new List<object>(value); }
    }

    /// <summary>A list of the reply wrapped item by item.</summary>
    public class GSEnumerable<T> : IEnumerable<T>
    {
        List<object> items;
        Func<GSData, T> wrap;

        public GSEnumerable(List<object> items, Func<GSData, T> wrap)
        {
            this.items = items ?? new List<object>();
            this.wrap = wrap;
        }

        public IEnumerator<T> GetEnumerator()
        {
            foreach (object item in items)
                yield return wrap(item as GSData ?? new GSData((Dictionary<string, object>)item));
        }

        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public abstract class GSTypedRequest<TRequest, TResponse> where TResponse : GSTypedResponse
    {
        protected GSRequestData request = new GSRequestData();

        protected GSTypedRequest(string requestType)
        {
            request.AddString("@class", "." + requestType);
        }

        protected abstract GSTypedResponse BuildResponse(GSObject response);

        public void Send(Action<TResponse> callback)
        {
            GS.Send(request, (data) =>
            {
                TResponse response = (TResponse)BuildResponse(new GSObject(data.BaseData));
                if (callback != null) callback(response);
            });
        }
    }

    /// <summary>A reply: errors stand under "error", cloud-code output under "scriptData".</summary>
    public class GSTypedResponse
    {
        protected GSData response;

        public GSTypedResponse(GSData response) { this.response = response; }

        public GSData BaseData { get { return response; } }
        public bool HasErrors { get { return response.BaseData.ContainsKey("error"); } }
        public GSData Errors { get { return response.GetObject("error"); } }
        public GSData ScriptData { get { return response.GetObject("scriptData"); } }
        public string JSONString { get { return response.JSON; } }
    }
}

public static class GameSparksSettings
{
    public static bool PreviewBuild { get; set; }
}
