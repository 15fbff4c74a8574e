// Stand-in for the engine's PlayerPrefs: string settings kept in a JSON file named by GAME_PLAYERPREFS.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private static Dictionary<string, string> values;

        private static string FilePath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("GAME_PLAYERPREFS");
                if (string.IsNullOrEmpty(path))
                {
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "playerprefs.json");
                }
                return path;
            }
        }

        private static Dictionary<string, string> Values
        {
            get
            {
                if (values == null)
                {
                    string path = FilePath;
                    // A missing or empty file holds no settings yet, as on the engine's first start.
                    string text = File.Exists(path) ? File.ReadAllText(path) : "";
                    values = text.Length > 0
                        ? JsonSerializer.Deserialize<Dictionary<string, string>>(text)
                        : new Dictionary<string, string>();
                }
                return values;
            }
        }

        public static bool HasKey(string key)
        {
            return Values.ContainsKey(key);
        }

        public static string GetString(string key)
        {
            return GetString(key, "");
        }

        public static string GetString(string key, string defaultValue)
        {
            string value;
            return Values.TryGetValue(key, out value) ? value : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            // Each change is written to the file at once, whereas Unity keeps changes in memory
            // until Save is called or the application quits.
            Values[key] = value;
            Save();
        }

        public static void DeleteKey(string key)
        {
            Values.Remove(key);
            Save();
        }

        public static void Save()
        {
            string path = FilePath;
            string folder = Path.GetDirectoryName(Path.GetFullPath(path));
            Directory.CreateDirectory(folder);
            File.WriteAllText(path, JsonSerializer.Serialize(Values));
        }

        // Forgets what was read, so the next call reads the file again (tests switch files).
        public static void Reload()
        {
            values = null;
        }
    }
}
