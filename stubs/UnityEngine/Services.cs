// Stand-in for the engine's (Unity 4) services: Time, Input (set by the host or a test), Screen,
// Application, Debug and PlayerPrefs (kept in one file, in a folder the host or a test sets).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine {
    public static class Time {
        /// <summary>The real length of one frame here: 50 frames a second.</summary>
        public const float frameDuration = 0.02f;

        public static float timeScale = 1f;
        public static float fixedDeltaTime = 0.02f;
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float fixedTime { get; internal set; }
        /// <summary>
        /// This is a fixed 0.02 seconds times timeScale, so it gives 0.01 at a timeScale of 0.5;
        /// Unity measures the real length of each frame.
        /// </summary>
        public static float deltaTime { get { return frameDuration * timeScale; } }
        public static float unscaledDeltaTime { get { return frameDuration; } }
        /// <summary>
        /// This adds 0.02 seconds for each frame run, as unscaledTime does, instead of the
        /// wall-clock time that Unity reports.
        /// </summary>
        public static float realtimeSinceStartup { get { return unscaledTime; } }
        public static int frameCount { get; private set; }

        internal static void Reset() {
            timeScale = 1f;
            fixedDeltaTime = 0.02f;
            time = 0;
            unscaledTime = 0;
            fixedTime = 0;
            frameCount = 0;
        }

        internal static void BeginFrame() {
            frameCount++;
            time += deltaTime;
            unscaledTime += frameDuration;
        }
    }

    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

    public struct Touch {
        public int fingerId;
        public Vector2 position;
        public Vector2 deltaPosition;
        public TouchPhase phase;
    }

    public enum KeyCode {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        A = 97, B = 98, C = 99, D = 100, E = 101, F = 102, G = 103, H = 104, I = 105, J = 106, K = 107,
        L = 108, M = 109, N = 110, O = 111, P = 112, Q = 113, R = 114, S = 115, T = 116, U = 117,
        V = 118, W = 119, X = 120, Y = 121, Z = 122, Menu = 319
    }

    /// <summary>The input the game reads. The host (or a test) sets it with the Set and Hold
    /// members before it runs a frame.</summary>
    public static class Input {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> heldLastFrame = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> pressedThisFrame = new HashSet<KeyCode>();
        static bool mouseHeld;
        static bool mouseHeldLastFrame;
        static Vector3 mouseLastFrame;
        static Touch[] currentTouches = new Touch[0];

        public static Vector3 mousePosition { get; private set; }

        internal static void Reset() {
            held.Clear();
            heldLastFrame.Clear();
            pressedThisFrame.Clear();
            mouseHeld = false;
            mouseHeldLastFrame = false;
            mousePosition = Vector3.zero;
            mouseLastFrame = Vector3.zero;
            currentTouches = new Touch[0];
        }

        /// <summary>Holds a key down until ReleaseKey.</summary>
        public static void HoldKey(KeyCode key) { held.Add(key); }

        public static void ReleaseKey(KeyCode key) { held.Remove(key); }

        /// <summary>Sets the pointer (mouse, and the first finger with it).</summary>
        public static void SetPointer(Vector3 position, bool pressed) {
            mousePosition = position;
            mouseHeld = pressed;
        }

        public static void SetTouches(params Touch[] touches) {
            currentTouches = touches ?? new Touch[0];
        }

        internal static void BeginFrame() {
            pressedThisFrame.Clear();
            foreach (KeyCode k in held) {
                if (!heldLastFrame.Contains(k)) {
                    pressedThisFrame.Add(k);
                }
            }
        }

        internal static void EndFrame() {
            heldLastFrame.Clear();
            heldLastFrame.UnionWith(held);
            mouseHeldLastFrame = mouseHeld;
            mouseLastFrame = mousePosition;
        }

        public static bool GetKey(KeyCode key) { return held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return pressedThisFrame.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return !held.Contains(key) && heldLastFrame.Contains(key); }

        /// <summary>
        /// Only button 0 is simulated, so buttons 1 and 2 always read false in this stub; Unity
        /// also reads the right and middle buttons.
        /// </summary>
        public static bool GetMouseButton(int button) { return button == 0 && mouseHeld; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && mouseHeld && !mouseHeldLastFrame; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && !mouseHeld && mouseHeldLastFrame; }

        /// <summary>"Mouse X" and "Mouse Y": the pointer's movement since the last frame.</summary>
        public static float GetAxis(string axisName) {
            if (axisName == "Mouse X") {
                return (mousePosition.x - mouseLastFrame.x) * 0.1f;
            }
            if (axisName == "Mouse Y") {
                return (mousePosition.y - mouseLastFrame.y) * 0.1f;
            }
            // Any other axis name, such as Horizontal, gives 0 in this stub; Unity reads the axes
            // set up in its Input Manager.
            return 0;
        }

        public static int touchCount { get { return currentTouches.Length; } }
        public static Touch[] touches { get { return (Touch[])currentTouches.Clone(); } }
        public static Touch GetTouch(int index) { return currentTouches[index]; }
    }

    public static class Screen {
        /// <summary>
        /// These are a fixed 960 by 640 and can be written in this stub; in Unity they report the
        /// real screen and are read-only.
        /// </summary>
        public static int width = 960;
        public static int height = 640;
        /// <summary>
        /// The value is only stored in this stub; in Unity it controls when the device may dim its
        /// screen.
        /// </summary>
        public static int sleepTimeout { get; set; }
    }

    public static class Application {
        /// <summary>True once the game has called Quit; the host ends then.</summary>
        public static bool hasQuit { get; private set; }
        public static bool isPlaying { get { return true; } }

        internal static void Reset() { hasQuit = false; }

        public static void Quit() {
            hasQuit = true;
            PlayerPrefs.Save();
        }
    }

    /// <summary>The log. Log lines are kept and, with echo on, written to standard error; errors
    /// and exceptions are always written there, and kept for a test to read.</summary>
    public static class Debug {
        public static bool echo;
        public static readonly List<string> errors = new List<string>();
        public static readonly List<string> messages = new List<string>();

        internal static void Reset() {
            errors.Clear();
            messages.Clear();
        }

        public static void Log(object message) {
            string text = message == null ? "Null" : message.ToString();
            messages.Add(text);
            if (echo) {
                Console.Error.WriteLine(text);
            }
        }

        public static void LogWarning(object message) {
            // Warnings are added to messages as plain log lines in this stub; Unity logs them with
            // a separate warning type.
            Log(message);
        }

        public static void LogError(object message) {
            string text = message == null ? "Null" : message.ToString();
            errors.Add(text);
            Console.Error.WriteLine("error: " + text);
        }

        public static void LogException(Exception exception) {
            LogError(exception.ToString());
        }
    }

    public static class PlayerPrefs {
        static string folder;
        static Dictionary<string, string> values;

        /// <summary>Where the prefs file lives; set by the host or a test before the game starts.</summary>
        public static void SetFolder(string path) {
            folder = path;
            values = null;
        }

        static string FilePath {
            get { return Path.Combine(folder ?? Directory.GetCurrentDirectory(), "PlayerPrefs.txt"); }
        }

        static Dictionary<string, string> Values {
            get {
                if (values == null) {
                    values = new Dictionary<string, string>();
                    if (File.Exists(FilePath)) {
                        foreach (string line in File.ReadAllLines(FilePath, Encoding.UTF8)) {
                            int tab = line.IndexOf('\t');
                            if (tab > 0) {
                                values[line.Substring(0, tab)] = line.Substring(tab + 1);
                            }
                        }
                    }
                }
                return values;
            }
        }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }

        public static int GetInt(string key) { return GetInt(key, 0); }

        public static int GetInt(string key, int defaultValue) {
            string v;
            int i;
            return Values.TryGetValue(key, out v) && int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out i) ? i : defaultValue;
        }

        public static float GetFloat(string key) { return GetFloat(key, 0f); }

        public static float GetFloat(string key, float defaultValue) {
            string v;
            float f;
            return Values.TryGetValue(key, out v) && float.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out f) ? f : defaultValue;
        }

        public static string GetString(string key) { return GetString(key, ""); }

        public static string GetString(string key, string defaultValue) {
            string v;
            return Values.TryGetValue(key, out v) ? v : defaultValue;
        }

        public static void SetInt(string key, int value) { Values[key] = value.ToString(CultureInfo.InvariantCulture); }
        public static void SetFloat(string key, float value) { Values[key] = value.ToString("R", CultureInfo.InvariantCulture); }
        public static void SetString(string key, string value) { Values[key] = value; }
        public static void DeleteKey(string key) { Values.Remove(key); }
        public static void DeleteAll() { Values.Clear(); }

        /// <summary>Writes the prefs file.</summary>
        public static void Save() {
            if (values == null) {
                return;
            }
            StringBuilder sb = new StringBuilder();
            foreach (KeyValuePair<string, string> pair in values) {
                // A newline in a value becomes a space when it is saved, so such a string reads
                // back changed after a reload; Unity keeps the value as it was set.
                sb.Append(pair.Key).Append('\t').Append(pair.Value.Replace("\n", " ")).Append('\n');
            }
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            File.WriteAllText(FilePath, sb.ToString(), new UTF8Encoding(false));
        }
    }
}
