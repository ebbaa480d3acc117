// Stand-in for the Unity engine (plain, called members only): scenes, resources, player prefs and analytics.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        internal static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
        internal static Scene active = new Scene { name = "" };
        internal static string pending;
        internal static readonly List<AsyncOperation> loading = new List<AsyncOperation>();

        public static Scene GetActiveScene() => active;
        // During a frame the load happens at the frame's end; outside a frame, at once.
        public static void LoadScene(string sceneName)
        {
            // Unlike Unity, this stub loads at once when called outside a frame; Unity always
            // finishes the load in a later frame.
            if (Engine.inFrame) pending = sceneName;
            else Load(sceneName);
        }
        /// <summary>
        /// An unknown scene name still yields an operation here, and the error is logged only when
        /// the load runs. Unity logs the error at once and returns null.
        /// </summary>
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            var op = new AsyncOperation { scene = sceneName, startFrame = Time.frameCount };
            loading.Add(op);
            return op;
        }

        internal static void Reset() { scenes.Clear(); active = new Scene { name = "" }; pending = null; loading.Clear(); }

        // Called at the frame's start: a started load is ready (0.9) one frame later.
        internal static void Progress()
        {
            foreach (var op in loading) if (Time.frameCount > op.startFrame) op.progress = 0.9f;
        }

        // Called at the frame's end: the pending load, else the first async load that may activate.
        internal static void EndOfFrame()
        {
            var name = pending;
            pending = null;
            var op = name == null ? loading.FirstOrDefault(o => o.progress >= 0.9f && o.allowSceneActivation) : null;
            if (op != null) { loading.Remove(op); name = op.scene; }
            if (name != null) Load(name);
            if (op != null) { op.progress = 1; op.isDone = true; }
        }

        // Destroys every object but the DontDestroyOnLoad ones (assets are apart), runs the builder, then Awake/OnEnable.
        internal static void Load(string sceneName)
        {
            int index = scenes.FindIndex(s => s.name == sceneName);
            if (index < 0) { Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings."); return; }
            foreach (var go in Engine.objects.ToArray())
                if (go.transform.parent == null && !go.dontDestroy && !go.destroyed) Engine.DestroyNow(go);
            Engine.pendingDestroy.RemoveAll(p => p.obj == null);
            active = new Scene { name = sceneName };
            Engine.building = true;
            try { scenes[index].build(); }
            finally { Engine.building = false; }
            foreach (var mb in Engine.behaviours.ToArray()) if (!mb.awoken) Engine.Wake(mb);
        }
    }
}

namespace UnityEngine
{
    public static class Resources
    {
        internal static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
        static readonly Dictionary<string, Object> read = new Dictionary<string, Object>();
        static readonly JsonSerializerOptions json = new JsonSerializerOptions { IncludeFields = true, Converters = { new JsonStringEnumConverter() } };
        internal static void Reset() { assets.Clear(); read.Clear(); }

        public static Object Load(string path) => Load<Object>(path);
        // A host asset (a component is taken from an asset's object), else a ScriptableObject from Resources/<path>.json.
        public static T Load<T>(string path) where T : Object
        {
            if (assets.TryGetValue(path, out var a))
            {
                if (a is T t) return t;
                if (a is GameObject go && typeof(Component).IsAssignableFrom(typeof(T))) return (T)(object)go.GetComponent(typeof(T));
                return null;
            }
            var file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
            return typeof(ScriptableObject).IsAssignableFrom(typeof(T)) && File.Exists(file) ? (T)Read(file, typeof(T)) : null;
        }
        public static T[] LoadAll<T>(string path) where T : Object
        {
            var found = new List<T>();
            foreach (var kv in assets.OrderBy(k => k.Key, StringComparer.Ordinal))
                if (kv.Key.StartsWith(path + "/") && kv.Value is T t) found.Add(t);
            var dir = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            if (typeof(ScriptableObject).IsAssignableFrom(typeof(T)) && Directory.Exists(dir))
                foreach (var file in Directory.GetFiles(dir, "*.json").OrderBy(f => f, StringComparer.Ordinal))
                    found.Add((T)Read(file, typeof(T)));
            return found.ToArray();
        }

        // One object per file, the same one each time; fields (public or [SerializeField]) filled by name.
        static Object Read(string file, Type type)
        {
            var key = type.FullName + "|" + file;
            if (read.TryGetValue(key, out var done)) return done;
            var so = (Object)Activator.CreateInstance(type, true);
            so.name = Path.GetFileNameWithoutExtension(file);
            using (var doc = JsonDocument.Parse(File.ReadAllText(file)))
                foreach (var p in doc.RootElement.EnumerateObject())
                {
                    var f = type.GetField(p.Name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                    // Fields that reference a UnityEngine Object are skipped, so they stay unset.
                    // Unity restores such asset references when it loads a ScriptableObject.
                    if (f == null || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false)) || typeof(Object).IsAssignableFrom(f.FieldType)) continue;
                    f.SetValue(so, JsonSerializer.Deserialize(p.Value.GetRawText(), f.FieldType, json));
                }
            return read[key] = so;
        }
    }

    /// <summary>
    /// Values live only in this process's memory and are lost when it exits. Unity writes them to
    /// platform storage and keeps them across runs.
    /// </summary>
    public static class PlayerPrefs
    {
        internal static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        public static int GetInt(string key) => GetInt(key, 0);
        public static int GetInt(string key, int defaultValue) => values.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key) => GetFloat(key, 0);
        public static float GetFloat(string key, float defaultValue) => values.TryGetValue(key, out var v) && v is float f ? f : defaultValue;
        public static string GetString(string key) => GetString(key, "");
        public static string GetString(string key, string defaultValue) => values.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        public static void SetInt(string key, int value) => values[key] = value;
        public static void SetFloat(string key, float value) => values[key] = value;
        public static void SetString(string key, string value) => values[key] = value;
        public static bool HasKey(string key) => values.ContainsKey(key);
        public static void DeleteKey(string key) => values.Remove(key);
        public static void DeleteAll() => values.Clear();
    }
}

namespace UnityEngine.Analytics
{
    public static class Analytics
    {
        public static readonly List<KeyValuePair<string, IDictionary<string, object>>> sent = new List<KeyValuePair<string, IDictionary<string, object>>>();
        /// <summary>
        /// Nothing is sent anywhere: each event is only appended to the sent list, and no result is
        /// returned. Unity posts the event to the Analytics service and returns an AnalyticsResult.
        /// </summary>
        public static void CustomEvent(string customEventName, IDictionary<string, object> eventData) =>
            sent.Add(new KeyValuePair<string, IDictionary<string, object>>(customEventName, eventData));
    }
}
