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
        public static float unscaledTime { get; private set; }
        internal static void Advance(float step)
        {
            unscaledTime += step;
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

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow, F1 = 282, F2, F3, F4, F5
    }

    public enum SystemLanguage { Chinese = 6, ChineseSimplified = 40, ChineseTraditional = 41, English = 10, Japanese = 22, Unknown = 43 }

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
        public static void LogException(Exception e) { Write(LogType.Exception, e); }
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
        public static float value { get { return (float)s_Random.NextDouble(); } }
    }

    public static class Mathf
    {
        public const float PI = (float)Math.PI;
        public static float Abs(float f) { return Math.Abs(f); }
        public static int Abs(int i) { return Math.Abs(i); }
        public static float Ceil(float f) { return (float)Math.Ceiling(f); }
        public static float Floor(float f) { return (float)Math.Floor(f); }
        public static int CeilToInt(float f) { return (int)Math.Ceiling(f); }
        public static int FloorToInt(float f) { return (int)Math.Floor(f); }
        public static int RoundToInt(float f) { return (int)Math.Round(f, MidpointRounding.ToEven); }
        public static float Round(float f) { return (float)Math.Round(f, MidpointRounding.ToEven); }
        public static float Min(float a, float b) { return a < b ? a : b; }
        public static float Max(float a, float b) { return a > b ? a : b; }
        public static int Min(int a, int b) { return a < b ? a : b; }
        public static int Max(int a, int b) { return a > b ? a : b; }
        public static float Clamp(float v, float min, float max) { return v < min ? min : v > max ? max : v; }
        public static int Clamp(int v, int min, int max) { return v < min ? min : v > max ? max : v; }
        public static float Clamp01(float v) { return Clamp(v, 0f, 1f); }
        public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp01(t); }
        public static float Sqrt(float f) { return (float)Math.Sqrt(f); }
        public static float Pow(float f, float p) { return (float)Math.Pow(f, p); }
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)] public sealed class RequireComponent : Attribute { public RequireComponent(Type t) { } }
    [AttributeUsage(AttributeTargets.Class)] public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menu) { } }
    [AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
}
