// Stand-in for the Unity engine's runtime statics (Unity engine API, not available here): Time,
// Debug, Application, Screen, SystemInfo, PlayerPrefs, Resources, TextAsset. The host sets their
// inputs through Host; what the scripts record (logs, opened URLs, loaded levels) is kept for it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float realtimeSinceStartup { get; internal set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static int frameCount { get; internal set; }
    }

    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Debug
    {
        /// <summary>
        /// Fixed at true, where Unity gives false in a player that is not a development build.
        /// </summary>
        public static bool isDebugBuild { get { return true; } }
        public static void Log(object message) { Write(LogType.Log, message); }
        public static void Log(object message, Object context) { Write(LogType.Log, message); }
        public static void LogWarning(object message) { Write(LogType.Warning, message); }
        public static void LogWarning(object message, Object context) { Write(LogType.Warning, message); }
        public static void LogError(object message) { Write(LogType.Error, message); }
        public static void LogError(object message, Object context) { Write(LogType.Error, message); }
        public static void LogException(Exception exception) { Write(LogType.Exception, exception); }
        public static void LogException(Exception exception, Object context) { Write(LogType.Exception, exception); }

        static void Write(LogType type, object message)
        {
            string text = message == null ? "Null" : message.ToString();
            Host.Log.Add(new KeyValuePair<LogType, string>(type, text));
            if (Host.EchoLog) Console.WriteLine(type == LogType.Log ? text : type + ": " + text);
        }
    }

    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
    public enum ThreadPriority { Low = 0, BelowNormal = 1, Normal = 2, High = 4 }

    public static class Application
    {
        internal static string s_root;
        static string Folder(string name)
        {
            if (s_root == null) s_root = Path.Combine(Path.GetTempPath(), "unity-standin-" + Environment.ProcessId);
            string p = Path.Combine(s_root, name);
            Directory.CreateDirectory(p);
            return p;
        }
        public static string persistentDataPath { get { return Folder("persistent"); } }
        public static string temporaryCachePath { get { return Folder("cache"); } }
        public static string streamingAssetsPath { get { return Folder("StreamingAssets"); } }
        // On Android the application's package file (a zip that the host writes there), else the data folder.
        public static string dataPath { get { return platform == RuntimePlatform.Android ? Path.Combine(Folder("Data"), "base.apk") : Folder("Data"); } }
        public static RuntimePlatform platform { get; internal set; } = RuntimePlatform.LinuxPlayer;
        public static bool isEditor { get { return false; } }
        public static bool isPlaying { get { return true; } }
        public static NetworkReachability internetReachability { get; internal set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static ThreadPriority backgroundLoadingPriority { get; set; } = ThreadPriority.BelowNormal;
        public static int loadedLevel { get; internal set; }
        public static string loadedLevelName { get; internal set; } = "";

        public static void OpenURL(string url) { Host.OpenedUrls.Add(url); }
        public static void Quit() { Host.QuitRequested = true; }
        /// <summary>
        /// Only records the level's index or name; nothing in the scene is unloaded or loaded,
        /// unlike Unity, which replaces the scene's objects.
        /// </summary>
        public static void LoadLevel(int index) { loadedLevel = index; Host.LoadedLevels.Add(index.ToString(CultureInfo.InvariantCulture)); }
        public static void LoadLevel(string name) { loadedLevelName = name; Host.LoadedLevels.Add(name); }
        // The level loads in the background for the frames the host sets (Host.LevelLoadFrames).
        public static AsyncOperation LoadLevelAsync(int index) { LoadLevel(index); return new AsyncOperation { m_doneFrame = Time.frameCount + Host.LevelLoadFrames }; }
        public static AsyncOperation LoadLevelAsync(string name) { LoadLevel(name); return new AsyncOperation { m_doneFrame = Time.frameCount + Host.LevelLoadFrames }; }
    }

    public enum ScreenOrientation { Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5, Landscape = 3 }

    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
        public int refreshRate { get; set; }
    }

    public static class Screen
    {
        public static int width { get; internal set; } = 1024;
        public static int height { get; internal set; } = 768;
        public static float dpi { get; internal set; } = 160f;
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
        /// <summary>
        /// The refresh rate is fixed at 60, where Unity reports the display's own rate.
        /// </summary>
        public static Resolution currentResolution { get { return new Resolution { width = width, height = height, refreshRate = 60 }; } }
    }

    public static class SystemInfo
    {
        public static bool supportsGyroscope { get; internal set; } = true;
        public static bool supportsAccelerometer { get; internal set; } = true;
        public static bool supportsLocationService { get; internal set; } = true;
    }

    // Kept in a file under persistentDataPath, one "type key value" line each.
    public static class PlayerPrefs
    {
        static Dictionary<string, object> s_values;
        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "playerprefs.txt"); } }

        static Dictionary<string, object> Values
        {
            get
            {
                if (s_values != null) return s_values;
                s_values = new Dictionary<string, object>();
                if (File.Exists(FilePath))
                    foreach (string line in File.ReadAllLines(FilePath))
                    {
                        string[] p = line.Split(new[] { '\t' }, 3);
                        if (p.Length < 3) continue;
                        string v = Uri.UnescapeDataString(p[2]);
                        s_values[Uri.UnescapeDataString(p[1])] = p[0] == "i" ? int.Parse(v, CultureInfo.InvariantCulture) : p[0] == "f" ? (object)float.Parse(v, CultureInfo.InvariantCulture) : v;
                    }
                return s_values;
            }
        }
        internal static void Reset() { s_values = null; }

        /// <summary>
        /// Each set rewrites the whole file at once, while Unity keeps changes in memory until Save
        /// is called or the application quits.
        /// </summary>
        static void Set(string key, object value) { Values[key] = value; Save(); }
        public static void Save()
        {
            var lines = new List<string>();
            foreach (var kv in Values)
            {
                string t = kv.Value is int ? "i" : kv.Value is float ? "f" : "s";
                lines.Add(t + "\t" + Uri.EscapeDataString(kv.Key) + "\t" + Uri.EscapeDataString(Convert.ToString(kv.Value, CultureInfo.InvariantCulture)));
            }
            File.WriteAllLines(FilePath, lines);
        }
        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetFloat(string key, float value) { Set(key, value); }
        public static int GetInt(string key, int defaultValue = 0) { return Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
        public static float GetFloat(string key, float defaultValue = 0f) { return Values.TryGetValue(key, out object v) && v is float f ? f : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { return Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }
        public static bool HasKey(string key) { return Values.ContainsKey(key); }
    }

    public class TextAsset : Object
    {
        readonly byte[] m_bytes;
        public TextAsset() : this("") { }
        public TextAsset(string text) { m_bytes = System.Text.Encoding.UTF8.GetBytes(text ?? ""); }
        internal TextAsset(byte[] bytes) { m_bytes = bytes; }
        public string text { get { return System.Text.Encoding.UTF8.GetString(m_bytes); } }
        public byte[] bytes { get { return m_bytes; } }
    }

    public class AsyncOperation : YieldInstruction, IAwaitable
    {
        internal int m_doneFrame;
        public bool isDone { get { return Time.frameCount >= m_doneFrame; } }
        /// <summary>
        /// Progress jumps from 0 to 1 when the finishing frame is reached, where Unity reports
        /// values in between while loading.
        /// </summary>
        public float progress { get { return isDone ? 1f : 0f; } }
        public int priority { get; set; }
        bool IAwaitable.IsDone { get { return isDone; } }
    }

    // Loads from the folder that the host sets (Host.ResourcesFolder), or what the host registered.
    public static class Resources
    {
        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static Object Load(string path, Type systemTypeInstance)
        {
            if (Host.Resources.TryGetValue(path, out Object registered) && systemTypeInstance.IsInstanceOfType(registered)) return registered;
            if (Host.ResourcesFolder == null) return null;
            string dir = Path.GetDirectoryName(Path.Combine(Host.ResourcesFolder, path));
            if (!Directory.Exists(dir)) return null;
            foreach (string file in Directory.GetFiles(dir, Path.GetFileName(path) + ".*"))
            {
                string ext = Path.GetExtension(file).ToLowerInvariant();
                Object o = null;
                if ((ext == ".png" || ext == ".jpg" || ext == ".jpeg") && systemTypeInstance.IsAssignableFrom(typeof(Texture2D)))
                {
                    var tex = new Texture2D(2, 2);
                    tex.LoadImage(File.ReadAllBytes(file));
                    o = tex;
                }
                else if (systemTypeInstance.IsAssignableFrom(typeof(TextAsset))) o = new TextAsset(File.ReadAllBytes(file));
                // A new object is made on each call, where Unity gives back the same asset for a
                // path it has already loaded.
                if (o != null) { o.name = Path.GetFileName(path); return o; }
            }
            return null;
        }
        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
        /// <summary>
        /// Unloads nothing; the returned operation's finishing frame is zero, so it is done at
        /// once.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
    }
}
