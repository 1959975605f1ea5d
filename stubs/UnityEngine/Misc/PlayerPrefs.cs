// Stand-in of UnityEngine.PlayerPrefs (engine stand-in): kept in a JSON file under Application.persistentDataPath.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private class Store
        {
            public Dictionary<string, string> Strings { get; set; } = new Dictionary<string, string>();
            public Dictionary<string, int> Ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, float> Floats { get; set; } = new Dictionary<string, float>();
        }

        /// <summary>
        /// Lets any thread call these methods, whereas Unity allows PlayerPrefs only on the main
        /// thread.
        /// </summary>
        private static readonly object _lock = new object();
        private static Store _store;
        private static string _loadedPath;

        private static string FilePath { get { return Path.Combine(Application.persistentDataPath, "playerprefs.json"); } }

        // Read lazily, and again whenever persistentDataPath points somewhere else.
        private static Store Current
        {
            get
            {
                var path = FilePath;
                if (_store == null || _loadedPath != path)
                {
                    _loadedPath = path;
                    _store = File.Exists(path) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(path)) : new Store();
                }
                return _store;
            }
        }

        private static void Write()
        {
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Current));
        }

        private static void Set<T>(Dictionary<string, T> map, string key, T value)
        {
            Current.Strings.Remove(key);
            Current.Ints.Remove(key);
            Current.Floats.Remove(key);
            map[key] = value;
            // Every set writes the whole file at once, whereas Unity keeps changes in memory until
            // Save or quit, so Save here only rewrites what is already on disk.
            Write();
        }

        private static T Get<T>(Dictionary<string, T> map, string key, T defaultValue)
        {
            T value;
            return map.TryGetValue(key, out value) ? value : defaultValue;
        }

        public static string GetString(string key, string defaultValue) { lock (_lock) { return Get(Current.Strings, key, defaultValue); } }
        public static string GetString(string key) { return GetString(key, ""); }
        public static int GetInt(string key, int defaultValue) { lock (_lock) { return Get(Current.Ints, key, defaultValue); } }
        public static float GetFloat(string key, float defaultValue) { lock (_lock) { return Get(Current.Floats, key, defaultValue); } }

        public static void SetString(string key, string value) { lock (_lock) { Set(Current.Strings, key, value); } }
        public static void SetInt(string key, int value) { lock (_lock) { Set(Current.Ints, key, value); } }
        public static void SetFloat(string key, float value) { lock (_lock) { Set(Current.Floats, key, value); } }

        public static void DeleteKey(string key)
        {
            lock (_lock)
            {
                Current.Strings.Remove(key);
                Current.Ints.Remove(key);
                Current.Floats.Remove(key);
                Write();
            }
        }

        public static void DeleteAll()
        {
            lock (_lock)
            {
                _store = new Store();
                _loadedPath = FilePath;
                Write();
            }
        }

        public static void Save()
        {
            lock (_lock)
            {
                Write();
            }
        }
    }
}
