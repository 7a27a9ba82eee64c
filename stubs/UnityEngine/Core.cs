// Stand-in for Unity's static services: Time, Input, Application, Debug, PlayerPrefs, Screen,
// Random, Mathf, and the attributes and enums the code names. Nothing here talks to a device.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float timeScale = 1f;
        internal static void Advance(float step)
        {
            deltaTime = step * timeScale;
            time += deltaTime;
        }
    }

    public static class Input
    {
        private static readonly HashSet<KeyCode> s_Pressed = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> s_Down = new HashSet<KeyCode>();
        /// <summary>Presses a key for the next frame: GetKeyDown answers true for it during that frame.</summary>
        public static void PressKey(KeyCode key) { s_Pressed.Add(key); }
        public static bool GetKeyDown(KeyCode key) { return s_Down.Contains(key); }
        internal static void BeginFrame() { s_Down.Clear(); s_Down.UnionWith(s_Pressed); s_Pressed.Clear(); }
        internal static void EndFrame() { s_Down.Clear(); }
    }

    public enum KeyCode { Escape = 27, Space = 32, Alpha1 = 49, Alpha2, Alpha3, Alpha4, Alpha5, A = 97, B }

    public enum SystemLanguage { Chinese = 6, ChineseTraditional = 41 }

    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

    public static class Application
    {
        /// <summary>UNITY_DATA_PATH when set, else the Data folder of the repository this runs from.</summary>
        public static string dataPath
        {
            get
            {
                string env = Environment.GetEnvironmentVariable("UNITY_DATA_PATH");
                if (!string.IsNullOrEmpty(env)) return env;
                for (DirectoryInfo d = new DirectoryInfo(AppContext.BaseDirectory); d != null; d = d.Parent)
                    if (Directory.Exists(Path.Combine(d.FullName, "Data", "Package"))) return Path.Combine(d.FullName, "Data");
                return Path.Combine(Directory.GetCurrentDirectory(), "Data");
            }
        }
        public static bool isFocused = true;
        public static SystemLanguage systemLanguage = SystemLanguage.ChineseTraditional;
        /// <summary>Set by Quit: the Player's frame loop stops on it.</summary>
        public static bool isQuitRequested { get; private set; }
        public static void Quit() { isQuitRequested = true; Debug.Log("Application.Quit"); }
        public static event Action<string, string, LogType> logMessageReceived;
        internal static void Log(string message, LogType type) { logMessageReceived?.Invoke(message, "", type); }
    }

    public static class Debug
    {
        private static void Write(LogType type, object message)
        {
            string text = message == null ? "Null" : message.ToString();
            Console.WriteLine("[" + type + "] " + text);
            Application.Log(text, type);
        }
        public static void Log(object message) { Write(LogType.Log, message); }
        public static void LogWarning(object message) { Write(LogType.Warning, message); }
        public static void LogError(object message) { Write(LogType.Error, message); }
    }

    /// <summary>
    /// Kept between starts in one plain file, Config/PlayerPrefs.txt under the data folder, a
    /// "key TAB value" line each; every call reads it and every set writes it.
    /// </summary>
    public static class PlayerPrefs
    {
        private static string FilePath { get { return Application.dataPath + "/Config/PlayerPrefs.txt"; } }
        private static Dictionary<string, string> Read()
        {
            Dictionary<string, string> values = new Dictionary<string, string>();
            if (!File.Exists(FilePath)) return values;
            foreach (string line in File.ReadAllLines(FilePath))
            {
                string[] kv = line.Split('\t');
                values[kv[0]] = kv[1];
            }
            return values;
        }
        private static void Write(string key, string value)
        {
            Dictionary<string, string> values = Read();
            values[key] = value;
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, string> kv in values) lines.Add(kv.Key + "\t" + kv.Value);
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            File.WriteAllLines(FilePath, lines);
        }
        public static bool HasKey(string key) { return Read().ContainsKey(key); }
        public static void SetFloat(string key, float value) { Write(key, value.ToString(CultureInfo.InvariantCulture)); }
        public static float GetFloat(string key, float defaultValue = 0f) { return Read().TryGetValue(key, out string v) ? float.Parse(v, CultureInfo.InvariantCulture) : defaultValue; }
        public static void SetInt(string key, int value) { Write(key, value.ToString(CultureInfo.InvariantCulture)); }
    }

    /// <summary>Records the resolution it was given; there is no window.</summary>
    public static class Screen
    {
        public static int width { get; private set; } = 1920;
        public static int height { get; private set; } = 1080;
        public static bool fullScreen { get; private set; }
        public static void SetResolution(int w, int h, bool full) { width = w; height = h; fullScreen = full; }
    }

    public static class Random
    {
        private static System.Random s_Random = new System.Random();
        public static void InitState(int seed) { s_Random = new System.Random(seed); }
        /// <summary>An int from min up to but not including max (min when max is not above it).</summary>
        public static int Range(int min, int max) { return max <= min ? min : s_Random.Next(min, max); }
        /// <summary>A float from min to max, both included.</summary>
        public static float Range(float min, float max) { return min + (float)s_Random.NextDouble() * (max - min); }
    }

    public static class Mathf
    {
        public static float Ceil(float f) { return (float)Math.Ceiling(f); }
        public static float Floor(float f) { return (float)Math.Floor(f); }
        public static float Clamp(float v, float min, float max) { return v < min ? min : v > max ? max : v; }
        public static int Clamp(int v, int min, int max) { return v < min ? min : v > max ? max : v; }
        public static float Clamp01(float v) { return Clamp(v, 0f, 1f); }
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
}
