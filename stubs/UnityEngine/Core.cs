// Stand-in for Unity's runtime services the scripts call: Time, Debug, Application, PlayerPrefs (kept in
// a file under persistentDataPath), SystemInfo (read from this machine), Screen, Input (set by the host),
// LayerMask and SortingLayer (built-in layers plus the project's own, set by the host).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class Time
    {
        // Kept in double, so that hours of frames add up to whole seconds.
        internal static double s_Time, s_UnscaledTime, s_FixedTime;
        internal static float s_DeltaTime;
        internal static bool s_InFixedStep;
        internal static int s_FrameCount;
        static float s_TimeScale = 1f;

        public static float time { get { return (float)(s_InFixedStep ? s_FixedTime : s_Time); } }
        public static float deltaTime { get { return s_InFixedStep ? fixedDeltaTime : s_DeltaTime; } }
        public static float unscaledTime { get { return (float)s_UnscaledTime; } }
        /// <summary>
        /// Fixed at Unity's default of 0.02 s with no setter, whereas Unity lets scripts change the
        /// fixed step.
        /// </summary>
        public static float fixedDeltaTime { get { return 0.02f; } }
        public static int frameCount { get { return s_FrameCount; } }
        public static float timeScale { get { return s_TimeScale; } set { s_TimeScale = Math.Max(0f, value); } }

        internal static void Reset()
        {
            s_Time = s_UnscaledTime = s_FixedTime = 0;
            s_DeltaTime = 0f;
            s_FrameCount = 0;
            s_TimeScale = 1f;
        }
    }

    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Debug
    {
        internal static bool s_IsDebugBuild;

        public static bool isDebugBuild { get { return s_IsDebugBuild; } }

        public static void Log(object message) { Application.Write(LogType.Log, Convert.ToString(message, CultureInfo.InvariantCulture)); }
        public static void LogWarning(object message) { Application.Write(LogType.Warning, Convert.ToString(message, CultureInfo.InvariantCulture)); }
        public static void LogError(object message) { Application.Write(LogType.Error, Convert.ToString(message, CultureInfo.InvariantCulture)); }
        public static void LogException(Exception exception) { Application.Write(LogType.Exception, exception.ToString()); }
        public static void LogFormat(string format, params object[] args) { Log(string.Format(format, args)); }
        public static void LogWarningFormat(string format, params object[] args) { LogWarning(string.Format(format, args)); }
        public static void LogErrorFormat(string format, params object[] args) { LogError(string.Format(format, args)); }
    }

    public enum RuntimePlatform { OSXPlayer = 1, WindowsPlayer = 2, IPhonePlayer = 8, LinuxPlayer = 13 }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        // Every log line, printed or not, goes to this event (the host prints them, tests read them).
        public static event LogCallback logMessageReceived;

        internal static string s_PersistentDataPath = ".";

        public static string persistentDataPath { get { return s_PersistentDataPath; } }
        public static int targetFrameRate { get; set; } = -1;

        public static RuntimePlatform platform
        {
            get
            {
                if (OperatingSystem.IsWindows()) return RuntimePlatform.WindowsPlayer;
                if (OperatingSystem.IsMacOS()) return RuntimePlatform.OSXPlayer;
                return RuntimePlatform.LinuxPlayer;
            }
        }

        // No browser here: the address is printed.
        public static void OpenURL(string url) { Write(LogType.Log, "open url: " + url); }

        internal static void Write(LogType type, string message)
        {
            LogCallback handler = logMessageReceived;
            // The stack trace is always empty here; Unity passes the calling stack, subject to the
            // player's stack trace settings.
            if (handler != null) handler(message, "", type);
        }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, object> s_Values;

        /// <summary>
        /// Unity keeps preferences in platform storage (the registry on Windows, a plist on macOS),
        /// not in a text file.
        /// </summary>
        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

        static Dictionary<string, object> Values
        {
            get
            {
                if (s_Values == null) Load();
                return s_Values;
            }
        }

        internal static void Unload() { s_Values = null; }

        static void Load()
        {
            s_Values = new Dictionary<string, object>();
            if (!File.Exists(FilePath)) return;
            foreach (string line in File.ReadAllLines(FilePath))
            {
                string[] parts = line.Split('\t');
                if (parts.Length != 3) continue;
                string value = Unescape(parts[2]);
                switch (parts[1])
                {
                    case "int": s_Values[Unescape(parts[0])] = int.Parse(value, CultureInfo.InvariantCulture); break;
                    default: s_Values[Unescape(parts[0])] = value; break;
                }
            }
        }

        public static void Save()
        {
            var text = new StringBuilder();
            foreach (KeyValuePair<string, object> pair in Values)
            {
                string type = pair.Value is int ? "int" : "string";
                text.Append(Escape(pair.Key)).Append('\t').Append(type).Append('\t')
                    .Append(Escape(Convert.ToString(pair.Value, CultureInfo.InvariantCulture))).Append('\n');
            }
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, text.ToString());
        }

        static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n"); }

        static string Unescape(string s)
        {
            var result = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] == '\\' && i + 1 < s.Length)
                {
                    i++;
                    result.Append(s[i] == 't' ? '\t' : s[i] == 'n' ? '\n' : s[i]);
                }
                else result.Append(s[i]);
            }
            return result.ToString();
        }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void DeleteAll() { Values.Clear(); }

        public static int GetInt(string key, int defaultValue = 0)
        {
            object value;
            return Values.TryGetValue(key, out value) && value is int i ? i : defaultValue;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            object value;
            return Values.TryGetValue(key, out value) && value is string s ? s : defaultValue;
        }

        public static void SetInt(string key, int value) { Values[key] = value; }
        public static void SetString(string key, string value) { Values[key] = value; }
    }

    public enum OperatingSystemFamily { Other, MacOSX, Windows, Linux }
    public enum DeviceType { Desktop = 3 }

    public static class SystemInfo
    {
        public static string operatingSystem { get { return System.Runtime.InteropServices.RuntimeInformation.OSDescription; } }

        public static OperatingSystemFamily operatingSystemFamily
        {
            get
            {
                if (OperatingSystem.IsWindows()) return OperatingSystemFamily.Windows;
                if (OperatingSystem.IsMacOS()) return OperatingSystemFamily.MacOSX;
                return OperatingSystem.IsLinux() ? OperatingSystemFamily.Linux : OperatingSystemFamily.Other;
            }
        }

        public static DeviceType deviceType { get { return DeviceType.Desktop; } }
        /// <summary>
        /// Unity reports the hardware model here; this stub gives the machine's network name and
        /// processor architecture.
        /// </summary>
        public static string deviceModel { get { return Environment.MachineName + " (" + System.Runtime.InteropServices.RuntimeInformation.OSArchitecture + ")"; } }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at a 1080 by 1920 portrait screen; Unity reports the real window or display size.
        /// </summary>
        internal static int s_Width = 1080, s_Height = 1920;

        public static int width { get { return s_Width; } }
        public static int height { get { return s_Height; } }
    }

    public enum KeyCode { None = 0, C = 99, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276 }

    public static class Input
    {
        internal static bool s_Fire;
        internal static readonly Dictionary<KeyCode, int> s_KeyFrames = new Dictionary<KeyCode, int>();

        /// <summary>
        /// Any other button name reads as not pressed; Unity throws an ArgumentException for a
        /// button missing from the input settings.
        /// </summary>
        public static bool GetButton(string buttonName) { return buttonName == "Fire1" && s_Fire; }

        // A typed key is down for exactly one frame.
        public static bool GetKey(KeyCode key) { int frame; return s_KeyFrames.TryGetValue(key, out frame) && frame == Time.frameCount; }
        /// <summary>
        /// GetKeyDown equals GetKey here because no key is ever held past one frame; in Unity
        /// GetKey stays true for as long as the key is held.
        /// </summary>
        public static bool GetKeyDown(KeyCode key) { return GetKey(key); }
    }

    public struct LayerMask
    {
        static readonly string[] s_Layers = new string[32];

        public int value;

        static LayerMask()
        {
            s_Layers[0] = "Default";
            s_Layers[1] = "TransparentFX";
            s_Layers[2] = "Ignore Raycast";
            s_Layers[4] = "Water";
            s_Layers[5] = "UI";
        }

        // Project settings: the host names the project's own layers.
        internal static void SetLayerName(int layer, string name) { s_Layers[layer] = name; }

        public static int NameToLayer(string layerName) { return Array.IndexOf(s_Layers, layerName); }

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string name in layerNames)
            {
                int layer = NameToLayer(name);
                if (layer >= 0) mask |= 1 << layer;
            }
            return mask;
        }

        public static implicit operator int(LayerMask mask) { return mask.value; }
        public static implicit operator LayerMask(int value) { return new LayerMask { value = value }; }
    }

    public struct SortingLayer
    {
        /// <summary>
        /// A layer's position in this list serves as its ID, so the first project layer gets 1;
        /// Unity's sorting layer IDs are unique numbers that do not follow the order.
        /// </summary>
        internal static readonly List<string> s_Layers = new List<string> { "Default" };

        // The "Default" layer and unknown names give 0, as in Unity; the project's layers a number of their own.
        public static int NameToID(string name) { return Math.Max(0, s_Layers.IndexOf(name)); }
    }
}
