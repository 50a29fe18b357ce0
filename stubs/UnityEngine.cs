// Stand-in for the Unity 4 engine (UnityEngine): a scene of GameObjects run frame by frame as Unity calls scripts; no rendering, physics, audio output or editor.
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Unlike Unity, == is not overloaded, so a destroyed object does not equal null, and a
    /// component's name is its own field rather than its GameObject's.
    /// </summary>
    public class Object
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        public string name;

        public static Object FindObjectOfType(Type type) => Host.Live().FirstOrDefault(type.IsInstanceOfType);

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();

        public static T[] FindObjectsOfType<T>() where T : Object => Host.Live().OfType<T>().ToArray();

        /// <summary>
        /// Only a GameObject can be copied here; Unity also takes a component and returns the
        /// copy's matching component.
        /// </summary>
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            var map = new Dictionary<Object, Object>();
            var copy = Copy((GameObject)original, map);
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            foreach (var component in map.Values.OfType<Component>())
            {
                for (var type = component.GetType(); type != typeof(Component); type = type.BaseType)
                {
                    foreach (var field in type.GetFields(Fields))
                    {
                        if (field.GetValue(component) is Object value && map.TryGetValue(value, out var own))
                        {
                            field.SetValue(component, own);
                        }
                    }
                }
            }
            return copy;
        }

        static GameObject Copy(GameObject original, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(original.name) { activeSelf = original.activeSelf };
            map[original] = copy;
            map[original.transform] = copy.transform;
            copy.transform.position = original.transform.position;
            copy.transform.rotation = original.transform.rotation;
            copy.transform.localScale = original.transform.localScale;
            foreach (var component in original.components.Skip(1))
            {
                // A shallow copy: list fields stay shared with the original, which Unity would
                // copy; Awake then waits for the next Host.Frame instead of running during
                // Instantiate.
                var clone = (Component)component.MemberwiseClone();
                clone.gameObject = copy;
                if (clone is MonoBehaviour behaviour)
                {
                    behaviour.awake = false;
                }
                copy.components.Add(clone);
                map[component] = clone;
            }
            foreach (var child in original.transform.children)
            {
                Copy(child.gameObject, map).transform.parent = copy.transform;
            }
            return copy;
        }

        public static void Destroy(Object obj)
        {
            // Takes only a GameObject and removes it at once; Unity also destroys components, and
            // only after the current Update loop.
            var gameObject = (GameObject)obj;
            gameObject.transform.parent = null;
            Host.Remove(gameObject);
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Host.Scene.Add(this);
        }

        public Transform transform { get; }

        public GameObject gameObject => this;

        public bool activeSelf { get; internal set; } = true;

        internal bool activeInHierarchy => activeSelf && Host.Scene.Contains(this) && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// Only sets the flag; Unity would also call OnEnable or OnDisable.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;

        public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public static GameObject Find(string name) => Host.Scene.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public AudioSource audio => GetComponent<AudioSource>();

        public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
    }

    public class MonoBehaviour : Component
    {
        const BindingFlags Methods = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        internal bool awake;

        internal void Call(string method) => GetType().GetMethod(method, Methods)?.Invoke(this, null);

        public void StartCoroutine(IEnumerator routine) => Host.Start(this, null, routine);

        public void StartCoroutine(string methodName, object value) => Host.Start(this, methodName, (IEnumerator)GetType().GetMethod(methodName, Methods).Invoke(this, new[] { value }));

        public void StopCoroutine(string methodName) => Host.Routines.RemoveAll(r => r.Owner == this && r.Name == methodName);
    }

    // host: the part Unity itself plays, driven by the example and the tests
    public static class Host
    {
        internal class Routine
        {
            public MonoBehaviour Owner;
            public string Name;
            public IEnumerator Body;
            public float Wait;
        }

        internal static readonly List<GameObject> Scene = new List<GameObject>();
        internal static readonly List<Routine> Routines = new List<Routine>();

        internal static IEnumerable<Component> Live() => Scene.Where(o => o.activeInHierarchy).SelectMany(o => o.components);

        // keeps the object out of the scene: only Instantiate copies it
        public static GameObject Prefab(GameObject gameObject)
        {
            Remove(gameObject);
            return gameObject;
        }

        // Awake, then Start of the components new since the last frame, Update of the active ones, then the coroutines
        public static void Frame(float seconds)
        {
            Time.deltaTime = seconds * Time.timeScale;
            Input.Next();
            var routines = Routines.ToList();
            var behaviours = Live().OfType<MonoBehaviour>().ToList();
            var fresh = behaviours.Where(b => !b.awake).ToList();
            fresh.ForEach(b => { b.awake = true; b.Call("Awake"); });
            fresh.ForEach(b => b.Call("Start"));
            foreach (var behaviour in behaviours.Where(b => b.gameObject.activeInHierarchy))
            {
                behaviour.Call("Update");
            }
            foreach (var routine in routines.Where(Routines.Contains))
            {
                if (!routine.Owner.gameObject.activeInHierarchy)
                {
                    Routines.Remove(routine);
                }
                else if ((routine.Wait -= Time.deltaTime) <= 0)
                {
                    Next(routine);
                }
            }
        }

        internal static void Start(MonoBehaviour owner, string name, IEnumerator body)
        {
            var routine = new Routine { Owner = owner, Name = name, Body = body };
            Routines.Add(routine);
            Next(routine);
        }

        static void Next(Routine routine)
        {
            if (routine.Body.MoveNext())
            {
                routine.Wait = (routine.Body.Current as WaitForSeconds)?.seconds ?? 0;
            }
            else
            {
                Routines.Remove(routine);
            }
        }

        internal static void Remove(GameObject gameObject)
        {
            Scene.Remove(gameObject);
            gameObject.transform.children.ForEach(child => Remove(child.gameObject));
        }
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentTransform;

        /// <summary>
        /// A plain field, so moving a parent does not move its children as Unity's world position
        /// would.
        /// </summary>
        public Vector3 position;
        public Quaternion rotation;
        public Vector3 localScale = Vector3.one;

        public Transform parent
        {
            get => parentTransform;
            set
            {
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
            }
        }

        public Transform GetChild(int index) => children[index];
    }

    public class RectTransform : Transform
    {
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 one => new Vector3(1, 1, 1);

        public override string ToString() => $"({x:F1}, {y:F1}, {z:F1})";
    }

    public struct Quaternion
    {
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            a = 1;
        }

        public static Color green => new Color(0, 1, 0);

        public override string ToString() => $"RGBA({r:F3}, {g:F3}, {b:F3}, {a:F3})";
    }

    public static class Time
    {
        public static float timeScale = 1;

        public static float deltaTime { get; internal set; }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public enum KeyCode
    {
        Escape,
    }

    public static class Input
    {
        static HashSet<object> pressed = new HashSet<object>(), down = new HashSet<object>();

        // host: a mouse button (int) or a KeyCode goes down in the next frame
        public static void Press(object buttonOrKey) => pressed.Add(buttonOrKey);

        internal static void Next()
        {
            down = pressed;
            pressed = new HashSet<object>();
        }

        public static bool GetMouseButtonDown(int button) => down.Contains(button);

        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Held in memory for one run only; Unity keeps them across runs.
        /// </summary>
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public static bool HasKey(string key) => values.ContainsKey(key);

        public static int GetInt(string key, int defaultValue = 0) => values.GetValueOrDefault(key) is int value ? value : defaultValue;

        public static void SetInt(string key, int value) => values[key] = value;

        public static string GetString(string key, string defaultValue = "") => values.GetValueOrDefault(key) as string ?? defaultValue;

        public static void SetString(string key, string value) => values[key] = value;

        public static void DeleteKey(string key) => values.Remove(key);

        public static void DeleteAll() => values.Clear();
    }

    public static class Application
    {
        public static string loadedLevelName { get; private set; }

        /// <summary>
        /// Always false; Unity gives true inside the editor.
        /// </summary>
        public static bool isEditor => false;

        // the scene's objects leave; the host builds the new scene's
        public static void LoadLevel(string name)
        {
            Host.Scene.Clear();
            Host.Routines.Clear();
            loadedLevelName = name;
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();

        public static int Range(int min, int max) => max <= min ? min : random.Next(min, max);
    }

    public static class Mathf
    {
        public static int Clamp(int value, int min, int max) => Math.Max(min, Math.Min(max, value));
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Component
    {
        public bool isPlaying { get; private set; }

        /// <summary>
        /// isPlaying stays true until Pause or Stop, where Unity's turns false when the clip ends.
        /// </summary>
        public void Play() => isPlaying = true;

        public void Pause() => isPlaying = false;

        public void Stop() => isPlaying = false;

        /// <summary>
        /// Logs the clip's name instead of playing it.
        /// </summary>
        public void PlayOneShot(AudioClip clip) => Debug.Log("sound: " + clip.name);
    }

    public class AnimationState
    {
        public float length;
    }

    public class Animation : Component
    {
        readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
        readonly HashSet<string> played = new HashSet<string>();

        /// <summary>
        /// Any name gives a state, made on first use; Unity gives null for a name the Animation
        /// does not hold.
        /// </summary>
        public AnimationState this[string name] => states.TryGetValue(name, out var state) ? state : states[name] = new AnimationState();

        public void Play(string name) => played.Add(name);

        /// <summary>
        /// Stays true once played, where Unity's ends with the clip.
        /// </summary>
        public bool IsPlaying(string name) => played.Contains(name);
    }

    public class CanvasGroup : Component
    {
        public float alpha = 1;
        public bool blocksRaycasts = true;
    }

    public class Sprite : Object
    {
    }

    public class SerializeField : Attribute
    {
    }

    public class HideInInspector : Attribute
    {
    }
}
