// Stand-in for Unity's PlayerPrefs (UnityEngine): int/float/string values kept in a JSON file
// (PlayerPrefs.json in Application.persistentDataPath), read lazily and written on every change.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, object> values;

        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        static Dictionary<string, object> Values
        {
            get
            {
                if (values != null) return values;
                values = new Dictionary<string, object>();
                if (File.Exists(FilePath))
                {
                    try
                    {
                        foreach (var p in JObject.Parse(File.ReadAllText(FilePath)).Properties())
                        {
                            if (p.Value.Type == JTokenType.Integer) values[p.Name] = (int)p.Value;
                            else if (p.Value.Type == JTokenType.Float) values[p.Name] = (float)p.Value;
                            else if (p.Value.Type == JTokenType.String) values[p.Name] = (string)p.Value;
                        }
                    }
                    catch (System.Exception e) { Debug.LogWarning("PlayerPrefs file unreadable: " + e.Message); }
                }
                return values;
            }
        }

        static void Write()
        {
            var o = new JObject();
            foreach (var kv in Values)
            {
                if (kv.Value is int i) o[kv.Key] = i;
                else if (kv.Value is float f) o[kv.Key] = new JValue((double)f);
                else o[kv.Key] = (string)kv.Value;
            }
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, o.ToString());
        }

        /// <summary>
        /// Each set writes the whole file at once, unlike Unity, which holds changes in memory and
        /// writes them to disk on Save or when the application quits.
        /// </summary>
        static void Set(string key, object value) { Values[key] = value; Write(); }

        public static void SetFloat(string key, float value) => Set(key, value);

        public static float GetFloat(string key, float defaultValue = 0f) =>
            Values.TryGetValue(key, out object v) && v is float f ? f : defaultValue;

        public static void DeleteAll() { Values.Clear(); Write(); }
        public static void Save() => Write();
    }
}
