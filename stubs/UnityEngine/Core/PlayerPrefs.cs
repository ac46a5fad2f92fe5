// Stand-in for UnityEngine.PlayerPrefs (Unity engine, not rebuilt): the key/value store, kept in the
// file PlayerPrefs.json under Application.persistentDataPath; written on Save and on quit.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        class Store
        {
            public Dictionary<string, int> Ints = new Dictionary<string, int>();
            public Dictionary<string, float> Floats = new Dictionary<string, float>();
            public Dictionary<string, string> Strings = new Dictionary<string, string>();
        }

        static Store s_store;
        static string s_file;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

        static Store Current
        {
            get
            {
                string file = FilePath;
                if (s_store == null || s_file != file)
                {
                    s_file = file;
                    s_store = File.Exists(file) ? JsonConvert.DeserializeObject<Store>(File.ReadAllText(file)) : new Store();
                }
                return s_store;
            }
        }

        static void Remove(string key)
        {
            Current.Ints.Remove(key);
            Current.Floats.Remove(key);
            Current.Strings.Remove(key);
        }

        public static void SetInt(string key, int value)
        {
            Remove(key);
            Current.Ints[key] = value;
        }

        public static void SetFloat(string key, float value)
        {
            Remove(key);
            Current.Floats[key] = value;
        }

        public static void SetString(string key, string value)
        {
            Remove(key);
            Current.Strings[key] = value;
        }

        public static int GetInt(string key) { return GetInt(key, 0); }
        public static float GetFloat(string key) { return GetFloat(key, 0f); }
        public static string GetString(string key) { return GetString(key, ""); }

        public static int GetInt(string key, int defaultValue)
        {
            int value;
            return Current.Ints.TryGetValue(key, out value) ? value : defaultValue;
        }

        public static float GetFloat(string key, float defaultValue)
        {
            float value;
            return Current.Floats.TryGetValue(key, out value) ? value : defaultValue;
        }

        public static string GetString(string key, string defaultValue)
        {
            string value;
            return Current.Strings.TryGetValue(key, out value) ? value : defaultValue;
        }

        public static bool HasKey(string key)
        {
            return Current.Ints.ContainsKey(key) || Current.Floats.ContainsKey(key) || Current.Strings.ContainsKey(key);
        }

        public static void DeleteKey(string key) { Remove(key); }

        public static void Save()
        {
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(Current, Formatting.Indented));
        }

        internal static void Forget()
        {
            s_store = null;
        }
    }
}
