// Stand-in for the Unity engine: Application, PlayerPrefs (a JSON file under persistentDataPath),
// SystemInfo, Debug (prints to the console), Screen, QualitySettings, Input, Camera and JsonUtility.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text.Json.Nodes;

namespace UnityEngine
{
    public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        /// <summary>The environment variable PERSISTENT_DATA_PATH if set, else a folder under the temp dir.</summary>
        public static string persistentDataPath
        {
            get
            {
                var p = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(p)) p = Path.Combine(Path.GetTempPath(), "ObvoTra");
                Directory.CreateDirectory(p);
                return p;
            }
        }
        // The player settings' version and package name.
        public static string version => "1.0";
        public static string identifier => "com.example.aPoliceStory";
        public static bool isPlaying => !EngineHost.quitRequested;
        public static int targetFrameRate { get; set; } = -1;
        public static NetworkReachability internetReachability => EngineHost.Reachability;
        /// <summary>
        /// Only logs the URL, where Unity hands it to the system to open.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("OpenURL: " + url);
        /// <summary>Ends the run: the player stops after this frame and Execute answers false.</summary>
        public static void Quit() => EngineHost.quitRequested = true;
    }

    public static class QualitySettings
    {
        public static int vSyncCount { get; set; } = 1;
    }

    public static class Screen
    {
        public static int width { get; set; } = 1920;
        public static int height { get; set; } = 1080;
    }

    public static class SystemInfo
    {
        /// <summary>Stable for the persistent data folder: kept in a file there.</summary>
        public static string deviceUniqueIdentifier
        {
            get
            {
                var f = Path.Combine(Application.persistentDataPath, "deviceUniqueIdentifier");
                if (File.Exists(f)) return File.ReadAllText(f).Trim();
                var id = Guid.NewGuid().ToString("N");
                File.WriteAllText(f, id);
                return id;
            }
        }
        public static string deviceModel => "PC";
        public static string operatingSystem => RuntimeInformation.OSDescription;
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, object> values;
        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
        static Dictionary<string, object> Values => values ??= Load();

        internal static void Reload() => values = Load();

        static Dictionary<string, object> Load()
        {
            var d = new Dictionary<string, object>();
            if (!File.Exists(FilePath)) return d;
            var root = JsonNode.Parse(File.ReadAllText(FilePath)).AsObject();
            foreach (var p in root["int"]?.AsObject() ?? new JsonObject()) d[p.Key] = p.Value.GetValue<int>();
            foreach (var p in root["string"]?.AsObject() ?? new JsonObject()) d[p.Key] = p.Value.GetValue<string>();
            return d;
        }

        /// <summary>Writes the prefs file (each change is written at once, as Unity writes them when the app quits).</summary>
        public static void Save()
        {
            var root = new JsonObject { ["int"] = new JsonObject(), ["string"] = new JsonObject() };
            foreach (var kv in Values)
                root[kv.Value is int ? "int" : "string"][kv.Key] = JsonValue.Create(kv.Value);
            File.WriteAllText(FilePath, root.ToJsonString());
        }

        static void Set(string key, object v) { Values[key] = v; Save(); }
        static T Get<T>(string key, T def) => Values.TryGetValue(key, out var v) && v is T t ? t : def;

        public static int GetInt(string key, int defaultValue = 0) => Get(key, defaultValue);
        public static void SetInt(string key, int value) => Set(key, value);
        public static string GetString(string key, string defaultValue = "") => Get(key, defaultValue);
        public static void SetString(string key, string value) => Set(key, value ?? "");
        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static void DeleteAll() { Values.Clear(); Save(); }
    }

    public static class Debug
    {
        static readonly object gate = new object();
        /// <summary>
        /// Always true here, while in Unity it is true only in the editor and in development
        /// builds.
        /// </summary>
        public static bool isDebugBuild => true;
        static void Write(string prefix, object message)
        {
            // Writes one prefixed line to EngineHost.Out with no stack trace or context object
            // attached.
            lock (gate) EngineHost.Out.WriteLine(prefix + (message is null ? "Null" : message.ToString()));
        }
        public static void Log(object message) => Write("", message);
        public static void LogWarning(object message) => Write("Warning: ", message);
        public static void LogError(object message) => Write("Error: ", message);
        /// <summary>
        /// Keeps at most four stack lines and drops those with System.Reflection frames, where
        /// Unity logs the whole trace.
        /// </summary>
        public static void LogException(Exception exception) =>
            Write("Exception: ", exception.GetType().FullName + ": " + exception.Message + Environment.NewLine +
                string.Join(Environment.NewLine, (exception.StackTrace ?? "").Split('\n').Where(l => !l.Contains(" System.Reflection.")).Take(4).Select(l => l.TrimEnd())));
    }

    // The keys that the scripts read.
    public enum KeyCode { M = 109, X = 120, Z = 122, UpArrow = 273, DownArrow, RightArrow, LeftArrow, RightControl = 305, LeftAlt = 308 }

    public static class Input
    {
        static readonly Dictionary<KeyCode, double> held = new Dictionary<KeyCode, double>();
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();

        /// <summary>The key goes down before the next frame and is held that many seconds of unscaled time (0: one frame).</summary>
        internal static void Press(KeyCode key, float seconds)
        {
            if (!held.ContainsKey(key)) down.Add(key);
            held[key] = Time.unscaledTime + seconds;
        }
        internal static void EndFrame()
        {
            down.Clear();
            foreach (var k in held.Where(k => k.Value <= Time.unscaledTime + 1e-5).Select(k => k.Key).ToList()) held.Remove(k);
        }
        internal static void Clear() { held.Clear(); down.Clear(); }

        public static bool GetKey(KeyCode key) => held.ContainsKey(key);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
    }

    /// <summary>An orthographic camera looking down +z; the view is orthographicSize high (half) and Screen's aspect wide.</summary>
    public sealed class Camera : Behaviour
    {
        [SerializeField] float m_OrthographicSize = 5;
        public float orthographicSize { get => m_OrthographicSize; set => m_OrthographicSize = value; }
        public float aspect => Screen.width / (float)Screen.height;

        public static Camera main => EngineHost.LiveObjects().Where(g => g.activeInHierarchy && g.tag == "MainCamera").Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);

        /// <summary>
        /// Always projects orthographically and ignores the viewport rect, where Unity projects a
        /// perspective camera by its field of view. For example, with orthographicSize 5 on a
        /// 1920x1080 screen, w is about 8.889. A point 2 units right of the camera then lands at x
        /// = (2/8.889 + 1) * 0.5 * 1920, about 1176.
        /// </summary>
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            var local = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            float h = m_OrthographicSize, w = h * aspect;
            return new Vector3((local.x / w + 1) * 0.5f * Screen.width, (local.y / h + 1) * 0.5f * Screen.height, local.z);
        }
    }

    /// <summary>Unity's JSON: the public and [SerializeField] fields (not properties) of the object.</summary>
    public static class JsonUtility
    {
        public static string ToJson(object obj) => obj == null ? "" : Write(obj, obj.GetType()).ToJsonString();
        public static T FromJson<T>(string json)
        {
            if (string.IsNullOrEmpty(json)) return default;
            var o = Activator.CreateInstance(typeof(T), true);
            Fill(o, JsonNode.Parse(json) as JsonObject);
            return (T)o;
        }

        /// <summary>
        /// GetFields with NonPublic does not return private fields declared in a base class. Such
        /// [SerializeField] fields are therefore skipped here, whereas Unity serializes them. The
        /// class also needs no [Serializable] attribute here.
        /// </summary>
        static IEnumerable<FieldInfo> Fields(Type t) => t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
            .Where(f => !f.IsInitOnly && (f.Attributes & System.Reflection.FieldAttributes.NotSerialized) == 0 && (f.IsPublic || f.IsDefined(typeof(SerializeField))) && !typeof(Delegate).IsAssignableFrom(f.FieldType));

        static JsonNode Write(object v, Type t)
        {
            // A null field of a class type is written as JSON null here, where Unity writes an
            // object with the default field values.
            if (v == null) return t == typeof(string) ? JsonValue.Create("") : null;
            if (v is string s) return JsonValue.Create(s);
            if (t.IsEnum) return JsonValue.Create(Convert.ToInt64(v));
            if (v is bool b) return JsonValue.Create(b);
            // A float is widened to double, so 0.1f is written as 0.10000000149011612 where Unity
            // writes 0.1. Reading it back still gives 0.1f.
            if (v is float || v is double) return JsonValue.Create(Convert.ToDouble(v, CultureInfo.InvariantCulture));
            if (t.IsPrimitive) return JsonValue.Create(Convert.ToInt64(v, CultureInfo.InvariantCulture));
            if (v is IList list)
            {
                var a = new JsonArray();
                var et = t.IsArray ? t.GetElementType() : t.GetGenericArguments().FirstOrDefault() ?? typeof(object);
                foreach (var x in list) a.Add(Write(x, et));
                return a;
            }
            var o = new JsonObject();
            foreach (var f in Fields(t)) o[f.Name] = Write(f.GetValue(v), f.FieldType);
            return o;
        }

        static void Fill(object target, JsonObject json)
        {
            if (json == null) return;
            foreach (var f in Fields(target.GetType()))
                if (json.TryGetPropertyValue(f.Name, out var n) && n != null) f.SetValue(target, Read(n, f.FieldType));
        }

        static object Read(JsonNode n, Type t)
        {
            if (t == typeof(string)) return n is JsonValue ? n.ToString() : n.ToJsonString();
            if (t.IsEnum) return Enum.ToObject(t, n.GetValue<long>());
            if (t == typeof(bool)) return n.GetValue<bool>();
            if (t.IsPrimitive) return Convert.ChangeType(n.GetValue<double>(), t, CultureInfo.InvariantCulture);
            if (t.IsArray || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)))
            {
                var et = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                var items = n.AsArray().Select(x => Read(x, et)).ToList();
                if (t.IsArray) { var a = Array.CreateInstance(et, items.Count); for (int i = 0; i < items.Count; i++) a.SetValue(items[i], i); return a; }
                var l = (IList)Activator.CreateInstance(t);
                foreach (var x in items) l.Add(x);
                return l;
            }
            var o = Activator.CreateInstance(t, true);
            Fill(o, n as JsonObject);
            return o;
        }
    }
}
