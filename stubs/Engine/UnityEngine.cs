// Stand-in for the Unity engine (not Unity itself): only the members this project calls, plus the engine's own
// part they rest on: a scene of GameObjects, OnEnable/OnDisable on active-state changes, Start before the first
// Update, Update each frame, Invoke after its delay and Instantiate cloning an object tree. Engine.Frame runs a frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Object
    {
        public string name { get; set; }

        public static T Instantiate<T>(T original, Transform parent = null) where T : Object
        {
            Dictionary<object, object> map = new Dictionary<object, object>();
            GameObject clone = CloneTree(original as GameObject ?? ((Component)(object)original).gameObject, map);
            // Only MonoBehaviour fields are copied to the clone; other components, such as Image
            // or AudioSource, keep their default values, while Unity copies the serialized fields
            // of every component.
            foreach (KeyValuePair<object, object> pair in map.Where(pair => pair.Key is MonoBehaviour).ToList())
            {
                // fields that point inside the original tree point at the clone's own parts
                for (Type type = pair.Key.GetType(); type != typeof(MonoBehaviour); type = type.BaseType)
                {
                    foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        field.SetValue(pair.Value, Copy(field.GetValue(pair.Key), map));
                    }
                }
            }
            clone.transform.SetParent(parent);
            return (T)map[original];
        }

        /// <summary> Serializable values are copied, as Unity's serialization does; objects inside the tree are mapped to the clone's </summary>
        private static object Copy(object value, Dictionary<object, object> map)
        {
            if (value == null || value is string || value.GetType().IsValueType) return value;
            if (map.TryGetValue(value, out object mapped)) return mapped;
            if (value is Object || value is Delegate || !value.GetType().IsSerializable) return value;
            if (value is IList list)
            {
                IList listCopy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list) listCopy.Add(Copy(item, map));
                return listCopy;
            }
            object copy = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(value, null);
            foreach (FieldInfo field in value.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                field.SetValue(copy, Copy(field.GetValue(value), map));
            }
            return copy;
        }

        private static GameObject CloneTree(GameObject source, Dictionary<object, object> map)
        {
            // Of the transform only localScale is copied; Unity also copies position and rotation.
            GameObject clone = new GameObject(source.name, null) { activeSelf = source.activeSelf };
            map[source] = clone;
            map[source.transform] = clone.transform;
            clone.transform.localScale = source.transform.localScale;
            foreach (Component component in source.components.Skip(1))
            {
                map[component] = clone.AddComponent(component.GetType());
            }
            foreach (Transform child in source.transform)
            {
                CloneTree(child.gameObject, map).transform.SetParent(clone.transform);
            }
            return clone;
        }

        public static void Destroy(Object obj)
        {
            // Destroying a component here deactivates and detaches its whole GameObject at once;
            // Unity removes just that component, at the end of the frame.
            GameObject gameObject = obj as GameObject ?? ((Component)obj).gameObject;
            gameObject.SetActive(false);
            gameObject.transform.Detach();
        }

        public static T FindObjectOfType<T>(bool includeInactive = false)
        {
            return FindObjectsOfType<T>(includeInactive).FirstOrDefault();
        }

        public static T[] FindObjectsOfType<T>(bool includeInactive = false)
        {
            // Components of inactive roots are returned even without includeInactive, since Tree
            // yields its starting object unchecked; Unity leaves out objects on inactive
            // GameObjects unless includeInactive is true.
            return SceneManager.GetActiveScene().roots.ToList().SelectMany(root => root.GetComponentsInChildren<T>(includeInactive)).ToArray();
        }

        public override string ToString()
        {
            // Only the name is returned; Unity also appends the type in parentheses.
            return name;
        }
    }

    public class Sprite : Object { }

    public class AudioClip : Object { }

    public class TextAsset : Object
    {
        public string text;
    }

    public class HideInInspector : Attribute { }

    public class TextAreaAttribute : Attribute { }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal Scene scene;

        public Transform transform { get; }
        public bool activeSelf { get; internal set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public GameObject gameObject => this;

        public GameObject(string name) : this(name, SceneManager.GetActiveScene()) { }

        /// <summary> A scene null makes an asset, as a prefab is, outside any scene </summary>
        internal GameObject(string name, Scene scene)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            this.scene = scene;
            scene?.roots.Add(this);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            Component component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public void SetActive(bool value)
        {
            activeSelf = value;
            Engine.Sync(this);
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public T[] GetComponents<T>()
        {
            return components.OfType<T>().ToArray();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            return GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return Tree(includeInactive).SelectMany(gameObject => gameObject.components.OfType<T>()).ToArray();
        }

        internal IEnumerable<GameObject> Tree(bool includeInactive)
        {
            yield return this;
            foreach (Transform child in transform)
            {
                if (includeInactive || child.gameObject.activeSelf)
                {
                    foreach (GameObject gameObject in child.gameObject.Tree(includeInactive)) yield return gameObject;
                }
            }
        }

        internal bool InLoadedScene()
        {
            return transform.parent != null ? transform.parent.gameObject.InLoadedScene() : scene != null && scene.isLoaded;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            return gameObject.GetComponentInChildren<T>(includeInactive);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return gameObject.GetComponentsInChildren<T>(includeInactive);
        }
    }

    public class Transform : Component, IEnumerable
    {
        private readonly List<Transform> children = new List<Transform>();

        public Transform parent { get; private set; }
        public Vector3 localScale = Vector3.one;
        public int childCount => children.Count;

        public void SetParent(Transform newParent, bool worldPositionStays = true)
        {
            // worldPositionStays is ignored: this stub keeps no position.
            Detach();
            parent = newParent;
            if (parent != null)
            {
                parent.children.Add(this);
            }
            else
            {
                gameObject.scene = SceneManager.GetActiveScene();
                gameObject.scene.roots.Add(gameObject);
            }
            Engine.Sync(gameObject);
        }

        internal void Detach()
        {
            parent?.children.Remove(this);
            gameObject.scene?.roots.Remove(gameObject);
            parent = null;
            gameObject.scene = null;
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public IEnumerator GetEnumerator()
        {
            return children.ToList().GetEnumerator();
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool started;
        internal bool isOn;

        public void Invoke(string methodName, float time)
        {
            SceneManager.GetActiveScene().invokes.Add((this, methodName, Time.time + time));
        }

        public void CancelInvoke(string methodName)
        {
            SceneManager.GetActiveScene().invokes.RemoveAll(invoke => invoke.target == this && invoke.method == methodName);
        }
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
    }

    public class AudioSource : Component
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        /// <summary> The last clip played once: this stand-in has no sound device </summary>
        public AudioClip lastOneShot;

        public bool isPlaying { get; private set; }

        public void Play()
        {
            // With no clip length here, isPlaying stays true until Pause. In Unity it turns false
            // when a clip that does not loop ends.
            isPlaying = clip != null;
        }

        public void Pause()
        {
            isPlaying = false;
        }

        public void UnPause()
        {
            isPlaying = clip != null;
        }

        public void PlayOneShot(AudioClip clip)
        {
            lastOneShot = clip;
        }
    }

    public static class Engine
    {
        /// <summary> Runs one frame of the active scene: OnEnable/OnDisable, Start, Update, then due Invokes </summary>
        public static void Frame(float deltaTime)
        {
            Scene scene = SceneManager.GetActiveScene();
            scene.running = true;
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            // Awake is never called, unlike Unity, which calls it before OnEnable. Behaviours also
            // have no enabled flag, so Update runs whenever their GameObject is active.
            MonoBehaviour[] behaviours = Object.FindObjectsOfType<MonoBehaviour>(true);
            foreach (MonoBehaviour behaviour in behaviours) Sync(behaviour);
            foreach (MonoBehaviour behaviour in behaviours.Where(behaviour => behaviour.isOn && !behaviour.started))
            {
                behaviour.started = true;
                Call(behaviour, "Start");
            }
            foreach (MonoBehaviour behaviour in behaviours.Where(behaviour => behaviour.isOn)) Call(behaviour, "Update");
            foreach ((MonoBehaviour target, string method, float time) invoke in scene.invokes.Where(invoke => invoke.time <= Time.time).ToList())
            {
                scene.invokes.Remove(invoke);
                Call(invoke.target, invoke.method);
            }
        }

        internal static void Sync(GameObject gameObject)
        {
            foreach (MonoBehaviour behaviour in gameObject.GetComponentsInChildren<MonoBehaviour>(true)) Sync(behaviour);
        }

        private static void Sync(MonoBehaviour behaviour)
        {
            bool on = behaviour.gameObject.activeInHierarchy && behaviour.gameObject.InLoadedScene();
            if (on != behaviour.isOn && SceneManager.GetActiveScene().running)
            {
                behaviour.isOn = on;
                Call(behaviour, on ? "OnEnable" : "OnDisable");
            }
        }

        private static void Call(MonoBehaviour behaviour, string method)
        {
            try
            {
                behaviour.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes)?.Invoke(behaviour, null);
            }
            catch (TargetInvocationException exception)
            {
                Debug.LogError(exception.InnerException);
            }
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
    }

    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Debug
    {
        public static void Log(object message)
        {
            Application.Log(message, LogType.Log);
        }

        public static void LogWarning(object message)
        {
            Application.Log(message, LogType.Warning);
        }

        public static void LogError(object message)
        {
            Application.Log(message, LogType.Error);
        }
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        /// <summary> The product name of the program's build settings </summary>
        public static string productName => Assembly.GetEntryAssembly()?.GetCustomAttribute<AssemblyProductAttribute>()?.Product;

        /// <summary> Settable here: the run chooses where saved files go </summary>
        public static string persistentDataPath { get; set; } = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Nordemex");

        public static bool isPlaying { get; private set; } = true;

        public static void Quit()
        {
            isPlaying = false;
        }

        internal static void Log(object message, LogType type)
        {
            Console.WriteLine((type == LogType.Log ? "" : type + ": ") + message);
            // The stack trace is always empty here; Unity passes the real one.
            logMessageReceived?.Invoke(message?.ToString(), "", type);
        }
    }

    public static class Resources
    {
        private static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        /// <summary> Makes an object an asset at path, as a prefab in a Resources folder is </summary>
        public static void Add(string path, Object asset)
        {
            (asset as GameObject)?.transform.Detach();
            assets[path] = asset;
        }

        public static T Load<T>(string path) where T : Object
        {
            return (T)Load(path, typeof(T));
        }

        /// <summary> Text assets come from the Resources folder beside the program; art that is not there is a blank placeholder </summary>
        public static Object Load(string path, Type type)
        {
            if (!assets.TryGetValue(path, out Object asset) || !type.IsInstanceOfType(asset))
            {
                string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
                // Unity's Load gives null when nothing is at the path; here only text assets do.
                asset = type == typeof(TextAsset) ? (File.Exists(file) ? new TextAsset { text = File.ReadAllText(file) } : null) :
                        type == typeof(GameObject) ? new GameObject(path, null) :
                        (Object)Activator.CreateInstance(type);
                if (asset == null) return null;
                asset.name = path;
                assets[path] = asset;
            }
            return asset;
        }

        /// <summary> Nothing to free: assets here are plain objects </summary>
        public static void UnloadUnusedAssets() { }
    }

    public struct Color
    {
        public float r, g, b, a;

        public static Color white => new Color(1f, 1f, 1f, 1f);

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }
    }

    public struct Vector3
    {
        public float x, y, z;

        public static Vector3 one => new Vector3 { x = 1f, y = 1f, z = 1f };
    }

    public static class Mathf
    {
        public static int Min(int a, int b)
        {
            return Math.Min(a, b);
        }

        public static float Clamp(float value, float min, float max)
        {
            return Math.Clamp(value, min, max);
        }

        public static float PingPong(float t, float length)
        {
            float repeated = t - (float)Math.Floor(t / (length * 2f)) * length * 2f;
            return length - Math.Abs(repeated - length);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public class Scene
    {
        internal readonly List<GameObject> roots = new List<GameObject>();
        internal readonly List<(MonoBehaviour target, string method, float time)> invokes = new List<(MonoBehaviour, string, float)>();
        internal bool running;

        public string name;
        public bool isLoaded = true;

        public GameObject[] GetRootGameObjects()
        {
            return roots.ToArray();
        }
    }

    public static class SceneManager
    {
        private static Scene activeScene = new Scene();

        public static Scene GetActiveScene()
        {
            return activeScene;
        }

        public static Scene CreateScene(string name)
        {
            return new Scene { name = name };
        }

        public static bool SetActiveScene(Scene scene)
        {
            // Always true here; Unity returns false for a scene that is not loaded.
            activeScene = scene;
            return true;
        }

        public static void UnloadSceneAsync(Scene scene)
        {
            // Unloading finishes at once and returns nothing; Unity unloads asynchronously and
            // returns an AsyncOperation.
            foreach (GameObject root in scene.GetRootGameObjects()) Object.Destroy(root);
            scene.isLoaded = false;
        }
    }
}
