// Part of the stand-in for the Unity engine (UnityEngine), written for this project: PlayerPrefs kept in one JSON file
// in the data folder, read at first use and written on every change.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, object> s_Values;
        static string FilePath { get { return Path.Combine(Engine.DataDir, "playerprefs.json"); } }
        static Dictionary<string, object> Values
        {
            get
            {
                if (s_Values != null) return s_Values;
                s_Values = new Dictionary<string, object>();
                if (File.Exists(FilePath))
                    foreach (var p in JObject.Parse(File.ReadAllText(FilePath)))
                        s_Values[p.Key] = p.Value.Type == JTokenType.Integer ? (object)p.Value.ToObject<int>() : p.Value.Type == JTokenType.Float ? (object)p.Value.ToObject<float>() : p.Value.ToObject<string>();
                return s_Values;
            }
        }
        /// <summary>
        /// Every change writes the file straight away, where Unity keeps changes in memory until
        /// Save is called or the application quits.
        /// </summary>
        static void Set(string key, object value) { Values[key] = value; Save(); }
        static T Get<T>(string key, T def) { return Values.TryGetValue(key, out object v) && v is T t ? t : def; }

        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value); }
        public static int GetInt(string key) { return Get(key, 0); }
        public static string GetString(string key) { return Get(key, ""); }
        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void DeleteKey(string key) { if (Values.Remove(key)) Save(); }
        public static void DeleteAll() { Values.Clear(); Save(); }
        public static void Save()
        {
            string tmp = FilePath + ".tmp";
            File.WriteAllText(tmp, JsonConvert.SerializeObject(Values, Formatting.Indented));
            File.Move(tmp, FilePath, true);
        }
    }
}
