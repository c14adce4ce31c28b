// Stand-in for the Unity engine's PlayerPrefs: kept in memory, written as JSON to
// <Engine.DataFolder>/PlayerPrefs.json on Save() and at quit, read back at Engine.Boot.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        class Store
        {
            public Dictionary<string, int> ints = new Dictionary<string, int>();
            public Dictionary<string, float> floats = new Dictionary<string, float>();
            public Dictionary<string, string> strings = new Dictionary<string, string>();
        }
        static Store s = new Store();

        static string FilePath { get { return Path.Combine(Engine.DataFolder, "PlayerPrefs.json"); } }

        public static int GetInt(string key, int defaultValue = 0) { return s.ints.TryGetValue(key, out int v) ? v : defaultValue; }
        public static float GetFloat(string key, float defaultValue = 0f) { return s.floats.TryGetValue(key, out float v) ? v : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { return s.strings.TryGetValue(key, out string v) ? v : defaultValue; }
        public static void SetInt(string key, int value) { DeleteKey(key); s.ints[key] = value; }
        public static void SetFloat(string key, float value) { DeleteKey(key); s.floats[key] = value; }
        public static void SetString(string key, string value) { DeleteKey(key); s.strings[key] = value ?? ""; }
        public static bool HasKey(string key) { return s.ints.ContainsKey(key) || s.floats.ContainsKey(key) || s.strings.ContainsKey(key); }
        public static void DeleteKey(string key) { s.ints.Remove(key); s.floats.Remove(key); s.strings.Remove(key); }
        public static void DeleteAll() { s = new Store(); }

        public static void Save()
        {
            Directory.CreateDirectory(Engine.DataFolder);
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(s, Formatting.Indented));
        }
        internal static void Load()
        {
            s = File.Exists(FilePath) ? JsonConvert.DeserializeObject<Store>(File.ReadAllText(FilePath)) ?? new Store() : new Store();
        }
    }
}
