// Stand-in for UnityEngine.PlayerPrefs: preferences kept in a file (PlayerPrefs.json) in Application.persistentDataPath.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        private static Dictionary<string, JsonElement> Read()
            => File.Exists(FilePath) ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(FilePath)) : new Dictionary<string, JsonElement>();

        /// <summary>
        /// Each set rewrites the whole file at once, while Unity keeps changes in memory until Save
        /// or quit.
        /// </summary>
        private static void Write(string key, object value)
        {
            Dictionary<string, JsonElement> all = Read();
            all[key] = JsonSerializer.SerializeToElement(value);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(all));
        }

        public static bool HasKey(string key) => Read().ContainsKey(key);

        public static void SetFloat(string key, float value) => Write(key, value);

        public static float GetFloat(string key, float defaultValue = 0f)
            => Read().TryGetValue(key, out JsonElement e) && e.ValueKind == JsonValueKind.Number ? e.GetSingle() : defaultValue;
    }
}
