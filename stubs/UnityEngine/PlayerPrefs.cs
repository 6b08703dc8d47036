// Stand-in for Unity's UnityEngine.PlayerPrefs: kept in memory, loaded from and flushed to the JSON file named by the PLAYERPREFS environment variable.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private static Store _store;

        private static string Path => Environment.GetEnvironmentVariable("PLAYERPREFS");

        private static Store Data
        {
            get
            {
                if (_store == null)
                {
                    string path = Path;
                    _store = !string.IsNullOrEmpty(path) && File.Exists(path) ? JsonConvert.DeserializeObject<Store>(File.ReadAllText(path)) : null;
                    _store = _store ?? new Store();
                }
                return _store;
            }
        }

        public static bool HasKey(string key) => Data.Strings.ContainsKey(key) || Data.Ints.ContainsKey(key);

        public static string GetString(string key) => GetString(key, "");

        public static string GetString(string key, string defaultValue) => Data.Strings.TryGetValue(key, out string value) ? value : defaultValue;

        public static void SetString(string key, string value)
        {
            Data.Ints.Remove(key);
            Data.Strings[key] = value;
        }

        public static int GetInt(string key) => GetInt(key, 0);

        public static int GetInt(string key, int defaultValue) => Data.Ints.TryGetValue(key, out int value) ? value : defaultValue;

        public static void SetInt(string key, int value)
        {
            Data.Strings.Remove(key);
            Data.Ints[key] = value;
        }

        /// <summary>
        /// Changes reach the file only here, and only when PLAYERPREFS is set. Unity also writes
        /// prefs to disk when the application quits, which this stub never does.
        /// </summary>
        public static void Flush()
        {
            string path = Path;
            if (!string.IsNullOrEmpty(path))
            {
                File.WriteAllText(path, JsonConvert.SerializeObject(Data, Formatting.Indented));
            }
        }

        internal static void Reset()
        {
            _store = null;
        }

        private class Store
        {
            [JsonProperty("strings")]
            public Dictionary<string, string> Strings = new Dictionary<string, string>();
            [JsonProperty("ints")]
            public Dictionary<string, int> Ints = new Dictionary<string, int>();
        }
    }
}
