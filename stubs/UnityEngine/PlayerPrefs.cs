// Stand-in for UnityEngine.PlayerPrefs: a JSON file "playerprefs.json" in the folder named by
// UNITY_PLAYERPREFS_DIR (default: "saves" in the current directory). Every change is written through,
// so a killed process keeps its data. Ints, floats and strings keep their kind, as in Unity.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private static Dictionary<string, object> sValues;
        private static string sFile;

        internal static void Reset()
        {
            sValues = null;
        }

        private static Dictionary<string, object> Values
        {
            get
            {
                if (sValues == null)
                {
                    string dir = Environment.GetEnvironmentVariable("UNITY_PLAYERPREFS_DIR");
                    sFile = Path.Combine(string.IsNullOrEmpty(dir) ? Path.Combine(Directory.GetCurrentDirectory(), "saves") : dir, "playerprefs.json");
                    sValues = File.Exists(sFile)
                        ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(sFile)) ?? new Dictionary<string, object>()
                        : new Dictionary<string, object>();
                }
                return sValues;
            }
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return Values.TryGetValue(key, out object v) && v is long l ? (int)l : defaultValue;
        }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            return Values.TryGetValue(key, out object v) && v is double d ? (float)d : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            Set(key, value);
        }

        public static void SetInt(string key, int value)
        {
            Set(key, (long)value);
        }

        public static void SetFloat(string key, float value)
        {
            Set(key, (double)value);
        }

        public static bool HasKey(string key)
        {
            return Values.ContainsKey(key);
        }

        public static void DeleteKey(string key)
        {
            Values.Remove(key);
            Save();
        }

        public static void DeleteAll()
        {
            Values.Clear();
            Save();
        }

        public static void Save()
        {
            string json = JsonConvert.SerializeObject(Values, Formatting.Indented);
            Directory.CreateDirectory(Path.GetDirectoryName(sFile));
            string temp = sFile + ".tmp";
            File.WriteAllText(temp, json);
            if (File.Exists(sFile))
            {
                File.Delete(sFile);
            }
            File.Move(temp, sFile);
        }

        private static void Set(string key, object value)
        {
            Values[key] = value;
            Save();
        }
    }
}
