// Stand-in for the Unity engine's frame loop, scene loading, input, time, random numbers, player
// prefs and value types. The host (the example or a test) builds scenes in code and runs frames.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>Host side: scene builders by name, and the frames that run the behaviours' messages.</summary>
    public static class Engine
    {
        public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<KeyValuePair<float, Action>> invokes = new List<KeyValuePair<float, Action>>();
        internal static float time;
        internal static string pendingLevel, loadedLevel;
        private static bool building;

        /// <summary>One frame: Start, Update, FixedUpdate, due Invokes, then a pending LoadLevel.</summary>
        public static void Step()
        {
            MonoBehaviour[] behaviours = Object.FindObjectsOfType<MonoBehaviour>();
            foreach (string message in new[] { "Start", "Update", "FixedUpdate" })
            {
                foreach (MonoBehaviour behaviour in behaviours.Where(b => b.enabled && b.gameObject.activeInHierarchy))
                {
                    if (message != "Start")
                    {
                        Call(behaviour, message);
                    }
                    else if (!behaviour.started)
                    {
                        behaviour.started = true;
                        Call(behaviour, message);
                    }
                }
            }
            time += Time.deltaTime;
            foreach (KeyValuePair<float, Action> due in invokes.Where(i => i.Key <= time).ToArray())
            {
                invokes.Remove(due);
                due.Value();
            }
            Input.Advance();
            if (pendingLevel != null)
            {
                Load(pendingLevel);
            }
        }

        public static void Run(float seconds)
        {
            for (int frame = 0; frame < Math.Round(seconds / Time.deltaTime); frame++)
            {
                Step();
            }
        }

        /// <summary>Destroys every object and forgets pending work; for tests.</summary>
        public static void Reset()
        {
            foreach (GameObject go in objects.ToArray())
            {
                Object.Destroy(go);
            }
            invokes.Clear();
            pendingLevel = loadedLevel = null;
            Input.touches.Clear();
            AlleTro.Bridge.open.Clear();
        }

        private static void Load(string level)
        {
            pendingLevel = null;
            foreach (GameObject go in objects.Where(g => g.transform.parent == null && !g.kept).ToArray())
            {
                Object.Destroy(go);
            }
            building = true;
            Action build;
            if (Scenes.TryGetValue(level, out build))
            {
                build();
            }
            building = false;
            foreach (GameObject go in objects.ToArray())
            {
                Wake(go);
            }
            loadedLevel = level;
            Console.WriteLine("[scene] " + level);
        }

        /// <summary>Awake for the behaviours that are active now and have not had it; held back while a scene is built.</summary>
        internal static void Wake(GameObject root)
        {
            if (building)
            {
                return;
            }
            foreach (MonoBehaviour behaviour in root.GetComponentsInChildren<MonoBehaviour>())
            {
                if (!behaviour.awoken && behaviour.gameObject.activeInHierarchy)
                {
                    behaviour.awoken = true;
                    Call(behaviour, "Awake");
                }
            }
        }

        /// <summary>Runs the named message on a behaviour that has it, as the engine finds messages by name.</summary>
        internal static void Call(MonoBehaviour behaviour, string message, object value = null)
        {
            if (behaviour.gameObject.destroyed && message != "OnDestroy")
            {
                return;
            }
            MethodInfo method = behaviour.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .FirstOrDefault(m => m.Name == message && m.GetParameters().Length <= 1);
            if (method != null)
            {
                object[] arguments = method.GetParameters().Length == 0 ? null : new[] { value };
                // An exception thrown by a message reaches the host here, whereas Unity logs it
                // and goes on with the other scripts.
                method.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, arguments, null);
            }
        }
    }

    public static class Application
    {
        public static string loadedLevelName { get { return Engine.loadedLevel; } }

        /// <summary>Takes effect at the end of the frame.</summary>
        public static void LoadLevel(string name) { Engine.pendingLevel = name; }

        /// <summary>
        /// Only prints the address; Unity opens it.
        /// </summary>
        public static void OpenURL(string url) { Console.WriteLine("[url] " + url); }
    }

    public static class Time
    {
        /// <summary>
        /// Fixed at one sixtieth of a second, unlike Unity, where deltaTime is the measured length
        /// of the last frame.
        /// </summary>
        public const float deltaTime = 1.0f / 60.0f;
    }

    public static class Random
    {
        /// <summary>
        /// Seeded with 1, so every run draws the same numbers; Unity does not give a fixed sequence
        /// unless the game seeds it.
        /// </summary>
        private static readonly System.Random random = new System.Random(1);
        public static float value { get { return (float)random.NextDouble(); } }
        public static float Range(float min, float max) { return min + value * (max - min); }
        public static int Range(int min, int max) { return random.Next(min, max); }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed size, unlike Unity, where Screen reports the actual display.
        /// </summary>
        public const int width = 800;
        public const int height = 480;
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public TouchPhase phase;
        public Vector2 position;
    }

    public static class Input
    {
        internal static readonly List<Touch> touches = new List<Touch>();
        public static int touchCount { get { return touches.Count; } }
        public static Touch GetTouch(int index) { return touches[index]; }

        /// <summary>Host side: a finger goes down at x (Began for one frame, then Stationary).</summary>
        public static void BeginTouch(float x)
        {
            touches.Add(new Touch { phase = TouchPhase.Began, position = new Vector2(x, Screen.height / 2.0f) });
        }

        /// <summary>Host side: every finger lifts (Ended for one frame).</summary>
        public static void EndTouches()
        {
            for (int i = 0; i < touches.Count; i++)
            {
                touches[i] = new Touch { phase = TouchPhase.Ended, position = touches[i].position };
            }
        }

        internal static void Advance()
        {
            touches.RemoveAll(t => t.phase == TouchPhase.Ended);
            for (int i = 0; i < touches.Count; i++)
            {
                touches[i] = new Touch { phase = TouchPhase.Stationary, position = touches[i].position };
            }
        }
    }

    /// <summary>Kept in memory for the run.</summary>
    public static class PlayerPrefs
    {
        private static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        public static int GetInt(string key, int defaultValue = 0) { return values.TryGetValue(key, out object v) ? (int)v : defaultValue; }
        public static void SetInt(string key, int value) { values[key] = value; }
        public static string GetString(string key, string defaultValue = "") { return values.TryGetValue(key, out object v) ? (string)v : defaultValue; }
        public static void SetString(string key, string value) { values[key] = value; }
        public static void DeleteAll() { values.Clear(); }
        /// <summary>
        /// Does nothing; Unity writes the values to disk here.
        /// </summary>
        public static void Save() { }
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
    }

    public struct Quaternion
    {
        /// <summary>
        /// Has no components in this stub, unlike Unity's identity, which is (0, 0, 0, 1).
        /// </summary>
        public static Quaternion identity { get { return new Quaternion(); } }
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color red { get { return new Color(1, 0, 0); } }
        public static Color white { get { return new Color(1, 1, 1); } }
        public override string ToString() { return "(" + r + ", " + g + ", " + b + ", " + a + ")"; }
    }

    public struct Ray { }
}
