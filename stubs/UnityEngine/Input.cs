// Stand-in for the engine's input, time, application, debug, player prefs and resources services
// (UnityEngine): plain; the host feeds the input and keeps the prefs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public enum KeyCode
    {
        Tab = 9,
        Space = 32,
        E = 101, F, G, H, I,
        R = 114,
        U = 117, V,
        LeftShift = 304,
        Mouse0 = 323
    }

    public struct Touch
    {
        public int fingerId;
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        static HashSet<KeyCode> down = new HashSet<KeyCode>();
        static HashSet<KeyCode> up = new HashSet<KeyCode>();
        static HashSet<KeyCode> pendingDown = new HashSet<KeyCode>();
        static HashSet<KeyCode> pendingUp = new HashSet<KeyCode>();
        static HashSet<KeyCode> pressedOnce = new HashSet<KeyCode>();
        internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        public static Vector3 mousePosition { get; internal set; }

        public static int touchCount
        {
            // No touches are ever reported here.
            get { return 0; }
        }

        public static Touch GetTouch(int index)
        {
            throw new ArgumentOutOfRangeException("index");
        }

        public static bool GetKey(KeyCode key) { return held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }
        public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonUp(int button) { return GetKeyUp(KeyCode.Mouse0 + button); }

        /// <summary>
        /// Returns exactly the value the host set, with no smoothing. An axis that was never set
        /// gives 0, where Unity throws for an axis missing from its input settings.
        /// </summary>
        public static float GetAxis(string axisName)
        {
            float value;
            return axes.TryGetValue(axisName, out value) ? value : 0;
        }

        internal static void Press(KeyCode key)
        {
            pendingDown.Add(key);
            pressedOnce.Add(key);
        }

        internal static void Hold(KeyCode key)
        {
            pendingDown.Add(key);
        }

        internal static void Release(KeyCode key)
        {
            pendingUp.Add(key);
        }

        internal static void BeginFrame()
        {
            down = pendingDown;
            up = pendingUp;
            held.UnionWith(down);
            held.ExceptWith(up);
            pendingDown = new HashSet<KeyCode>();
            pendingUp = pressedOnce;
            pressedOnce = new HashSet<KeyCode>();
        }

        internal static void Reset()
        {
            held.Clear();
            down.Clear();
            up.Clear();
            pendingDown.Clear();
            pendingUp.Clear();
            pressedOnce.Clear();
            axes.Clear();
            mousePosition = Vector3.zero;
        }
    }

    public enum CursorLockMode
    {
        None,
        Locked
    }

    public static class Cursor
    {
        public static CursorLockMode lockState;
        public static bool visible = true;
    }

    public static class Time
    {
        public static float time;
        public static float deltaTime = 0.02f;
    }

    public static class Screen
    {
        public static int width = 800;
        public static int height = 600;
    }

    public static class Application
    {
        public static int targetFrameRate = -1;
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogError(object message)
        {
            Console.WriteLine("Error: " + message);
        }

        /// <summary>
        /// Draws nothing here, where Unity draws the line in the Scene view.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 dir, Color color)
        {
        }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, string> values = new Dictionary<string, string>();
        static string file;

        public static void SetString(string key, string value) { values[key] = "s" + value; }
        public static void SetInt(string key, int value) { values[key] = "i" + value; }
        public static void SetFloat(string key, float value) { values[key] = "f" + value.ToString("R"); }
        public static bool HasKey(string key) { return values.ContainsKey(key); }
        public static void DeleteKey(string key) { values.Remove(key); }
        public static void DeleteAll() { values.Clear(); }

        public static string GetString(string key, string defaultValue = "")
        {
            string v;
            return values.TryGetValue(key, out v) && v[0] == 's' ? v.Substring(1) : defaultValue;
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            string v;
            return values.TryGetValue(key, out v) && v[0] == 'i' ? int.Parse(v.Substring(1)) : defaultValue;
        }

        public static float GetFloat(string key, float defaultValue = 0)
        {
            string v;
            return values.TryGetValue(key, out v) && v[0] == 'f' ? float.Parse(v.Substring(1)) : defaultValue;
        }

        // Host call: the prefs are kept in this file from now on, and read from it when it exists.
        public static void UseFile(string path)
        {
            file = path;
            if (File.Exists(path))
                values = JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path));
        }

        /// <summary>
        /// Writes nothing unless UseFile gave a path, whereas Unity always writes to its own prefs
        /// store.
        /// </summary>
        public static void Save()
        {
            if (file != null)
                File.WriteAllText(file, JsonSerializer.Serialize(values));
        }
    }

    public static class Resources
    {
        public static T Load<T>(string path) where T : Object
        {
            Object prefab = EngineHost.LoadPrefab(path);
            if (prefab is T || prefab == null)
                return (T)prefab;
            return ((GameObject)prefab).GetComponent<T>();
        }
    }
}
