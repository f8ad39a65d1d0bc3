// Stand-in for the Unity engine (Time, Input, Camera, Ray, PlayerPrefs, Debug, Resources, attributes, SceneManager): plain C#.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        public static float time => (float)Loop.T;
        public static float deltaTime { get; internal set; }
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; internal set; }
    }

    // The mouse is moved by the host (Host.MouseDown/Move/Up); button 0 only.
    public static class Input
    {
        internal static Queue<(int kind, Vector2 world)> Queued = new Queue<(int, Vector2)>();
        internal static bool down, up, held;
        public static Vector3 mousePosition { get; internal set; }
        public static bool GetMouseButtonDown(int button) => button == 0 && down;
        public static bool GetMouseButtonUp(int button) => button == 0 && up;
        public static bool GetMouseButton(int button) => button == 0 && held;

        // Applies queued events up to and including the first press or release.
        internal static void Step()
        {
            down = up = false;
            while (Queued.Count > 0)
            {
                var (k, w) = Queued.Dequeue();
                var cam = Camera.main;
                var p = cam is null ? new Vector3(960 + w.x * 108, 540 + w.y * 108, 0) : cam.WorldToScreenPoint(w);
                mousePosition = new Vector3(p.x, p.y, 0);
                if (k == 1) { down = held = true; break; }
                if (k == 2) { up = true; held = false; break; }
            }
        }
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction; }
    }

    // Orthographic, on a 1920x1080 screen: world = camera xy + (screen - centre) / 540 * orthographicSize.
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        public static Camera main
        {
            get
            {
                foreach (var g in Loop.Objects)
                    if (g.tag == "MainCamera" && !g.dying && g.activeInHierarchy)
                        foreach (var c in g.comps) if (c is Camera k && k.en) return k;
                return null;
            }
        }
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 c = transform.position; float k = orthographicSize / 540f;
            return new Vector3(c.x + (p.x - 960) * k, c.y + (p.y - 540) * k, c.z + p.z);
        }
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 c = transform.position; float k = 540f / orthographicSize;
            return new Vector3(960 + (p.x - c.x) * k, 540 + (p.y - c.y) * k, p.z - c.z);
        }
        public Ray ScreenPointToRay(Vector3 p)
        {
            var w = ScreenToWorldPoint(p);
            return new Ray(new Vector3(w.x, w.y, transform.position.z), Vector3.forward);
        }
    }

    // In memory.
    public static class PlayerPrefs
    {
        internal static Dictionary<string, object> Values = new Dictionary<string, object>();
        public static void SetInt(string key, int value) => Values[key] = value;
        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static void DeleteAll() => Values.Clear();
    }

    // Every message is kept in Logs and echoed to the console.
    public static class Debug
    {
        public static List<string> Logs = new List<string>();
        public static void Log(object message) => Add(message, "");
        public static void LogWarning(object message) => Add(message, "[warning] ");
        public static void LogError(object message) => Add(message, "[error] ");
        static void Add(object m, string kind) { var s = m?.ToString() ?? "Null"; Logs.Add(s); Console.WriteLine(kind + s); }
    }

    // The game's sound files are not in the repository: an AudioClip is a silent 1 s placeholder named after the file.
    public static class Resources
    {
        internal static Dictionary<string, Object> Loaded = new Dictionary<string, Object>();
        public static T Load<T>(string path) where T : Object
        {
            if (typeof(T) != typeof(AudioClip)) return null;
            if (!Loaded.TryGetValue(path, out var o)) Loaded[path] = o = new AudioClip(path.Substring(path.LastIndexOf('/') + 1));
            return (T)o;
        }
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class DisallowMultipleComponent : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        internal readonly Type[] types;
        public RequireComponent(params Type[] types) { this.types = types; }
    }
}

namespace UnityEngine.Serialization
{
    // Only so that `using UnityEngine.Serialization;` compiles; nothing here is called.
    internal static class SerializationNames { }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }
    public struct Scene { public string name { get; internal set; } }

    // LoadScene takes effect at the end of the frame: the scene's objects go (DontDestroyOnLoad ones stay), then sceneLoaded.
    public static class SceneManager
    {
        internal static string active = "";
        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        public static Scene GetActiveScene() => new Scene { name = active };
        public static void LoadScene(string sceneName) => Loop.LoadNext = sceneName;
        internal static void Loaded(string n) => sceneLoaded?.Invoke(new Scene { name = n }, LoadSceneMode.Single);
    }
}
