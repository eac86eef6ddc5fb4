// Stand-in for the engine's static services (the game engine is the host and is not rebuilt): log,
// application, saved preferences, screen, input, quality, the platform's achievement service and
// the Android bridge. Devices hold state that the host sets.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
        public static void LogWarning(object message, Object context) { LogWarning(message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
        public static void LogException(Exception exception) { Console.WriteLine("Exception: " + exception); }
    }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        /// <summary>The app's data folder, which exists as on a device.</summary>
        public static string persistentDataPath { get { return Directory.CreateDirectory(Path.Combine(AppContext.BaseDirectory, "PersistentData")).FullName; } }

        /// <summary>The device's network state, which the host sets.</summary>
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

        /// <summary>Sends OnApplicationQuit and ends the run.</summary>
        public static void Quit()
        {
            if (Engine.quit) return;
            Engine.quit = true;
            Engine.BroadcastAll("OnApplicationQuit", null);
        }
    }

    /// <summary>Kept in memory; Save writes them as JSON under persistentDataPath, read back on first use in a later run.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

        static Dictionary<string, string> Values
        {
            get
            {
                if (values == null)
                    values = File.Exists(FilePath)
                        ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(FilePath))
                        : new Dictionary<string, string>();
                return values;
            }
        }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }

        public static string GetString(string key)
        {
            string value;
            return Values.TryGetValue(key, out value) ? value : "";
        }

        public static void SetString(string key, string value) { Values[key] = value; }
        public static void DeleteKey(string key) { Values.Remove(key); }
        public static void DeleteAll() { Values.Clear(); }

        public static void Save()
        {
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(Values));
        }

        internal static void Unload() { values = null; }
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1280;
        public static int height { get; private set; } = 720;

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
        }
    }

    /// <summary>The touch screen, whose state the host sets; no mouse is attached.</summary>
    public static class Input
    {
        public static int touchCount { get; set; }

        public static bool GetMouseButton(int button) { return false; }

        internal static void Reset()
        {
            touchCount = 0;
        }
    }

    public static class QualitySettings
    {
        public static int antiAliasing { get; set; }
    }

    /// <summary>The platform's achievement service, which is not reached here: it logs and answers false.</summary>
    public static class Social
    {
        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            Debug.Log("Social.ReportProgress: " + achievementID + " " + progress);
            if (callback != null) callback(false);
        }
    }

    /// <summary>The Android bridge, with no device behind it: it records what is called on it.</summary>
    public class AndroidJavaObject
    {
        /// <summary>The intents given to startActivity, in order.</summary>
        public static readonly List<AndroidJavaObject> startedActivities = new List<AndroidJavaObject>();

        public readonly string className;
        public readonly List<object[]> calls = new List<object[]>();

        public AndroidJavaObject(string className) { this.className = className; }

        public void Call(string methodName, params object[] args)
        {
            Record(methodName, args);
            if (methodName == "startActivity")
            {
                AndroidJavaObject intent = (AndroidJavaObject)args[0];
                startedActivities.Add(intent);
                Debug.Log("startActivity: " + intent);
            }
        }

        public T Call<T>(string methodName, params object[] args)
        {
            Record(methodName, args);
            return (T)(object)(typeof(T) == typeof(AndroidJavaObject) ? this : null);
        }

        void Record(string methodName, object[] args)
        {
            object[] call = new object[args.Length + 1];
            call[0] = methodName;
            args.CopyTo(call, 1);
            calls.Add(call);
        }

        public override string ToString()
        {
            List<string> parts = new List<string>();
            foreach (object[] call in calls) parts.Add(string.Join(" ", call));
            return className + " [" + string.Join("; ", parts) + "]";
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }

        /// <summary>A static field: an object of that name, or the field's qualified name for a string.</summary>
        public T GetStatic<T>(string fieldName)
        {
            string qualified = className + "." + fieldName;
            return (T)(typeof(T) == typeof(string) ? (object)qualified : new AndroidJavaObject(qualified));
        }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            AndroidJavaObject result = new AndroidJavaObject(className + "." + methodName + "(" + string.Join(", ", args) + ")");
            return (T)(object)result;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public RequireComponent(Type requiredComponent) { }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class SelectionBase : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public abstract class PropertyAttribute : Attribute { }

    public sealed class RangeAttribute : PropertyAttribute
    {
        public RangeAttribute(float min, float max) { }
    }

    public sealed class TooltipAttribute : PropertyAttribute
    {
        public TooltipAttribute(string tooltip) { }
    }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class RuntimeInitializeOnLoadMethodAttribute : Attribute { }
}

namespace UnityEngine.Serialization
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class FormerlySerializedAsAttribute : Attribute
    {
        public FormerlySerializedAsAttribute(string oldName) { }
    }
}

namespace UnityEngine.Assertions
{
    public static class Assert
    {
    }
}

namespace UnityEngine.tvOS
{
    /// <summary>The Apple TV remote, a device: its settings are kept for the host.</summary>
    public static class Remote
    {
        public static bool touchesEnabled { get; set; }
        public static bool reportAbsoluteDpadValues { get; set; }
    }
}
