// Stand-in (plain) for Unity's engine, which can't run here: time, the application and its
// storage (PLAYER_DATA stands for the phone's app storage), the screen, PlayerPrefs, Debug output
// and the rest of the player's runtime services.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static class Time
    {
        private static float _deltaTime;

        internal static bool InFixedStep;

        public static float time { get; private set; }

        /// <summary>
        /// The frame's length; inside FixedUpdate the fixed step, as in Unity.
        /// </summary>
        public static float deltaTime => InFixedStep ? fixedDeltaTime : _deltaTime;

        public static float fixedDeltaTime { get; set; } = 0.02f;

        public static int frameCount { get; private set; }

        internal static void Reset()
        {
            time = 0;
            _deltaTime = 0;
            frameCount = 0;
            InFixedStep = false;
        }

        internal static void BeginFrame(float delta)
        {
            _deltaTime = delta;
            time += delta;
            frameCount++;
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
    }

    public enum LogType
    {
        Error = 0,
        Warning = 2,
        Log = 3,
        Exception = 4,
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        /// <summary>
        /// Every line the app logs (Debug, print, the stand-ins' own reports).
        /// </summary>
        public static event LogCallback logMessageReceived;

        /// <summary>
        /// The folder that stands for the phone's app storage: PLAYER_DATA, else a folder under
        /// the user's home.
        /// </summary>
        internal static string PlayerData
        {
            get
            {
                var folder = Environment.GetEnvironmentVariable("PLAYER_DATA");
                if (string.IsNullOrEmpty(folder))
                {
                    folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".fensabex-player");
                }
                return Path.GetFullPath(folder);
            }
        }

        public static string persistentDataPath => Directory.CreateDirectory(Path.Combine(PlayerData, "files")).FullName;

        public static string streamingAssetsPath => Path.Combine(AppContext.BaseDirectory, "StreamingAssets");

        public static string dataPath => Path.Combine(AppContext.BaseDirectory, "Data");

        /// <summary>
        /// Always Android in this stub, whereas Unity reports the platform the player actually runs
        /// on.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.Android;

        public static int targetFrameRate { get; set; } = -1;

        /// <summary>
        /// Prints the url: the phone would open it in the dialer or the browser.
        /// </summary>
        public static void OpenURL(string url)
        {
            Debug.Log("[phone] OpenURL " + url);
        }

        /// <summary>
        /// Ends the player.
        /// </summary>
        public static void Quit()
        {
            Debug.Log("[phone] Application.Quit");
            Engine.QuitRequested = true;
        }

        internal static void Report(string message, LogType type)
        {
            Console.WriteLine(message);
            // The stack trace handed to listeners is always empty here, whereas Unity passes the
            // real one.
            logMessageReceived?.Invoke(message, "", type);
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Application.Report(message?.ToString() ?? "Null", LogType.Log);

        /// <summary>
        /// The "Warning: ", "Error: " and "Exception: " prefixes end up in the condition string
        /// that logMessageReceived listeners get. Unity does not add them.
        /// </summary>
        public static void LogWarning(object message) => Application.Report("Warning: " + message, LogType.Warning);

        public static void LogError(object message) => Application.Report("Error: " + message, LogType.Error);

        public static void LogException(Exception exception) => Application.Report("Exception: " + exception, LogType.Exception);
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    /// <summary>
    /// The phone's screen: 750 x 1334.
    /// </summary>
    public static class Screen
    {
        public static int width => 750;

        public static int height => 1334;

        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }

    public static class SystemInfo
    {
        /// <summary>
        /// A stable id of this stand-in phone, made from its storage folder.
        /// </summary>
        public static string deviceUniqueIdentifier => Hash128.Compute(Application.PlayerData).ToString();
    }

    /// <summary>
    /// Preferences kept in a file in PLAYER_DATA, written on each change.
    /// </summary>
    public static class PlayerPrefs
    {
        private static Dictionary<string, object> _values;

        private static string FilePath => Path.Combine(Application.PlayerData, "PlayerPrefs.json");

        internal static void Reload()
        {
            _values = null;
        }

        private static Dictionary<string, object> Values
        {
            get
            {
                if (_values == null)
                {
                    _values = File.Exists(FilePath)
                        ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(FilePath))
                        : new Dictionary<string, object>();
                }
                return _values;
            }
        }

        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out var v) ? Convert.ToInt32(v) : defaultValue;

        public static void SetInt(string key, int value)
        {
            Values[key] = value;
            Directory.CreateDirectory(Application.PlayerData);
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(Values));
        }
    }

    public static class Resources
    {
        /// <summary>
        /// Frees nothing and returns an operation that is already done, while Unity's call unloads
        /// unreferenced assets and completes later.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation { isDone = true };
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float Seconds;

        public WaitForSeconds(float seconds)
        {
            Seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    /// <summary>
    /// Handle of a running coroutine; yielding it waits for its end.
    /// </summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal object State;
        internal bool IsDone;
    }

    public abstract class CustomYieldInstruction : System.Collections.IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current => null;

        public bool MoveNext() => keepWaiting;

        public void Reset()
        {
        }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        private readonly Func<bool> _predicate;

        public WaitUntil(Func<bool> predicate)
        {
            _predicate = predicate;
        }

        public override bool keepWaiting => !_predicate();
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
    }

    public struct Hash128
    {
        private readonly string _hex;

        private Hash128(string hex)
        {
            _hex = hex;
        }

        public static Hash128 Compute(string data) => Compute(System.Text.Encoding.UTF8.GetBytes(data));

        internal static Hash128 Compute(byte[] data) => new Hash128(Convert.ToHexString(System.Security.Cryptography.MD5.HashData(data)).ToLowerInvariant());

        public override string ToString() => _hex ?? "00000000000000000000000000000000";
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class TooltipAttribute : Attribute
    {
        /// <summary>
        /// The text is dropped, whereas Unity keeps it in the attribute's tooltip field.
        /// </summary>
        public TooltipAttribute(string tooltip)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public readonly Type m_Type;

        public RequireComponent(Type requiredComponent)
        {
            m_Type = requiredComponent;
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute
    {
    }
}
