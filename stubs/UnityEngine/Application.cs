// Stand-in for the Unity engine: Application, Debug, Time, Screen, SystemInfo and PlayerPrefs.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Threading;

namespace UnityEngine
{
    /// <summary>
    /// Engine statics are answered from this machine: every file path sits under one data folder
    /// that is created on access, level loading and quitting are handed to EngineLoop, Time
    /// advances only when BeginFrame is called, and PlayerPrefs keep typed strings in a JSON file.
    /// The Reset methods return the shared static state to its starting values.
    /// </summary>
    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        /// <summary>The one folder that holds every path below. A test sets it; else the environment
        /// variable GAME_DATA_DIR names it; else a folder under the system temp dir.</summary>
        public static string dataFolder;

        internal static string s_loadedLevelName = "";
        private static LogCallback s_logCallback, s_logCallbackThreaded;
        [ThreadStatic] private static bool s_inLogCallback;

        public static int targetFrameRate = -1;

        internal static string DataFolder
        {
            get
            {
                string dir = dataFolder;
                if (string.IsNullOrEmpty(dir)) dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
                if (string.IsNullOrEmpty(dir)) dir = Path.Combine(Path.GetTempPath(), "game-data");
                return dir;
            }
        }

        private static string Folder(string name)
        {
            string dir = Path.Combine(DataFolder, name);
            Directory.CreateDirectory(dir);
            return dir;
        }

        public static string persistentDataPath { get { return Folder("persistent"); } }
        public static string streamingAssetsPath { get { return Folder("StreamingAssets"); } }
        public static string dataPath { get { return Folder("Data"); } }
        public static string temporaryCachePath { get { return Folder("cache"); } }

        // Levels have no content here: loading one destroys every object not kept by DontDestroyOnLoad.
        public static void LoadLevel(string name) { EngineLoop.LoadLevel(name); }
        public static AsyncOperation LoadLevelAsync(string name) { return EngineLoop.LoadLevel(name); }
        public static bool isLoadingLevel { get { return EngineLoop.isLoadingLevel; } }
        public static string loadedLevelName { get { return s_loadedLevelName; } }

        public static void Quit() { EngineLoop.Quit(); }

        /// <summary>
        /// Only prints the URL here; Unity opens it with the system's handler.
        /// </summary>
        public static void OpenURL(string url) { Console.WriteLine("Application.OpenURL: " + url); }

        public static void RegisterLogCallback(LogCallback handler) { s_logCallback = handler; }
        public static void RegisterLogCallbackThreaded(LogCallback handler) { s_logCallbackThreaded = handler; }

        // Logs from the main thread go to the main callback (or the threaded one when none is set);
        // logs from other threads go to the threaded callback. A log made inside a callback is not passed on.
        internal static void CallLogCallbacks(string condition, string stackTrace, LogType type)
        {
            if (s_inLogCallback) return;
            bool main = Thread.CurrentThread.ManagedThreadId == EngineLoop.s_mainThread;
            LogCallback cb = main && s_logCallback != null ? s_logCallback : s_logCallbackThreaded;
            if (cb == null) return;
            s_inLogCallback = true;
            try
            {
                cb(condition, stackTrace, type);
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("[Exception] in log callback: " + e);
            }
            finally
            {
                s_inLogCallback = false;
            }
        }

        internal static void Reset()
        {
            s_logCallback = null;
            s_logCallbackThreaded = null;
            s_loadedLevelName = "";
            targetFrameRate = -1;
        }
    }

    public static class Debug
    {
        public static bool developerConsoleVisible;

        private static readonly object s_lock = new object();

        private static void Write(LogType type, string message, string stackTrace)
        {
            lock (s_lock)
            {
                if (type == LogType.Log) Console.WriteLine(message);
                else Console.WriteLine("[" + type + "] " + (type == LogType.Exception ? stackTrace : message));
            }
            Application.CallLogCallbacks(message, stackTrace, type);
        }

        private static string Text(object message) { return message == null ? "Null" : message.ToString(); }
        private static string Stack() { return new StackTrace(2, true).ToString(); }

        public static void Log(object message) { Write(LogType.Log, Text(message), Stack()); }
        /// <summary>
        /// The context object is ignored here; in Unity it links the message to that object in the
        /// editor.
        /// </summary>
        public static void Log(object message, Object context) { Write(LogType.Log, Text(message), Stack()); }
        public static void LogWarning(object message) { Write(LogType.Warning, Text(message), Stack()); }
        public static void LogWarning(object message, Object context) { Write(LogType.Warning, Text(message), Stack()); }
        public static void LogError(object message) { Write(LogType.Error, Text(message), Stack()); }
        public static void LogError(object message, Object context) { Write(LogType.Error, Text(message), Stack()); }

        public static void LogException(Exception exception)
        {
            Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.ToString());
        }

        public static void LogException(Exception exception, Object context) { LogException(exception); }
    }

    public static class Time
    {
        private static Stopwatch s_clock = Stopwatch.StartNew();
        private static double s_lastFrame;

        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static int frameCount { get; private set; }
        public static float timeScale = 1f;
        public static float maximumDeltaTime = 1f / 3f;

        public static float realtimeSinceStartup { get { return (float)s_clock.Elapsed.TotalSeconds; } }

        internal static void BeginFrame()
        {
            double now = s_clock.Elapsed.TotalSeconds;
            float dt = frameCount == 0 ? 0.02f : (float)Math.Min(now - s_lastFrame, maximumDeltaTime);
            s_lastFrame = now;
            unscaledDeltaTime = dt;
            unscaledTime += dt;
            deltaTime = dt * timeScale;
            time += deltaTime;
            frameCount++;
        }

        internal static void Reset()
        {
            s_clock = Stopwatch.StartNew();
            s_lastFrame = 0;
            time = deltaTime = unscaledTime = unscaledDeltaTime = 0f;
            frameCount = 0;
            timeScale = 1f;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// A fixed starting size here; Unity reports the actual window or display size.
        /// </summary>
        public static int width { get; private set; } = 1280;
        public static int height { get; private set; } = 720;

        /// <summary>
        /// fullscreen is ignored here, and width and height change at once, whereas Unity applies a
        /// new resolution at the end of the frame.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
        }
    }

    public enum DeviceType { Unknown = 0, Handheld = 1, Console = 2, Desktop = 3 }

    // Answers from this machine.
    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier
        {
            get
            {
                // Derived here from the machine and user names, so it stays the same for one user
                // on one machine across runs; Unity reads an identifier from the device.
                byte[] hash = SHA1.HashData(Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName));
                return Convert.ToHexString(hash).ToLowerInvariant();
            }
        }

        public static string deviceModel { get { return Environment.OSVersion.Platform + " " + (Environment.Is64BitOperatingSystem ? "x64" : "x86"); } }
        public static string deviceName { get { return Environment.MachineName; } }
        public static DeviceType deviceType { get { return DeviceType.Desktop; } }
        public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }
        public static string processorType { get { return System.Runtime.InteropServices.RuntimeInformation.ProcessArchitecture.ToString(); } }
        public static int processorCount { get { return Environment.ProcessorCount; } }
        public static int systemMemorySize { get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024)); } }
        /// <summary>
        /// Fixed values here; Unity reports the real graphics device.
        /// </summary>
        public static string graphicsDeviceName { get { return "None"; } }
        public static string graphicsDeviceVendor { get { return "None"; } }
        public static string graphicsDeviceVersion { get { return "None"; } }
        public static int graphicsDeviceID { get { return 0; } }
        public static int graphicsDeviceVendorID { get { return 0; } }
        public static int graphicsMemorySize { get { return 0; } }
        public static int graphicsShaderLevel { get { return 0; } }
        public static int graphicsPixelFillrate { get { return 0; } }
    }

    // Kept in a file in the data folder: loaded on first use, written by Save (and on quit).
    public static class PlayerPrefs
    {
        private static Dictionary<string, string> s_values;

        private static string FilePath { get { return Path.Combine(Application.persistentDataPath, "playerprefs.json"); } }

        private static Dictionary<string, string> Values
        {
            get
            {
                if (s_values == null)
                {
                    s_values = new Dictionary<string, string>();
                    try
                    {
                        if (File.Exists(FilePath))
                            s_values = JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath)) ?? s_values;
                    }
                    catch (Exception e)
                    {
                        Debug.LogWarning("PlayerPrefs file unreadable: " + e.Message);
                    }
                }
                return s_values;
            }
        }

        private static string Get(string key, string kind)
        {
            string v;
            return Values.TryGetValue(key, out v) && v.StartsWith(kind) ? v.Substring(kind.Length) : null;
        }

        public static void SetInt(string key, int value) { Values[key] = "i:" + value; }
        public static void SetFloat(string key, float value) { Values[key] = "f:" + value.ToString("R", System.Globalization.CultureInfo.InvariantCulture); }
        public static void SetString(string key, string value) { Values[key] = "s:" + value; }

        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue) { string v = Get(key, "i:"); return v != null ? int.Parse(v) : defaultValue; }
        public static float GetFloat(string key) { return GetFloat(key, 0f); }
        public static float GetFloat(string key, float defaultValue)
        {
            string v = Get(key, "f:");
            return v != null ? float.Parse(v, System.Globalization.CultureInfo.InvariantCulture) : defaultValue;
        }
        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue) { return Get(key, "s:") ?? defaultValue; }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void DeleteKey(string key) { Values.Remove(key); }
        public static void DeleteAll() { Values.Clear(); }

        public static void Save()
        {
            if (s_values == null) return;
            File.WriteAllText(FilePath, JsonSerializer.Serialize(s_values));
        }

        internal static void Reset() { s_values = null; }
    }
}
