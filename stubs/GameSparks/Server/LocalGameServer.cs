// Stand-in for the game's GameSparks backend (its players, its cloud-code events postTime, aroundTime and
// getLeaderboardCount, and its leaderboards), answering in process with no network. State is kept in
// gamesparks_server.json in the data folder, read at first use and written on every change.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using GameSparks.Core;
using Newtonsoft.Json;
using UnityEngine.StandIn;

namespace GameSparks.Server
{
    public static class LocalGameServer
    {
        class Player
        {
            public string userId;
            public string displayName;
            public string authToken;
            public string deviceId;
            public Dictionary<string, string> externalIds = new Dictionary<string, string>();
        }

        class State
        {
            public List<Player> players = new List<Player>();
            // Each partition's entries: userId, when, and the attributes the time was posted with.
            public Dictionary<string, List<Dictionary<string, object>>> boards = new Dictionary<string, List<Dictionary<string, object>>>();
        }

        /// <summary>The game's leaderboards and the postTime attributes that partition them.</summary>
        static readonly Dictionary<string, string[]> Leaderboards = new Dictionary<string, string[]>
        {
            { "levelTimeLeaderboard", new[] { "game", "level", "carTier" } },
            { "countryLevelTimeLeaderboard", new[] { "game", "level", "carTier", "country" } },
        };

        static State s_State;
        static string s_Path;

        static string StatePath { get { return Path.Combine(Engine.DataDir, "gamesparks_server.json"); } }

        static State Data
        {
            get
            {
                if (s_State == null || s_Path != StatePath)
                {
                    s_Path = StatePath;
                    s_State = File.Exists(s_Path) ? JsonConvert.DeserializeObject<State>(File.ReadAllText(s_Path)) : new State();
                }
                return s_State;
            }
        }

        static void Save() { File.WriteAllText(StatePath, JsonConvert.SerializeObject(Data, Formatting.Indented)); }

        /// <summary>
        /// A partition's short code, built as the game builds it (SMLevelTimeLeaderboard.GetShortCode): the
        /// board, then "field.value" for each field that has a value, sorted, all joined by dots, e.g.
        /// "levelTimeLeaderboard.carTier.2.game.g.level.l1".
        /// </summary>
        static string ShortCode(string board, GSData attributes)
        {
            return string.Format("{0}.{1}", board, string.Join(".", Leaderboards[board]
                .Where(field => null != attributes.BaseData.GetValueOrDefault(field))
                .Select(field => string.Format("{0}.{1}", field, attributes.BaseData[field])).OrderBy(row => row).ToArray()));
        }

        static GSData Reply(Dictionary<string, object> data) { return new GSData(data); }

        static GSData Error(string key, string value)
        {
            return Reply(new Dictionary<string, object> { { "error", new Dictionary<string, object> { { key, value } } } });
        }

        /// <summary>Answers one request sent with the client's auth token.</summary>
        public static GSData Handle(GSData request, string authToken)
        {
            Player player = string.IsNullOrEmpty(authToken) ? null : Data.players.Find(p => p.authToken == authToken);
            string type = request.GetString("@class");
            if (type == ".DeviceAuthenticationRequest") return DeviceAuthentication(request);
            if (type == ".FacebookConnectRequest") return SocialConnect(request, player, "FB");
            if (type == ".TwitterConnectRequest") return SocialConnect(request, player, "TW");
            if (type == ".GooglePlayConnectRequest") return SocialConnect(request, player, "GP");
            if (player == null) return Error("authentication", "NOTAUTHORIZED");
            switch (type)
            {
                case ".AccountDetailsRequest":
                    // The real server placed the player by address; here the country is a setting:
                    // the GAME_COUNTRY environment variable, else GB.
                    string country = Environment.GetEnvironmentVariable("GAME_COUNTRY");
                    return Reply(new Dictionary<string, object> {
                        { "userId", player.userId }, { "displayName", player.displayName }, { "externalIds", ExternalIds(player) },
                        { "location", new Dictionary<string, object> { { "country", string.IsNullOrEmpty(country) ? "GB" : country } } } });
                case ".EndSessionRequest":
                    player.authToken = null;
                    Save();
                    return Reply(new Dictionary<string, object>());
                case ".LogEventRequest":
                    return LogEvent(request, player);
                case ".LeaderboardDataRequest":
                case ".AroundMeLeaderboardRequest":
                    return LeaderboardData(request, player, type == ".AroundMeLeaderboardRequest");
            }
            return Error("@class", "UNSUPPORTED");
        }

        static GSData DeviceAuthentication(GSData request)
        {
            string deviceId = request.GetString("deviceId");
            if (string.IsNullOrEmpty(deviceId)) return Error("deviceId", "REQUIRED");
            Player player = Data.players.Find(p => p.deviceId == deviceId);
            bool newPlayer = player == null;
            if (newPlayer)
            {
                player = NewPlayer();
                player.deviceId = deviceId;
            }
            return SignIn(player, newPlayer);
        }

        /// <summary>
        /// The real server asked the provider whose token it was. The sign-in stand-ins' tokens read
        /// "local-(provider)-(user id)", so the user id is read from the token. A known account signs its
        /// player in; a new one is linked to the signed-in player unless doNotLinkToCurrentPlayer, else
        /// gets a new player.
        /// </summary>
        static GSData SocialConnect(GSData request, Player current, string kind)
        {
            string token = request.GetString("accessToken");
            string[] parts = (token ?? "").Split(new[] { '-' }, 3);
            if (parts.Length < 3 || parts[0] != "local") return Error("accessToken", "INVALID");
            string socialId = parts[2];
            Player player = Data.players.Find(p => p.externalIds.GetValueOrDefault(kind) == socialId);
            bool newPlayer = false;
            if (player == null)
            {
                newPlayer = current == null || request.GetBoolean("doNotLinkToCurrentPlayer") == true;
                player = newPlayer ? NewPlayer() : current;
                player.externalIds[kind] = socialId;
            }
            // The real server named the player from the provider's profile: Facebook's name, else the user's id.
            if (player.displayName == null) player.displayName = (kind == "FB" ? FB.NameFor(token) : null) ?? socialId;
            return SignIn(player, newPlayer);
        }

        static Player NewPlayer()
        {
            Player player = new Player { userId = Guid.NewGuid().ToString("N").Substring(0, 24) };
            Data.players.Add(player);
            return player;
        }

        static GSData SignIn(Player player, bool newPlayer)
        {
            player.authToken = Guid.NewGuid().ToString();
            Save();
            return Reply(new Dictionary<string, object> {
                { "authToken", player.authToken }, { "userId", player.userId }, { "displayName", player.displayName }, { "newPlayer", newPlayer } });
        }

        static Dictionary<string, object> ExternalIds(Player player)
        {
            return player.externalIds.ToDictionary(pair => pair.Key, pair => (object)pair.Value);
        }

        static GSData LogEvent(GSData request, Player player)
        {
            switch (request.GetString("eventKey"))
            {
                case "postTime": return PostTime(request, player);
                case "aroundTime":
                    {
                        string code = request.GetString("leaderboardShortCode");
                        if (!IsLeaderboard(code)) return Error("leaderboardShortCode", "INVALID");
                        long time = request.GetNumber("time") ?? 0;
                        List<Dictionary<string, object>> rows = Ranked(code, null);
                        // Up to count rows faster than the time and count rows from it on.
                        int at = rows.Count(row => Convert.ToInt64(row["time"]) < time);
                        int count = request.GetInt("count") ?? 0;
                        int first = Math.Max(0, at - count);
                        return ScriptData("data", rows.Skip(first).Take(at + count - first).ToList<object>());
                    }
                case "getLeaderboardCount":
                    {
                        string code = request.GetString("leaderboardShortCode");
                        if (!IsLeaderboard(code)) return Error("leaderboardShortCode", "INVALID");
                        return ScriptData("entryCount", Entries(code).Count);
                    }
            }
            return Error("eventKey", "INVALID");
        }

        static GSData ScriptData(string key, object value)
        {
            return Reply(new Dictionary<string, object> { { "scriptData", new Dictionary<string, object> { { key, value } } } });
        }

        /// <summary>Posts the time to the partition of every leaderboard, keeping each player's best (lowest) time.</summary>
        static GSData PostTime(GSData request, Player player)
        {
            long? time = request.GetNumber("time");
            if (time == null) return Error("time", "REQUIRED");
            foreach (string board in Leaderboards.Keys)
            {
                List<Dictionary<string, object>> entries = Entries(ShortCode(board, request));
                Dictionary<string, object> old = entries.Find(entry => (string)entry["userId"] == player.userId);
                if (old != null && Convert.ToInt64(old["time"]) <= time) continue;
                entries.Remove(old);
                Dictionary<string, object> posted = new Dictionary<string, object> { { "userId", player.userId }, { "when", DateTime.UtcNow.ToString("yyyy-MM-dd'T'HH:mm'Z'", CultureInfo.InvariantCulture) } };
                foreach (var attribute in request.BaseData)
                    if (attribute.Key != "@class" && attribute.Key != "eventKey") posted[attribute.Key] = attribute.Value;
                entries.Add(posted);
            }
            Save();
            return Reply(new Dictionary<string, object>());
        }

        static bool IsLeaderboard(string code) { return code != null && Leaderboards.ContainsKey(code.Split('.')[0]); }

        static List<Dictionary<string, object>> Entries(string code)
        {
            List<Dictionary<string, object>> entries;
            if (!Data.boards.TryGetValue(code, out entries)) Data.boards[code] = entries = new List<Dictionary<string, object>>();
            return entries;
        }

        /// <summary>
        /// The partition's rows, fastest first, ranked from 1. For a social list only the player and their
        /// friends count; nothing here gives a player friends, so it holds just the player.
        /// </summary>
        static List<Dictionary<string, object>> Ranked(string code, Player socialOf)
        {
            int rank = 0;
            return Entries(code).OrderBy(entry => Convert.ToInt64(entry["time"]))
                .Where(entry => socialOf == null || (string)entry["userId"] == socialOf.userId)
                .Select(entry =>
                {
                    Player player = Data.players.Find(p => p.userId == (string)entry["userId"]);
                    Dictionary<string, object> row = new Dictionary<string, object>(entry);
                    row["rank"] = (long)++rank;
                    row["userName"] = player.displayName;
                    row["externalIds"] = ExternalIds(player);
                    return row;
                }).ToList();
        }

        /// <summary>
        /// A page from offset, or for around-me the player's row with up to entryCount rows either side
        /// (an error NO_ENTRY when the player has none).
        /// </summary>
        static GSData LeaderboardData(GSData request, Player player, bool aroundMe)
        {
            string code = request.GetString("leaderboardShortCode");
            if (!IsLeaderboard(code)) return Error("leaderboardShortCode", "INVALID");
            List<Dictionary<string, object>> rows = Ranked(code, request.GetBoolean("social") == true ? player : null);
            int count = request.GetInt("entryCount") ?? 50;
            int first = request.GetInt("offset") ?? 0;
            if (aroundMe)
            {
                int mine = rows.FindIndex(row => (string)row["userId"] == player.userId);
                if (mine < 0) return Error("leaderboardShortCode", "NO_ENTRY");
                first = Math.Max(0, mine - count);
                count = mine + count + 1 - first;
            }
            return Reply(new Dictionary<string, object> { { "leaderboardShortCode", code }, { "data", rows.Skip(first).Take(count).ToList<object>() } });
        }
    }
}
