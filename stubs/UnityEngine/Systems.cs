// Stand-in for Unity's scenes, Resources, PlayerPrefs, input and event system (not Unity).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Resources
    {
        public static Object Load(string path) => Engine.Load(path);
        public static Object Load(string path, Type type) => Engine.Load(path) is Object o && type.IsInstanceOfType(o) ? o : null;
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Values live in a text file of key=value lines in the working directory, and only ints
        /// are kept, unlike Unity's per-platform storage.
        /// </summary>
        const string File = "PlayerPrefs.txt";
        static Dictionary<string, int> values;

        static Dictionary<string, int> Values
        {
            get
            {
                if (values == null)
                {
                    values = new Dictionary<string, int>();
                    if (System.IO.File.Exists(File))
                    {
                        foreach (var line in System.IO.File.ReadAllLines(File).Where(l => l.Contains('=')))
                        {
                            values[line.Substring(0, line.LastIndexOf('='))] = int.Parse(line.Substring(line.LastIndexOf('=') + 1));
                        }
                    }
                }
                return values;
            }
        }

        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out var v) ? v : defaultValue;
        public static void SetInt(string key, int value) => Values[key] = value;
        public static void DeleteAll() => values = new Dictionary<string, int>();
        public static void Save() => System.IO.File.WriteAllLines(File, Values.Select(p => p.Key + "=" + p.Value));
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public Vector2 position;
        public Vector2 deltaPosition;
        public TouchPhase phase;
        public int fingerId;
    }

    public static class Input
    {
        public static int touchCount => Engine.touches.Length;
        public static Touch GetTouch(int index) => Engine.touches[index];
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current;

        void Awake()
        {
            current = this;
        }

        // nothing is hit-tested here: a touch never falls on the UI
        public bool IsPointerOverGameObject(int pointerId) => false;
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public string name;
        public bool isLoaded => Engine.loadedScenes.Contains(name);
    }

    public static class SceneManager
    {
        /// <summary>
        /// The mode is ignored: Single does not unload the loaded scenes as it does in Unity; the
        /// name is only queued.
        /// </summary>
        public static void LoadScene(string sceneName, LoadSceneMode mode) => Engine.pendingScenes.Add(sceneName);
        public static Scene GetSceneByName(string name) => new Scene { name = name };
        public static bool SetActiveScene(Scene scene)
        {
            if (!scene.isLoaded) return false;
            Engine.activeScene = scene.name;
            return true;
        }

        public static bool UnloadScene(string sceneName)
        {
            if (!Engine.loadedScenes.Remove(sceneName)) return false;
            if (Engine.activeScene == sceneName) Engine.activeScene = "Boot";
            foreach (var go in Engine.objects.Where(o => o.scene == sceneName && o.transform.parent == null).ToList())
            {
                Engine.Kill(go);
            }
            return true;
        }
    }
}
