// Stands in for Unity's engine classes (UnityEngine.MonoBehaviour, GameObject, ScriptableObject,
// CreateAssetMenuAttribute, Time, Screen, Input, Touch, TouchPhase, KeyCode, Application, Debug,
// QualitySettings, Handheld, Texture, TextAsset, Resources): the members that the game and the other
// stand-ins use. The frame loop that drives them is Host (Host.cs).
using System;
using System.IO;

namespace UnityEngine
{
    /// <summary>
    /// A script on a GameObject. Host calls its Unity messages (Awake, OnEnable, Start, Update,
    /// OnApplicationPause) by name, whatever their access.
    /// </summary>
    public class MonoBehaviour
    {
        internal bool awoken;
        internal bool started;

        public GameObject gameObject { get; internal set; }
        public bool enabled { get; set; } = true;
    }

    public class GameObject
    {
        public string name;

        public GameObject(string name)
        {
            this.name = name;
        }

        /// <summary>While false, behaviours added here wait for SetActive(true) before Awake.</summary>
        public bool activeSelf { get; private set; } = true;

        /// <summary>Creates the behaviour; Awake and OnEnable run at once when the object is active.</summary>
        public T AddComponent<T>() where T : MonoBehaviour
        {
            T behaviour = (T)Activator.CreateInstance(typeof(T), true);
            behaviour.gameObject = this;
            Host.Add(behaviour);
            if (activeSelf)
            {
                Host.Wake(behaviour);
            }
            return behaviour;
        }

        /// <summary>Activating runs Awake on the behaviours that have not had it, and OnEnable.</summary>
        public void SetActive(bool value)
        {
            if (value && !activeSelf)
            {
                activeSelf = true;
                Host.WakeAll(this);
            }
            activeSelf = value;
        }

        /// <summary>There is only one scene, so nothing is ever unloaded.</summary>
        public static void DontDestroyOnLoad(object target)
        {
        }
    }

    public class ScriptableObject
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)Activator.CreateInstance(typeof(T), true);
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenuAttribute : Attribute
    {
        public string menuName { get; set; }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float timeSinceLevelLoad { get; internal set; }
        public static float fixedDeltaTime { get { return 0.02f; } }
    }

    public static class Screen
    {
        public static int width { get; internal set; } = 640;
        public static int height { get; internal set; } = 960;
    }

    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        /// <summary>Screen pixels, origin at the bottom left.</summary>
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    public enum KeyCode
    {
        Escape = 27
    }

    /// <summary>What the host fed in before this frame (Host.TouchDown, PressBack, ...).</summary>
    public static class Input
    {
        internal static Touch[] current = new Touch[0];
        internal static bool backDown;

        public static Touch[] touches { get { return (Touch[])current.Clone(); } }
        public static int touchCount { get { return current.Length; } }

        public static Touch GetTouch(int index)
        {
            return current[index];
        }

        /// <summary>Only the back key (Escape) exists; it is down for the one frame after it was pressed.</summary>
        public static bool GetKeyDown(KeyCode key)
        {
            return key == KeyCode.Escape && backDown;
        }
    }

    public static class Application
    {
        public static int targetFrameRate { get; set; } = -1;

        /// <summary>Asks the host to end the run (Host.quitRequested).</summary>
        public static void Quit()
        {
            Host.quitRequested = true;
        }
    }

    public static class Debug
    {
        public static bool isDebugBuild { get { return false; } }

        public static void Log(object message)
        {
            Console.Out.WriteLine(message);
        }

        public static void LogWarning(object message)
        {
            Console.Out.WriteLine("Warning: " + message);
        }

        public static void LogError(object message)
        {
            Console.Out.WriteLine("Error: " + message);
        }
    }

    public static class QualitySettings
    {
        static int _level;

        public static void SetQualityLevel(int index, bool applyExpensiveChanges)
        {
            _level = index;
        }

        public static int GetQualityLevel()
        {
            return _level;
        }
    }

    public static class Handheld
    {
        /// <summary>How many times Vibrate was called since the last Host.Reset.</summary>
        public static int vibrateCount;

        public static void Vibrate()
        {
            vibrateCount++;
            Debug.Log("[Handheld] Vibrate");
        }
    }

    public class Texture
    {
        public int width { get; set; }
        public int height { get; set; }
    }

    public class TextAsset
    {
        public TextAsset(string text)
        {
            this.text = text;
        }

        public string text { get; }
    }

    public static class Resources
    {
        /// <summary>
        /// A TextAsset from Resources/&lt;path&gt;.txt (or .json) beside the binaries; null when there
        /// is no such file or T is not TextAsset.
        /// </summary>
        public static T Load<T>(string path) where T : class
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            foreach (string extension in new[] { ".txt", ".json" })
            {
                if (typeof(T) == typeof(TextAsset) && File.Exists(file + extension))
                {
                    return new TextAsset(File.ReadAllText(file + extension)) as T;
                }
            }
            return null;
        }
    }
}
