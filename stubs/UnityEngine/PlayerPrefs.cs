// Stand-in for Unity's PlayerPrefs (outside code no registry serves), kept in a JSON file: PlayerPrefs.json in the working
// directory, or the file that the environment variable PLAYERPREFS_PATH names. A later run sees what Save wrote.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private static Dictionary<string, JsonElement> s_Values;

        internal static string FilePath { get { return Environment.GetEnvironmentVariable("PLAYERPREFS_PATH") ?? "PlayerPrefs.json"; } }

        private static Dictionary<string, JsonElement> Values
        {
            get
            {
                if (s_Values == null)
                    s_Values = File.Exists(FilePath)
                        ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(FilePath))
                        : new Dictionary<string, JsonElement>();
                return s_Values;
            }
        }

        internal static void Forget() { s_Values = null; }

        private static void Set(string key, object value) { Values[key] = JsonSerializer.SerializeToElement(value); }

        private static bool TryGet(string key, JsonValueKind kind, out JsonElement value)
        {
            return Values.TryGetValue(key, out value) && value.ValueKind == kind;
        }

        public static void SetInt(string key, int value) { Set(key, new Dictionary<string, int> { { "int", value } }); }
        public static void SetFloat(string key, float value) { Set(key, new Dictionary<string, float> { { "float", value } }); }
        public static void SetString(string key, string value) { Set(key, value); }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return TryGet(key, JsonValueKind.Object, out var v) && v.TryGetProperty("int", out var i) ? i.GetInt32() : defaultValue;
        }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            return TryGet(key, JsonValueKind.Object, out var v) && v.TryGetProperty("float", out var f) ? f.GetSingle() : defaultValue;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return TryGet(key, JsonValueKind.String, out var v) ? v.GetString() : defaultValue;
        }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void DeleteKey(string key) { Values.Remove(key); }
        public static void DeleteAll() { Values.Clear(); }

        /// <summary>
        /// Only Save writes the file here, whereas Unity also writes preferences to disk when the
        /// application quits, so changes never saved are lost at process end in this stub.
        /// </summary>
        public static void Save()
        {
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Values, new JsonSerializerOptions { WriteIndented = true }));
        }
    }
}
