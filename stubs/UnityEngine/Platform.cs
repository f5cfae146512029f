// Stand-in for the Unity engine: time, input set by the host, screen, application, PlayerPrefs and the log.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float timeScale = 1f;

        internal static void Reset() { deltaTime = 0f; time = 0f; timeScale = 1f; }
    }

    public enum KeyCode { Escape = 27 }

    /// <summary>The host sets the state; Down and Up hold in the frame the state changed.</summary>
    public static class Input
    {
        static readonly HashSet<object> held = new HashSet<object>(), before = new HashSet<object>(),
            down = new HashSet<object>(), up = new HashSet<object>();
        public static Vector3 mousePosition { get; set; }

        public static void SetMouseButton(int button, bool isDown) => Set(button, isDown);
        public static void SetKey(KeyCode key, bool isDown) => Set(key, isDown);
        static void Set(object what, bool isDown) { if (isDown) held.Add(what); else held.Remove(what); }

        public static bool GetMouseButton(int button) => held.Contains(button);
        public static bool GetMouseButtonDown(int button) => down.Contains(button);
        public static bool GetMouseButtonUp(int button) => up.Contains(button);
        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKey(string name) => GetKey((KeyCode)Enum.Parse(typeof(KeyCode), name, true));
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => up.Contains(key);

        internal static void BeginFrame()
        {
            down.Clear(); up.Clear();
            foreach (object h in held) if (!before.Contains(h)) down.Add(h);
            foreach (object b in before) if (!held.Contains(b)) up.Add(b);
            before.Clear(); before.UnionWith(held);
        }

        internal static void Reset()
        {
            held.Clear(); before.Clear(); down.Clear(); up.Clear();
            mousePosition = Vector3.zero;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// These are fixed at 1920 by 1080 and can be written here, whereas Unity reports the real
        /// window size and lets scripts only read it.
        /// </summary>
        public static int width = 1920, height = 1080;
        public static int sleepTimeout;
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public enum SystemLanguage { English, French }

    public static class Application
    {
        /// <summary>What the scripts asked for, for the host to read.</summary>
        public static bool quitCalled;
        public static string openedURL;

        /// <summary>
        /// Every UI culture other than French reads as English here, whereas Unity reports the
        /// device language from a long list of languages.
        /// </summary>
        public static SystemLanguage systemLanguage =>
            CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "fr" ? SystemLanguage.French : SystemLanguage.English;

        /// <summary>
        /// This only records the call. Unity closes the player instead.
        /// </summary>
        public static void Quit() => quitCalled = true;
        public static void OpenURL(string url) => openedURL = url;
    }

    /// <summary>Ints and strings in memory for the process; an unset key reads 0 or "".</summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public static int GetInt(string key) => values.TryGetValue(key, out object v) && v is int i ? i : 0;
        public static void SetInt(string key, int value) => values[key] = value;
        public static string GetString(string key) => values.TryGetValue(key, out object v) && v is string s ? s : "";
        public static void SetString(string key, string value) => values[key] = value;
        public static void DeleteAll() => values.Clear();
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }
}
