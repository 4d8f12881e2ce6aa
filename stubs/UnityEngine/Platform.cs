// Stand-in for the Unity engine's device and timing classes (Time, Input, Random, Application, Screen,
// SystemInfo, Handheld, QualitySettings, Debug): values the host sets, Android by default.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float fixedDeltaTime = 0.02f;
        public static float timeScale = 1f;
    }

    public enum KeyCode
    {
        None = 0,
        Escape = 27,
    }

    /// <summary>The host holds buttons and keys down or lets them go; presses and releases are seen for one frame.</summary>
    public static class Input
    {
        static readonly HashSet<int> held = new HashSet<int>(), before = new HashSet<int>(), seen = new HashSet<int>();
        static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();

        /// <summary>Host: holds a mouse button (or the touch) down, or lets it go.</summary>
        public static void SetMouseButton(int button, bool down)
        {
            if (down) held.Add(button); else held.Remove(button);
        }

        /// <summary>Host: holds a key down, or lets it go.</summary>
        public static void SetKey(KeyCode key, bool down)
        {
            if (down) keys.Add(key); else keys.Remove(key);
        }

        public static bool GetMouseButton(int button) { return seen.Contains(button); }
        public static bool GetMouseButtonDown(int button) { return seen.Contains(button) && !before.Contains(button); }
        public static bool GetMouseButtonUp(int button) { return !seen.Contains(button) && before.Contains(button); }
        public static bool GetKey(KeyCode key) { return keys.Contains(key); }

        internal static void BeginFrame() { seen.Clear(); seen.UnionWith(held); }
        internal static void EndFrame() { before.Clear(); before.UnionWith(seen); }
        internal static void Reset() { held.Clear(); before.Clear(); seen.Clear(); keys.Clear(); }
    }

    public static class Random
    {
        static System.Random rng = new System.Random(0);

        public static void InitState(int seed) { rng = new System.Random(seed); }

        /// <summary>Ints: max excluded (min when the range is empty).</summary>
        public static int Range(int min, int max)
        {
            return max <= min ? min : rng.Next(min, max);
        }

        /// <summary>Floats: max included.</summary>
        public static float Range(float min, float max)
        {
            return min + (float)(rng.NextDouble() * (max - min));
        }
    }

    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13,
    }

    public enum SystemLanguage
    {
        Chinese = 6,
        English = 10,
        French = 14,
        German = 15,
        Japanese = 22,
        Korean = 23,
        Spanish = 34,
    }

    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaCarrierDataNetwork,
        ReachableViaLocalAreaNetwork,
    }

    public static class Application
    {
        static string dataPath;

        public static RuntimePlatform platform = RuntimePlatform.Android;
        public static SystemLanguage systemLanguage = SystemLanguage.English;
        public static string identifier = "com.example.game";
        public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static int targetFrameRate = -1;

        /// <summary>Set when the game asked to quit; the host ends the run.</summary>
        public static bool quitRequested;

        public static string persistentDataPath
        {
            get { return dataPath ?? (dataPath = Path.Combine(Path.GetTempPath(), "game-data")); }
            set { dataPath = value; PlayerPrefs.ResetStandIn(); }
        }

        public static void Quit() { quitRequested = true; }

        /// <summary>Writes a blank picture under persistentDataPath (nothing is rendered here).</summary>
        public static void CaptureScreenshot(string filename)
        {
            Directory.CreateDirectory(persistentDataPath);
            File.WriteAllBytes(Path.Combine(persistentDataPath, filename), new byte[0]);
        }

        internal static void ResetStandIn()
        {
            platform = RuntimePlatform.Android;
            systemLanguage = SystemLanguage.English;
            internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            quitRequested = false;
            targetFrameRate = -1;
            Screen.width = 1080;
            Screen.height = 1920;
            SystemInfo.supportsVibration = true;
        }
    }

    public static class Screen
    {
        public static int width = 1080;
        public static int height = 1920;
    }

    public static class SystemInfo
    {
        public static bool supportsVibration = true;
    }

    public static class Handheld
    {
        /// <summary>How many times the device vibrated.</summary>
        public static int vibrations;

        public static void Vibrate() { vibrations++; }
    }

    public static class QualitySettings
    {
        public static int vSyncCount = 1;
    }

    /// <summary>Writes the log to Player.log under persistentDataPath, as a player build does.</summary>
    public static class Debug
    {
        public static void Log(object message)
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.AppendAllText(Path.Combine(Application.persistentDataPath, "Player.log"), (message ?? "Null") + Environment.NewLine);
        }
    }
}
