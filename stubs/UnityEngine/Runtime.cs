// Stand-in for the Unity engine's runtime services: Time, Input, Screen, SystemInfo, Application, Debug, PlayerPrefs and Random, set and read by the host.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>Simulated time: each frame adds 1/60 s; nothing sleeps.</summary>
    public static class Time
    {
        private static float _levelLoadTime;
        private static double _time;

        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static int frameCount { get; private set; }

        public static float realtimeSinceStartup
        {
            get { return time; }
        }

        public static float timeSinceLevelLoad
        {
            get { return time - _levelLoadTime; }
        }

        internal static void Advance(float dt)
        {
            frameCount++;
            deltaTime = dt;
            _time += dt;
            time = (float)_time;
        }

        internal static void Reset()
        {
            _time = 0;
            time = 0f;
            deltaTime = 0f;
            frameCount = 0;
        }

        internal static void LevelLoaded()
        {
            _levelLoadTime = time;
        }
    }

    public enum KeyCode
    {
        Escape = 27
    }

    /// <summary>Input state that only the host sets (mouse and keys; this host has no touch screen); presses and releases last one frame.</summary>
    public static class Input
    {
        private static readonly bool[] _mouse = new bool[3];
        private static readonly bool[] _mouseDown = new bool[3];
        private static readonly bool[] _mouseUp = new bool[3];
        private static readonly HashSet<KeyCode> _keys = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> _keysDown = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get; set; }
        public static int touchCount
        {
            get { return 0; }
        }

        public static bool GetMouseButton(int button)
        {
            return _mouse[button];
        }

        public static bool GetMouseButtonDown(int button)
        {
            return _mouseDown[button];
        }

        public static bool GetMouseButtonUp(int button)
        {
            return _mouseUp[button];
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return _keysDown.Contains(key);
        }

        /// <summary>No axis is set on this host.</summary>
        public static float GetAxis(string axisName)
        {
            return 0f;
        }

        /// <summary>
        /// Host: presses or releases a mouse button at the current mouse position. A release without a press is the
        /// end of a tap on a UI button, whose press the event system took.
        /// </summary>
        public static void SetMouseButton(int button, bool pressed)
        {
            if (pressed && _mouse[button]) return;
            _mouse[button] = pressed;
            if (pressed) _mouseDown[button] = true;
            else _mouseUp[button] = true;
        }

        /// <summary>Host: presses or releases a key.</summary>
        public static void SetKey(KeyCode key, bool pressed)
        {
            if (pressed && _keys.Add(key)) _keysDown.Add(key);
            if (!pressed) _keys.Remove(key);
        }

        internal static void EndFrame()
        {
            Array.Clear(_mouseDown, 0, 3);
            Array.Clear(_mouseUp, 0, 3);
            _keysDown.Clear();
        }

        internal static void Reset()
        {
            Array.Clear(_mouse, 0, 3);
            EndFrame();
            _keys.Clear();
            mousePosition = Vector3.zero;
        }
    }

    /// <summary>The screen: a portrait phone by default; the host may change it.</summary>
    public static class Screen
    {
        public static int width { get; set; } = 720;
        public static int height { get; set; } = 1280;
        public static bool autorotateToPortrait { get; set; } = true;
        public static bool autorotateToPortraitUpsideDown { get; set; } = true;
        public static bool autorotateToLandscapeLeft { get; set; } = true;
        public static bool autorotateToLandscapeRight { get; set; } = true;
    }

    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaCarrierDataNetwork,
        ReachableViaLocalAreaNetwork
    }

    /// <summary>The device the game runs on, as the host describes it.</summary>
    public static class SystemInfo
    {
        public static string deviceModel { get; set; } = "Host";
        public static string operatingSystem { get; set; } = System.Runtime.InteropServices.RuntimeInformation.OSDescription;
    }

    /// <summary>The device's language; the host may set Application.systemLanguage.</summary>
    public enum SystemLanguage
    {
        Chinese,
        Dutch,
        English,
        French,
        German,
        Italian,
        Japanese,
        Korean,
        Portuguese,
        Russian,
        Spanish,
        Unknown
    }

    /// <summary>The application: data paths set by the host; OpenURL and Quit are recorded, not acted on.</summary>
    public static class Application
    {
        internal static int _pendingIndex;

        public static string dataPath { get; set; }
        public static string persistentDataPath { get; set; }
        public static NetworkReachability internetReachability { get; set; }
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
        public static bool isPlaying { get { return true; } }
        public static int loadedLevel { get; internal set; }

        /// <summary>Addresses the game asked to open, in order.</summary>
        public static readonly List<string> OpenedUrls = new List<string>();

        /// <summary>True once the game asked to quit.</summary>
        public static bool QuitRequested { get; private set; }

        internal static void Reset()
        {
            OpenedUrls.Clear();
            QuitRequested = false;
            internetReachability = NetworkReachability.NotReachable;
            systemLanguage = SystemLanguage.English;
        }

        public static void OpenURL(string url)
        {
            OpenedUrls.Add(url);
            Debug.Log("Application.OpenURL: " + url);
        }

        public static void Quit()
        {
            QuitRequested = true;
            Debug.Log("Application.Quit");
        }

        public static void LoadLevel(string name)
        {
            Engine.RequestScene(name, 0);
        }

        public static void LoadLevel(int index)
        {
            Engine.RequestScene(null, index);
        }
    }

    public enum LogType
    {
        Error,
        Assert,
        Warning,
        Log,
        Exception
    }

    /// <summary>Logging: printed to standard output when the host asks, and always handed to Debug.LogMessage.</summary>
    public static class Debug
    {
        /// <summary>Whether log lines go to standard output (the player sets this).</summary>
        public static bool ToConsole { get; set; }

        /// <summary>Every line logged, with its kind.</summary>
        public static event Action<LogType, string> LogMessage;

        private static void Write(LogType type, object message)
        {
            string text = message == null ? "Null" : message.ToString();
            LogMessage?.Invoke(type, text);
            if (ToConsole) Console.WriteLine((type == LogType.Log ? "" : type + ": ") + text);
        }

        public static void Log(object message) { Write(LogType.Log, message); }
        public static void Log(object message, Object context) { Write(LogType.Log, message); }
        public static void LogWarning(object message) { Write(LogType.Warning, message); }
        public static void LogWarning(object message, Object context) { Write(LogType.Warning, message); }
        public static void LogError(object message) { Write(LogType.Error, message); }
        public static void LogError(object message, Object context) { Write(LogType.Error, message); }
        public static void LogException(Exception exception) { Write(LogType.Exception, exception); }
        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
    }

    /// <summary>Key-value settings kept in a file under Application.persistentDataPath.</summary>
    public static class PlayerPrefs
    {
        private static Dictionary<string, JsonElement> _values = new Dictionary<string, JsonElement>();

        private static string FilePath
        {
            get { return Application.persistentDataPath == null ? null : Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); }
        }

        internal static void Reload()
        {
            _values = new Dictionary<string, JsonElement>();
            string path = FilePath;
            if (path != null && File.Exists(path))
                _values = JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(path));
        }

        public static void Save()
        {
            string path = FilePath;
            if (path == null) return;
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, JsonSerializer.Serialize(_values));
        }

        private static void Set(string key, object value)
        {
            _values[key] = JsonSerializer.SerializeToElement(value);
            Save();
        }

        public static bool HasKey(string key) { return _values.ContainsKey(key); }
        public static void DeleteKey(string key) { if (_values.Remove(key)) Save(); }
        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetFloat(string key, float value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value); }

        public static int GetInt(string key, int defaultValue = 0)
        {
            JsonElement e;
            return _values.TryGetValue(key, out e) && e.ValueKind == JsonValueKind.Number && e.TryGetInt32(out int v) ? v : defaultValue;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            JsonElement e;
            return _values.TryGetValue(key, out e) && e.ValueKind == JsonValueKind.String ? e.GetString() : defaultValue;
        }
    }

    /// <summary>A seeded generator: the same seed gives the same sequence (the game's files depend on it).</summary>
    public static class Random
    {
        private static int _seed = Environment.TickCount;
        private static System.Random _random = new System.Random(_seed);

        public static int seed
        {
            get { return _seed; }
            set
            {
                _seed = value;
                _random = new System.Random(value);
            }
        }

        public static float value
        {
            get { return (float)_random.NextDouble(); }
        }

        /// <summary>An int from min (inclusive) to max (exclusive).</summary>
        public static int Range(int min, int max)
        {
            return max <= min ? min : _random.Next(min, max);
        }

        /// <summary>A float from min to max, both inclusive.</summary>
        public static float Range(float min, float max)
        {
            return min + (float)_random.NextDouble() * (max - min);
        }
    }
}

namespace UnityEngine
{
    /// <summary>Immediate-mode GUI: nothing is drawn, no button is ever pressed.</summary>
    public static class GUI
    {
        public static void Box(Rect position, string text) { }
        public static bool Button(Rect position, string text) { return false; }
    }

    /// <summary>Editor gizmos: nothing is drawn.</summary>
    public static class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawLine(Vector3 from, Vector3 to) { }
    }
}
