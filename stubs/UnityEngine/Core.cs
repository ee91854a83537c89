// Stand-in for Unity's core services: Time, Debug (written to standard output), Application,
// PlayerPrefs (kept in a file under Engine.DataPath), Resources (src/Resources as copied to the
// output), TextAsset, Sprite, Texture2D, Input (a state that the host or a test sets) and the
// inspector attributes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static class Time
    {
        internal static double timeD, unscaledTimeD;
        public static float timeScale = 1f;
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float time => (float)timeD;
        public static int frameCount { get; private set; }

        internal static void Advance(float dt)
        {
            unscaledDeltaTime = dt;
            deltaTime = dt * timeScale;
            fixedDeltaTime = deltaTime;
            unscaledTimeD += dt;
            timeD += deltaTime;
            frameCount++;
        }

        internal static void Reset()
        {
            timeD = unscaledTimeD = 0; timeScale = 1; deltaTime = unscaledDeltaTime = 0; frameCount = 0; fixedDeltaTime = 0.02f;
        }
    }

    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Debug
    {
        public static bool isDebugBuild => true;

        static void Write(LogType type, object message)
        {
            string line = (type == LogType.Log ? "" : "[" + type + "] ") + (message ?? "Null");
            Engine.Logs.Add(line);
            Console.WriteLine(line);
        }

        public static void Log(object message) => Write(LogType.Log, message);
        public static void Log(object message, Object context) => Write(LogType.Log, message);
        public static void LogWarning(object message) => Write(LogType.Warning, message);
        public static void LogWarning(object message, Object context) => Write(LogType.Warning, message);
        public static void LogError(object message) => Write(LogType.Error, message);
        public static void LogError(object message, Object context) => Write(LogType.Error, message);
        public static void LogException(Exception exception) => Write(LogType.Exception, exception?.GetType().Name + ": " + exception?.Message);
        // Lines are drawn in the editor's scene view only; nothing is rendered here.
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration = 0) { }
    }

    public enum RuntimePlatform { OSXEditor = 0, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxEditor = 16 }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
    public enum SystemLanguage { English = 10, Indonesian = 16, Unknown = 42 }

    public static class Application
    {
        /// <summary>The URLs the game asked the phone to open, for the tests to read.</summary>
        public static readonly List<string> OpenedUrls = new List<string>();
        public static bool QuitRequested;

        static Application() => Engine.OnReset(() => { OpenedUrls.Clear(); QuitRequested = false; internetReachability = NetworkReachability.NotReachable; });

        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static SystemLanguage systemLanguage => SystemLanguage.English;
        /// <summary>No network unless a test's own call says so (set is stub-only).</summary>
        public static NetworkReachability internetReachability { get; set; }
        public static string persistentDataPath => Engine.DataPath;
        public static string streamingAssetsPath => Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
        public static void Quit() => QuitRequested = true;
        public static void OpenURL(string url) => OpenedUrls.Add(url);
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, object> values;

        static PlayerPrefs() => Engine.OnReset(() => values = null);

        static string FilePath => Path.Combine(Engine.DataPath, "PlayerPrefs.json");

        static Dictionary<string, object> Values
        {
            get
            {
                if (values != null) return values;
                values = new Dictionary<string, object>();
                if (File.Exists(FilePath))
                    foreach (var kv in JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(FilePath)))
                        values[kv.Key] = kv.Value is long l ? (object)(int)l : kv.Value is double d ? (object)(float)d : kv.Value;
                return values;
            }
        }

        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0) => Values.TryGetValue(key, out var v) ? v is float f ? f : v is int i ? i : defaultValue : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        public static void SetInt(string key, int value) => Values[key] = value;
        public static void SetFloat(string key, float value) => Values[key] = value;
        public static void SetString(string key, string value) => Values[key] = value;
        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static void DeleteKey(string key) => Values.Remove(key);

        public static void Save()
        {
            Directory.CreateDirectory(Engine.DataPath);
            var typed = Values.ToDictionary(kv => kv.Key, kv => kv.Value is float f ? (object)(double)f : kv.Value);
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(typed, Formatting.Indented));
        }
    }

    public class TextAsset : Object
    {
        readonly string content;
        public TextAsset() : this("") { }
        public TextAsset(string text) { content = text; }
        public string text => content;
    }

    /// <summary>The art is missing: a sprite is a blank placeholder with a name.</summary>
    public class Sprite : Object { }

    public static class Resources
    {
        static readonly Dictionary<string, Object> registered = new Dictionary<string, Object>();
        static Resources() => Engine.OnReset(registered.Clear);

        /// <summary>Stub-only: puts an object (a prefab a test built) under a Resources path.</summary>
        public static void Add(string path, Object obj) => registered[path] = obj;

        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
        public static Object Load(string path) => Load(path, typeof(Object));
        public static Object Load(string path, Type type)
        {
            if (registered.TryGetValue(path, out var o) && type.IsInstanceOfType(o)) return o;
            if (!type.IsAssignableFrom(typeof(TextAsset))) return null;
            string dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path) ?? "");
            if (!Directory.Exists(dir)) return null;
            string file = Directory.GetFiles(dir, Path.GetFileName(path) + ".*").OrderBy(f => f).FirstOrDefault();
            return file == null ? null : new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
        }
        public static T[] LoadAll<T>(string path) where T : Object =>
            registered.Where(kv => kv.Key.StartsWith(path) && kv.Value is T).Select(kv => (T)kv.Value).ToArray();
    }

    public enum KeyCode { None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow }

    public static class Input
    {
        static readonly HashSet<string> held = new HashSet<string>(), heldBefore = new HashSet<string>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        /// <summary>Stub-only: presses or releases a key.</summary>
        public static void SetKey(KeyCode key, bool down) => Set("key:" + key, down);
        /// <summary>Stub-only: presses or releases a virtual button of the input settings ("Jump"...).</summary>
        public static void SetButton(string button, bool down) => Set("button:" + button, down);
        /// <summary>Stub-only: sets a virtual axis of the input settings ("Horizontal"...).</summary>
        public static void SetAxis(string axis, float value) => axes[axis] = value;

        static void Set(string id, bool down) { if (down) held.Add(id); else held.Remove(id); }
        internal static void EndFrame() { heldBefore.Clear(); heldBefore.UnionWith(held); }
        internal static void Reset() { held.Clear(); heldBefore.Clear(); axes.Clear(); }

        public static bool GetKey(KeyCode key) => held.Contains("key:" + key);
        public static bool GetKeyDown(KeyCode key) => held.Contains("key:" + key) && !heldBefore.Contains("key:" + key);
        public static bool GetKeyUp(KeyCode key) => !held.Contains("key:" + key) && heldBefore.Contains("key:" + key);
        public static bool GetButton(string b) => held.Contains("button:" + b);
        public static bool GetButtonDown(string b) => held.Contains("button:" + b) && !heldBefore.Contains("button:" + b);
        public static bool GetButtonUp(string b) => !held.Contains("button:" + b) && heldBefore.Contains("button:" + b);
        public static float GetAxis(string axis) => axes.TryGetValue(axis, out var v) ? v : 0f;
    }

    // ---- inspector attributes: they change nothing at run time ----
    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    public abstract class PropertyAttribute : Attribute { }
    public sealed class HeaderAttribute : PropertyAttribute { public HeaderAttribute(string header) { } }
    public sealed class SpaceAttribute : PropertyAttribute { public SpaceAttribute() { } public SpaceAttribute(float height) { } }
    public sealed class TooltipAttribute : PropertyAttribute { public TooltipAttribute(string tooltip) { } }
    public sealed class RangeAttribute : PropertyAttribute { public RangeAttribute(float min, float max) { } }
    public sealed class ExecuteInEditMode : Attribute { }
    public sealed class CreateAssetMenuAttribute : Attribute { public string fileName { get; set; } public string menuName { get; set; } public int order { get; set; } }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0, m_Type1, m_Type2;
        public RequireComponent(Type t) { m_Type0 = t; }
        public RequireComponent(Type t, Type t1) { m_Type0 = t; m_Type1 = t1; }
        public RequireComponent(Type t, Type t1, Type t2) { m_Type0 = t; m_Type1 = t1; m_Type2 = t2; }
    }
}
