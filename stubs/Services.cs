// Stand-in for Unity's time, input, cursor, preferences, application and debug services (UnityEngine), written for this project's calls.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        /// <summary>
        /// This advances only by the simulated frame times given to Advance, whereas Unity reports
        /// real wall-clock seconds.
        /// </summary>
        public static float realtimeSinceStartup => unscaledTime;
        public static float timeScale { get; set; } = 1;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static int frameCount => Engine.frame;

        internal static void Advance(float dt)
        {
            unscaledDeltaTime = dt;
            unscaledTime += dt;
            deltaTime = dt * timeScale;
            time += deltaTime;
        }

        internal static void Reset() { deltaTime = unscaledDeltaTime = time = unscaledTime = 0; timeScale = 1; fixedDeltaTime = 0.02f; }
    }

    public enum KeyCode
    {
        None, Backspace, Tab, Return, Escape, Space, LeftShift, RightShift, LeftControl, RightControl, LeftAlt,
        UpArrow, DownArrow, LeftArrow, RightArrow,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
    }

    public static class Input
    {
        internal static HashSet<KeyCode> liveKeys = new HashSet<KeyCode>(), keys = new HashSet<KeyCode>(), lastKeys = new HashSet<KeyCode>();
        internal static bool[] liveMouse = new bool[3], mouse = new bool[3], lastMouse = new bool[3];
        internal static Dictionary<string, float> liveAxes = new Dictionary<string, float>(), axes = new Dictionary<string, float>();
        public static Vector3 mousePosition { get; internal set; }

        internal static void BeginFrame()
        {
            lastKeys = keys; keys = new HashSet<KeyCode>(liveKeys);
            lastMouse = mouse; mouse = (bool[])liveMouse.Clone();
            axes = new Dictionary<string, float>(liveAxes);
        }

        /// <summary>Mouse movement lasts one frame.</summary>
        internal static void EndFrame() => liveAxes.Clear();

        internal static void Reset()
        {
            liveKeys.Clear(); keys.Clear(); lastKeys.Clear(); liveAxes.Clear(); axes.Clear();
            liveMouse = new bool[3]; mouse = new bool[3]; lastMouse = new bool[3];
            mousePosition = Vector3.zero;
        }

        public static bool GetKey(KeyCode key) => keys.Contains(key);
        public static bool GetKeyDown(KeyCode key) => keys.Contains(key) && !lastKeys.Contains(key);
        public static bool GetKeyUp(KeyCode key) => !keys.Contains(key) && lastKeys.Contains(key);
        public static bool GetMouseButton(int button) => mouse[button];
        public static bool GetMouseButtonDown(int button) => mouse[button] && !lastMouse[button];
        public static bool GetMouseButtonUp(int button) => !mouse[button] && lastMouse[button];

        /// <summary>"Fire1" is the left mouse button.</summary>
        public static bool GetButton(string name) => name == "Fire1" && GetMouseButton(0);

        /// <summary>
        /// Horizontal and Vertical jump straight to -1, 0 or 1 from the keys, with no smoothing.
        /// Unity's input manager ramps these axes through sensitivity and gravity.
        /// </summary>
        public static float GetAxis(string name)
        {
            switch (name)
            {
                case "Horizontal": return Pair(KeyCode.D, KeyCode.RightArrow) - Pair(KeyCode.A, KeyCode.LeftArrow);
                case "Vertical": return Pair(KeyCode.W, KeyCode.UpArrow) - Pair(KeyCode.S, KeyCode.DownArrow);
                default: return axes.TryGetValue(name, out float v) ? v : 0;
            }
        }

        static float Pair(KeyCode a, KeyCode b) => GetKey(a) || GetKey(b) ? 1 : 0;
    }

    public enum CursorLockMode { None, Locked, Confined }

    public static class Cursor
    {
        public static CursorLockMode lockState { get; set; }
        public static bool visible { get; set; } = true;
    }

    /// <summary>Kept in memory for the run.</summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        public static float GetFloat(string key, float defaultValue = 0) => values.TryGetValue(key, out var v) && v is float f ? f : defaultValue;
        public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static string GetString(string key, string defaultValue = "") => values.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        public static void SetFloat(string key, float value) => values[key] = value;
        public static void SetInt(string key, int value) => values[key] = value;
        public static void SetString(string key, string value) => values[key] = value;
        public static void DeleteAll() => values.Clear();
    }

    public static class Application
    {
        static string DataFolder => Path.Combine(AppContext.BaseDirectory, "Data");

        /// <summary>A folder beside the running program.</summary>
        public static string dataPath { get { Directory.CreateDirectory(DataFolder); return DataFolder; } }

        internal static void ClearData()
        {
            if (Directory.Exists(DataFolder)) Directory.Delete(DataFolder, true);
        }

        /// <summary>Records and prints the address; no browser is opened.</summary>
        public static void OpenURL(string url) { Host.OpenedURLs.Add(url); Console.WriteLine("[OpenURL] " + url); }
        /// <summary>Ends the run: Host.Run stops at the next frame.</summary>
        public static void Quit() { Host.QuitRequested = true; Console.WriteLine("[Quit]"); }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
        public static void LogError(object message) { Host.Errors.Add(message?.ToString()); Console.WriteLine("Error: " + message); }
        public static void LogException(Exception e) { Host.Errors.Add(e.ToString()); Console.WriteLine("Exception: " + e); }
    }

    /// <summary>Editor drawing: nothing happens at run time.</summary>
    public static class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }
}
