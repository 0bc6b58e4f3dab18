// Stand-in for the Unity engine (UnityEngine): time, application, saved preferences, logging, resources, JSON and
// scene loading, written for this project.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float unscaledTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float timeScale = 1f;
        public static float fixedDeltaTime = 0.02f;
    }

    public static class Application
    {
        /// <summary>
        /// Always true in this stub; Unity gives false in the Editor outside Play mode.
        /// </summary>
        public static bool isPlaying { get { return true; } }

        // The folder named by PERSISTENT_DATA_PATH, else one under the user's local application data.
        public static string persistentDataPath
        {
            // Unity builds this path from the platform and the company and product names, and
            // reads no environment variable.
            get
            {
                string path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "UnityPlayer");
                return path;
            }
        }

        /// <summary>
        /// Only prints the URL; Unity hands it to the system to open.
        /// </summary>
        public static void OpenURL(string url) { Console.WriteLine("[url] " + url); }

        public static AsyncOperation LoadLevelAsync(string name) { return SceneManagement.SceneManager.LoadSceneAsync(name); }
    }

    /// <summary>
    /// Kept in a file in persistentDataPath, written on each change.
    /// </summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, object> values;
        static string loadedFrom;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

        static Dictionary<string, object> Values
        {
            get
            {
                if (values == null || loadedFrom != FilePath)
                {
                    loadedFrom = FilePath;
                    values = new Dictionary<string, object>();
                    if (File.Exists(loadedFrom))
                        foreach (var e in JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(loadedFrom)))
                            values[e.Key] = e.Value is long l ? (object)(int)l : e.Value is double d ? (float)d : e.Value;
                }
                return values;
            }
        }

        static void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(loadedFrom));
            File.WriteAllText(loadedFrom, JsonConvert.SerializeObject(values));
        }

        /// <summary>
        /// Writes the whole file on every change; Unity keeps changes in memory until
        /// PlayerPrefs.Save or quit.
        /// </summary>
        static void Set(string key, object value)
        {
            Values[key] = value;
            Save();
        }

        static T Get<T>(string key, T defaultValue) { return Values.TryGetValue(key, out object v) && v is T t ? t : defaultValue; }

        public static int GetInt(string key, int defaultValue = 0) { return Get(key, defaultValue); }
        public static float GetFloat(string key, float defaultValue = 0f) { return Get(key, defaultValue); }
        public static string GetString(string key, string defaultValue = "") { return Get(key, defaultValue); }
        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetFloat(string key, float value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value); }
        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void DeleteKey(string key) { Values.Remove(key); Save(); }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine("[log] " + message); }
        public static void LogWarning(object message) { Console.WriteLine("[warning] " + message); }
        public static void LogError(object message) { Console.WriteLine("[error] " + message); }
    }

    public static class Resources
    {
        // One AudioClip per file in Resources/<path> beside the program, named by the file name.
        public static Object[] LoadAll(string path)
        {
            // Turns every loose file on disk into an AudioClip. Unity loads assets of any type
            // from Resources folders built into the player.
            string dir = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            if (!Directory.Exists(dir)) return new Object[0];
            return Directory.GetFiles(dir).OrderBy(f => f).Select(f => (Object)AudioClip.FromFile(f)).ToArray();
        }
    }

    public static class JsonUtility
    {
        // Unity's rules: public and [SerializeField] fields, no properties.
        class FieldsResolver : DefaultContractResolver
        {
            protected override IList<JsonProperty> CreateProperties(Type type, MemberSerialization memberSerialization)
            {
                return Host.SerializedFields(type).Where(f => f.DeclaringType.Assembly != typeof(Host).Assembly).Select(f =>
                {
                    JsonProperty p = CreateProperty(f, memberSerialization);
                    p.Readable = p.Writable = true;
                    return p;
                }).ToList();
            }

            protected override JsonObjectContract CreateObjectContract(Type objectType)
            {
                JsonObjectContract contract = base.CreateObjectContract(objectType);
                contract.DefaultCreator = () => Host.NewInstance(objectType);
                contract.DefaultCreatorNonPublic = false;
                return contract;
            }
        }

        static readonly JsonSerializerSettings settings = new JsonSerializerSettings
        {
            ContractResolver = new FieldsResolver(),
            ObjectCreationHandling = ObjectCreationHandling.Replace
        };

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            JsonConvert.PopulateObject(json, objectToOverwrite, settings);
        }
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class SpaceAttribute : Attribute { public SpaceAttribute(float height) { } }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();

        // The host says how a scene is built, as the scene file would.
        public static void Register(string sceneName, Action build) { builders[sceneName] = build; }

        /// <summary>
        /// Destroys every root not kept by DontDestroyOnLoad, builds the scene, then wakes its objects.
        /// </summary>
        public static void LoadScene(string sceneName)
        {
            // Builds the scene within this call; Unity finishes a LoadScene call in the next
            // frame.
            foreach (GameObject go in Host.roots.ToArray()) if (!go.dontDestroyOnLoad) Host.DestroyNow(go);
            var before = new HashSet<GameObject>(Host.roots);
            Host.suspended++;
            try { builders[sceneName](); }
            finally { Host.suspended--; }
            foreach (GameObject go in Host.roots.ToArray()) if (!before.Contains(go) && go.activeSelf) Host.Activate(go);
        }

        // Loads at the end of the frame.
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            Host.sceneToLoad = sceneName;
            return Host.sceneLoad = new AsyncOperation();
        }
    }
}
