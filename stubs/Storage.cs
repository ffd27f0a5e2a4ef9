// Stand-in for UnityEngine.Application.persistentDataPath, PlayerPrefs and JsonUtility: only what
// src/ calls. PlayerPrefs are kept in a file in the data folder so they last from one start to
// the next; JsonUtility hands on to System.Text.Json.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace UnityEngine
{
    public static class Application
    {
        static string dataPath;

        /// <summary>An existing per-user data folder; the host and tests may point it elsewhere.</summary>
        public static string persistentDataPath
        {
            get
            {
                if (dataPath == null)
                {
                    dataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "DesktopPet");
                }
                Directory.CreateDirectory(dataPath);
                return dataPath;
            }
            set
            {
                dataPath = value;
                // Unity's persistentDataPath is read-only; setting it here also makes PlayerPrefs
                // load from the new folder.
                PlayerPrefs.Reload();
            }
        }
    }

    public static class PlayerPrefs
    {
        class Store
        {
            public Dictionary<string, float> floats = new Dictionary<string, float>();
            public Dictionary<string, int> ints = new Dictionary<string, int>();
        }

        static Store store;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "playerprefs.json"); } }

        static Store Loaded
        {
            get
            {
                if (store == null)
                {
                    store = File.Exists(FilePath) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(FilePath), JsonUtility.options) : new Store();
                }
                return store;
            }
        }

        public static float GetFloat(string key) { return GetFloat(key, 0f); }
        public static float GetFloat(string key, float defaultValue) { return Loaded.floats.TryGetValue(key, out float v) ? v : defaultValue; }
        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue) { return Loaded.ints.TryGetValue(key, out int v) ? v : defaultValue; }

        public static void SetFloat(string key, float value)
        {
            Loaded.floats[key] = value;
            // Writes the file on each set, where Unity holds changes until Save or quit.
            Save();
        }

        public static void SetInt(string key, int value)
        {
            Loaded.ints[key] = value;
            Save();
        }

        public static void Save() { File.WriteAllText(FilePath, JsonSerializer.Serialize(Loaded, JsonUtility.options)); }

        internal static void Reload() { store = null; }
    }

    public static class JsonUtility
    {
        internal static readonly JsonSerializerOptions options = new JsonSerializerOptions
        {
            IncludeFields = true,
            Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
        };

        /// <summary>
        /// Unlike Unity's JsonUtility, this writes public properties and skips private
        /// [SerializeField] fields.
        /// </summary>
        public static string ToJson(object obj) { return JsonSerializer.Serialize(obj, obj.GetType(), options); }
        public static T FromJson<T>(string json) { return JsonSerializer.Deserialize<T>(json, options); }
    }
}
