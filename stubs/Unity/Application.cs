// Engine stand-in: Application, Time, Input, Screen, SystemInfo, Debug and RemoteSettings.
// Settings (environment variables): APP_DATA names the folder that holds dataPath,
// persistentDataPath and temporaryCachePath; APP_REMOTE_SETTINGS names the JSON file of remote
// values; APP_LOG=1 prints Debug.Log lines.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public enum RuntimePlatform { WindowsEditor, Android, IPhonePlayer }
    public enum NPOTSupport { None, Restricted, Full }

    public static class Application
    {
        static string root;
        /// <summary>
        /// Always true here, whereas Unity gives true only when the code runs inside the Editor.
        /// </summary>
        public static bool isEditor => true;
        /// <summary>The editor's platform; a test may set Android.</summary>
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.WindowsEditor;
        /// <summary>
        /// A fixed value, unlike Unity, which returns the version set in the project's Player
        /// Settings.
        /// </summary>
        public static string version => "1.0";
        public static string dataPath => Folder("Assets");
        public static string persistentDataPath => Folder("persistent");
        public static string temporaryCachePath => Folder("cache");
        public static bool runInBackground { get; set; }
        public static void Quit() => Engine.QuitRequested = true;
        internal static string Root => root;

        internal static void SetRoot(string dataRoot)
        {
            root = Path.GetFullPath(dataRoot ?? Environment.GetEnvironmentVariable("APP_DATA") ?? "appdata");
            platform = RuntimePlatform.WindowsEditor;
        }

        static string Folder(string name)
        {
            string path = Path.Combine(root, name);
            Directory.CreateDirectory(path);
            return path;
        }
    }

    public static class Time
    {
        /// <summary>
        /// Fixed at 0.02 and untouched by timeScale, while Unity measures each frame and scales
        /// deltaTime by timeScale; time below likewise ignores timeScale here.
        /// </summary>
        public static float deltaTime => 0.02f;
        public static float timeScale { get; set; } = 1f;
        public static float time { get; private set; }
        public static int frameCount { get; private set; }
        internal static void Reset() { time = 0; frameCount = 0; }
        internal static void Advance() { frameCount++; time = frameCount * deltaTime; }
    }

    public enum KeyCode { None, Escape }

    public struct Touch
    {
        public Vector2 position;
    }

    /// <summary>What the user does this frame, as the host sets it.</summary>
    public static class Input
    {
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        public static Vector3 mousePosition { get; set; }
        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out float v) ? v : 0f;
        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
        /// <summary>
        /// The index is ignored and every touch sits at the mouse position, whereas Unity reads
        /// each touch from the touch screen.
        /// </summary>
        public static Touch GetTouch(int index) => new Touch { position = mousePosition };
        public static void SetAxis(string axisName, float value) => axes[axisName] = value;
        public static void PressKey(KeyCode key) => keysDown.Add(key);
        internal static void EndFrame() { axes.Clear(); keysDown.Clear(); }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed size, whereas Unity reports the current window or display resolution.
        /// </summary>
        public static int width => 1920;
        public static int height => 1080;
        public static int sleepTimeout { get; set; }
    }

    public static class SystemInfo
    {
        public static NPOTSupport npotSupport => NPOTSupport.Full;

        /// <summary>One id per data folder, kept in a file there, as a device keeps its own.</summary>
        public static string deviceUniqueIdentifier
        {
            get
            {
                string file = Path.Combine(Application.Root, "device-id");
                if (!File.Exists(file))
                    File.WriteAllText(file, Guid.NewGuid().ToString("N"));
                return File.ReadAllText(file).Trim();
            }
        }
    }

    public static class Debug
    {
        static readonly bool verbose = Environment.GetEnvironmentVariable("APP_LOG") == "1";
        /// <summary>
        /// Log and LogWarning print only when APP_LOG is 1; Unity always writes them to its console
        /// and log.
        /// </summary>
        public static void Log(object message) { if (verbose) Console.Error.WriteLine(message); }
        public static void LogWarning(object message) { if (verbose) Console.Error.WriteLine("warning: " + message); }

        public static void LogError(object message)
        {
            Engine.Errors.Add(message?.ToString());
            Console.Error.WriteLine("error: " + message);
        }

        public static void LogException(Exception e) => LogError(e);
    }

    /// <summary>Remote values from the JSON file that APP_REMOTE_SETTINGS names; Updated is raised once
    /// after the first frame. An object or array value is handed out as its JSON text.</summary>
    public static class RemoteSettings
    {
        public delegate void UpdatedEventHandler();
        public static event UpdatedEventHandler Updated;
        static Dictionary<string, JsonElement> values = new Dictionary<string, JsonElement>();

        internal static void Load()
        {
            Updated = null;
            string file = Environment.GetEnvironmentVariable("APP_REMOTE_SETTINGS");
            values = file != null && File.Exists(file)
                ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(file))
                : new Dictionary<string, JsonElement>();
        }

        internal static void RaiseUpdated() => Updated?.Invoke();

        public static string GetString(string key, string defaultValue) =>
            !values.TryGetValue(key, out JsonElement v) ? defaultValue : v.ValueKind == JsonValueKind.String ? v.GetString() : v.GetRawText();

        public static bool GetBool(string key, bool defaultValue) =>
            values.TryGetValue(key, out JsonElement v) && (v.ValueKind == JsonValueKind.True || v.ValueKind == JsonValueKind.False) ? v.GetBoolean() : defaultValue;
    }
}
