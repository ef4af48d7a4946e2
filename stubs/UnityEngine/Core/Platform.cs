// Stand-in for Unity's engine (not Unity): the application's folders, PlayerPrefs and JsonUtility.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class Application
    {
        // Read from the environment on each access, the folder made when missing
        public static string persistentDataPath => Folder("UNITY_PERSISTENT_DATA_PATH", "");
        public static string streamingAssetsPath => Folder("UNITY_STREAMING_ASSETS_PATH", "StreamingAssets");

        static string Folder(string variable, string under)
        {
            string path = Environment.GetEnvironmentVariable(variable);
            if (string.IsNullOrEmpty(path))
            {
                string home = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
                path = Path.Combine(home, ".local", "share", "ArenaShooter", under).TrimEnd('/');
            }
            Directory.CreateDirectory(path);
            return path;
        }

        public static void Quit()
        {
            // Here Quit only sets a flag on Host and returns; Unity's Application.Quit shuts the
            // player down.
            Host.quitRequested = true;
        }
    }

    // Kept in PlayerPrefs.json in persistentDataPath, read and written on each call
    public static class PlayerPrefs
    {
        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        static Dictionary<string, object> Load()
        {
            try
            {
                Dictionary<string, object> d = JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(FilePath));
                return d ?? new Dictionary<string, object>();
            }
            catch (Exception)
            {
                return new Dictionary<string, object>();
            }
        }

        static void Store(string key, object value)
        {
            Dictionary<string, object> d = Load();
            if (value == null)
                d.Remove(key);
            else
                d[key] = value;
            // The file is rewritten on every set or delete, whereas Unity keeps PlayerPrefs in
            // memory until PlayerPrefs.Save or the application quits.
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(d, Formatting.Indented));
        }

        public static bool HasKey(string key) => Load().ContainsKey(key);
        public static void DeleteKey(string key) => Store(key, null);

        public static string GetString(string key, string defaultValue = "")
        {
            return Load().TryGetValue(key, out object v) && v is string s ? s : defaultValue;
        }

        public static void SetString(string key, string value) => Store(key, value ?? "");
    }

    // Fields as Unity serializes them: public ones and [SerializeField] ones, no properties
    public static class JsonUtility
    {
        sealed class FieldResolver : DefaultContractResolver
        {
            protected override IList<JsonProperty> CreateProperties(Type type, MemberSerialization memberSerialization)
            {
                List<JsonProperty> list = new List<JsonProperty>();
                for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                {
                    List<JsonProperty> own = new List<JsonProperty>();
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        // Only [NonSerialized] and delegate fields are skipped here, so readonly
                        // fields and fields whose type lacks [Serializable] are kept, unlike
                        // Unity, which leaves both out.
                        if (f.IsDefined(typeof(NonSerializedAttribute)) || !(f.IsPublic || f.IsDefined(typeof(SerializeField))) || typeof(Delegate).IsAssignableFrom(f.FieldType))
                            continue;
                        JsonProperty p = CreateProperty(f, memberSerialization);
                        p.Readable = p.Writable = true;
                        own.Add(p);
                    }
                    list.InsertRange(0, own);
                }
                return list;
            }
        }

        static readonly JsonSerializerSettings settings = new JsonSerializerSettings
        {
            ContractResolver = new FieldResolver(),
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore
        };

        public static string ToJson(object obj)
        {
            return obj == null ? "" : JsonConvert.SerializeObject(obj, settings);
        }

        public static T FromJson<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json, settings);
        }
    }
}
