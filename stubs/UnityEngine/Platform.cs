// Stand-in for the engine's device side: Time, Input, Screen, Application, SystemInfo, Debug,
// PlayerPrefs (kept in a file under persistentDataPath), Handheld, Social and the Android Java
// bridge (prints what was asked). The host sets the device values.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public class Time
    {
        private static float m_deltaTime;
        internal static bool inFixedStep;

        public static float deltaTime { get { return inFixedStep ? fixedDeltaTime : m_deltaTime; } }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1f;
        public static float time { get; private set; }
        public static int frameCount { get; private set; }

        internal static void BeginFrame(float dt)
        {
            frameCount++;
            m_deltaTime = dt * timeScale;
            time += m_deltaTime;
        }

        internal static void Reset()
        {
            m_deltaTime = 0;
            time = 0;
            frameCount = 0;
            timeScale = 1f;
            fixedDeltaTime = 0.02f;
            inFixedStep = false;
        }
    }

    public enum KeyCode
    {
        None = 0,
        Escape = 27,
        A = 97
    }

    public struct Touch
    {
        public Vector2 position { get; set; }
    }

    public class Input
    {
        private static Vector3 mouse;
        private static Vector3 previousMouse;
        private static bool held;
        private static bool wasHeld;
        private static readonly HashSet<string> keys = new HashSet<string>();
        private static readonly HashSet<string> previousKeys = new HashSet<string>();

        public static Vector3 mousePosition { get { return mouse; } }
        public static int touchCount { get { return 0; } }

        /// <summary>
        /// Any index gives a touch at the pointer position, even though touchCount is always 0
        /// here; Unity reports the fingers on the screen and throws for an index outside them.
        /// </summary>
        public static Touch GetTouch(int index)
        {
            return new Touch { position = mouse };
        }

        public static bool GetMouseButton(int button) { return button == 0 && held; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && held && !wasHeld; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && !held && wasHeld; }

        /// <summary>
        /// Mouse X and Mouse Y give the raw pointer change in pixels since the last frame, and
        /// every other name gives 0; Unity scales mouse axes by their sensitivity and throws for an
        /// axis that is not set up.
        /// </summary>
        public static float GetAxis(string axisName)
        {
            if (axisName == "Mouse X")
            {
                return mouse.x - previousMouse.x;
            }
            if (axisName == "Mouse Y")
            {
                return mouse.y - previousMouse.y;
            }
            return 0;
        }

        public static bool GetKeyDown(KeyCode key) { return GetKeyDown(KeyName(key)); }
        public static bool GetKeyDown(string name) { return keys.Contains(name) && !previousKeys.Contains(name); }
        public static bool GetKeyUp(string name) { return !keys.Contains(name) && previousKeys.Contains(name); }

        private static string KeyName(KeyCode key)
        {
            return key.ToString().ToLowerInvariant();
        }

        /// <summary>The host's finger: the pointer in screen pixels and whether it is pressed, for the next frame.</summary>
        public static void SetPointer(Vector3 screenPosition, bool pressed)
        {
            mouse = screenPosition;
            held = pressed;
        }

        /// <summary>The host's keyboard: a key ("escape", "a") held for the next frame.</summary>
        public static void SetKey(string name, bool pressed)
        {
            if (pressed)
            {
                keys.Add(name);
            }
            else
            {
                keys.Remove(name);
            }
        }

        internal static void EndFrame()
        {
            wasHeld = held;
            previousMouse = mouse;
            previousKeys.Clear();
            previousKeys.UnionWith(keys);
        }

        internal static void Reset()
        {
            mouse = previousMouse = Vector3.zero;
            held = wasHeld = false;
            keys.Clear();
            previousKeys.Clear();
        }
    }

    public class Screen
    {
        public static int width { get; set; } = 1080;
        public static int height { get; set; } = 1920;
    }

    public enum RuntimePlatform
    {
        WindowsPlayer,
        WindowsEditor,
        IPhonePlayer,
        Android
    }

    public enum SystemLanguage
    {
        Chinese,
        English,
        French,
        German,
        Italian,
        Japanese,
        Portuguese,
        Russian,
        Spanish,
        ChineseSimplified,
        ChineseTraditional
    }

    public class Application
    {
        /// <summary>
        /// Fixed at Android whatever the host runs on; Unity reports the actual platform.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
        public static int targetFrameRate { get; set; }
        public static string persistentDataPath { get; set; } = "data";

        /// <summary>Set once the game asks to quit; the host then stops.</summary>
        public static bool quitRequested { get; set; }

        /// <summary>
        /// Only logs and raises quitRequested; Unity ends the player.
        /// </summary>
        public static void Quit()
        {
            Debug.Log("[application] quit");
            quitRequested = true;
        }
    }

    public sealed class SystemInfo
    {
        public static string deviceModel { get; set; } = "Host";
    }

    public static class Debug
    {
        /// <summary>Tests set this so that a script's exception fails them instead of being only logged.</summary>
        public static bool throwOnException;

        /// <summary>Where the log goes; the host prints it.</summary>
        public static Action<string> output = Console.WriteLine;

        public static void Log(object message) { output(message == null ? "Null" : message.ToString()); }
        public static void LogWarning(object message) { output("Warning: " + message); }
        public static void LogError(object message) { output("Error: " + message); }
    }

    public static class Handheld
    {
        public static void Vibrate()
        {
            Debug.Log("[device] vibrate");
        }
    }

    /// <summary>The engine's saved settings, kept as one file under Application.persistentDataPath.</summary>
    public static class PlayerPrefs
    {
        private static Dictionary<string, string> values;
        private static string loadedFrom;

        private static string FilePath { get { return Path.Combine(Application.persistentDataPath, "playerprefs.json"); } }

        private static Dictionary<string, string> Values
        {
            get
            {
                if (values == null || loadedFrom != FilePath)
                {
                    loadedFrom = FilePath;
                    values = File.Exists(loadedFrom)
                        ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(loadedFrom))
                        : new Dictionary<string, string>();
                }
                return values;
            }
        }

        public static void DeleteAll() { Values.Clear(); }

        public static void SetInt(string key, int value) { Values[key] = value.ToString(); }
        public static int GetInt(string key, int defaultValue = 0)
        {
            // An int is parsed from whatever string is stored, so a key set with SetString can
            // still be read here; Unity keeps ints and strings apart, and GetInt on a string key
            // gives the default.
            return Values.TryGetValue(key, out string v) && int.TryParse(v, out int r) ? r : defaultValue;
        }

        public static void SetString(string key, string value) { Values[key] = value; }
        public static string GetString(string key, string defaultValue = "")
        {
            return Values.TryGetValue(key, out string v) ? v : defaultValue;
        }

        /// <summary>
        /// Only this call writes the file; Unity also saves PlayerPrefs on quit, so changes not
        /// saved here are lost when the host stops.
        /// </summary>
        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));
        }
    }

    public class GUI
    {
        public static bool Button(Rect position, string text)
        {
            // Always false and draws nothing; Unity draws the button and gives true when it is
            // clicked.
            return false;
        }
    }

    public delegate void AndroidJavaRunnable();

    /// <summary>The Android Java bridge: prints each call; a toast prints its text, a runnable runs at once.</summary>
    public class AndroidJavaObject : IDisposable
    {
        protected readonly string description;
        private readonly object[] arguments;

        public AndroidJavaObject(string className, params object[] args)
        {
            description = className;
            arguments = args;
        }

        public void Call(string methodName, params object[] args)
        {
            if (methodName == "show" && description.EndsWith(".makeText") && arguments.Length > 1)
            {
                Debug.Log("[toast] " + arguments[1]);
                return;
            }
            Debug.Log("[android] " + description + "." + methodName + "(" + string.Join(", ", args) + ")");
            foreach (object a in args)
            {
                if (a is AndroidJavaRunnable run)
                {
                    run();
                }
            }
        }

        public ReturnType Call<ReturnType>(string methodName, params object[] args)
        {
            return Result<ReturnType>(description + "." + methodName, args);
        }

        public ReturnType CallStatic<ReturnType>(string methodName, params object[] args)
        {
            return Result<ReturnType>(description + "." + methodName, args);
        }

        public FieldType GetStatic<FieldType>(string fieldName)
        {
            return Result<FieldType>(description + "." + fieldName, new object[0]);
        }

        /// <summary>
        /// No Java runs: an object result is a new bridge object named after the call, a string
        /// result is that name, and any other type gives its default, so numbers are 0 and bools
        /// false.
        /// </summary>
        private static T Result<T>(string name, object[] args)
        {
            if (typeof(T) == typeof(AndroidJavaObject))
            {
                return (T)(object)new AndroidJavaObject(name, args);
            }
            if (typeof(T) == typeof(string))
            {
                return (T)(object)name;
            }
            return default(T);
        }

        public override string ToString() { return description; }

        public void Dispose()
        {
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }

    public static class Social
    {
        private class LocalUser : SocialPlatforms.ILocalUser
        {
            public void Authenticate(Action<bool> callback)
            {
                Debug.Log("[social] authenticate: no game service here");
                callback(false);
            }
        }

        public static SocialPlatforms.ILocalUser localUser { get; } = new LocalUser();

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            Debug.Log("[social] report score " + score + " to " + board);
            if (callback != null)
            {
                callback(false);
            }
        }

        public static void ShowLeaderboardUI()
        {
            Debug.Log("[social] leaderboard");
        }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        void Authenticate(Action<bool> callback);
    }
}

namespace UnityEngine.Purchasing
{
    public enum InitializationFailureReason
    {
        PurchasingUnavailable,
        NoProductsAvailable,
        AppNotKnown
    }

    public enum PurchaseFailureReason
    {
        PurchasingUnavailable,
        ExistingPurchasePending,
        ProductUnavailable,
        SignatureInvalid,
        UserCancelled,
        PaymentDeclined,
        DuplicateTransaction,
        Unknown
    }
}

namespace UnityEngine.SceneManagement
{
    /// <summary>The namespace is imported by the game; nothing in it is used.</summary>
    internal static class SceneManager
    {
    }
}
