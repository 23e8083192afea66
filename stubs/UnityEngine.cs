// A plain stand-in for the Unity engine, not Unity itself: the objects, components and services
// that the game's scripts call, with only the members they use, and PlayerLoop, the host's side
// (it loads the scene, runs the frames, presses keys and reports contacts). Nothing is drawn.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        // As in Unity, a destroyed object reads as false.
        public static implicit operator bool(Object o)
        {
            return o != null && !o.destroyed;
        }

        public static Object Instantiate(Object original)
        {
            return PlayerLoop.Clone((GameObject)original);
        }

        // Takes effect at the end of the frame.
        public static void Destroy(Object obj)
        {
            PlayerLoop.toDestroy.Add(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            (target as GameObject ?? ((Component)target).gameObject).keep = true;
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public readonly Transform transform;
        internal bool active = true;
        internal bool keep;
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            PlayerLoop.objects.Add(this);
            transform = (Transform)AddComponent(typeof(Transform));
        }

        public bool activeSelf { get { return active; } }

        public bool activeInHierarchy
        {
            get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }

        public void SetActive(bool value)
        {
            active = value;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            return Attach((Component)Activator.CreateInstance(componentType));
        }

        internal Component Attach(Component component)
        {
            component.gameObject = this;
            components.Add(component);
            PlayerLoop.Awake(component);
            return component;
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            return PlayerLoop.objects.FirstOrDefault(o => o.tag == tag && o.activeInHierarchy);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public Collider collider { get { return GetComponent<Collider>(); } }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool started;

        // Calls the method, private ones included, after the delay in scaled time.
        public void Invoke(string methodName, float time)
        {
            PlayerLoop.invokes.Add((this, methodName, PlayerLoop.now + time));
        }
    }

    public class Transform : Component
    {
        public Vector3 position;
        public Vector3 eulerAngles;
        public Transform parent;

        // Only the turn about the vertical axis is kept.
        public Vector3 forward
        {
            get
            {
                double yaw = eulerAngles.y * Math.PI / 180;
                return new Vector3((float)Math.Sin(yaw), 0, (float)Math.Cos(yaw));
            }
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
    }

    public class Collider : Component
    {
        public bool isTrigger;
    }

    public class Collision
    {
        public readonly GameObject gameObject;

        internal Collision(GameObject other)
        {
            gameObject = other;
        }
    }

    // Stands in for the sound device: it logs what it plays.
    public class AudioSource : Component
    {
        public void Play()
        {
            Debug.Log("AudioSource plays " + gameObject.name);
        }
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

        public static Vector3 zero { get { return new Vector3(0, 0, 0); } }

        public float magnitude { get { return (float)Math.Sqrt(x * x + y * y + z * z); } }

        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }

        // In degrees; 0 when either vector is zero.
        public static float Angle(Vector3 from, Vector3 to)
        {
            float lengths = from.magnitude * to.magnitude;
            if (lengths < 1e-15f)
                return 0;
            float cos = (from.x * to.x + from.y * to.y + from.z * to.z) / lengths;
            return (float)(Math.Acos(Math.Clamp(cos, -1f, 1f)) * 180 / Math.PI);
        }

        public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
        {
            return a + (b - a) * Math.Clamp(t, 0f, 1f);
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1})", x, y, z);
        }
    }

    public enum KeyCode { Escape }

    public static class Input
    {
        // The device's tilt; the host sets it.
        public static Vector3 acceleration;
        internal static KeyCode? pressed;

        public static bool GetKeyDown(KeyCode key)
        {
            return pressed == key;
        }
    }

    public static class Time
    {
        public static float timeScale = 1;
        public static float deltaTime { get; internal set; }
    }

    public static class Screen
    {
        public static int sleepTimeout;
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public static class Debug
    {
        // The player's log.
        public static void Log(object message)
        {
            Console.Error.WriteLine(message);
        }
    }

    public static class Application
    {
        // The scene is rebuilt at the end of the frame.
        public static void LoadLevel(int index)
        {
            PlayerLoop.loadPending = true;
        }

        public static void OpenURL(string url)
        {
            Debug.Log("OpenURL " + url);
        }

        public static void Quit()
        {
            PlayerPrefs.Save();
            PlayerLoop.HasQuit = true;
        }
    }

    // Kept in the file that the host names, one key=value a line.
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, int> values = new Dictionary<string, int>();
        static string file;

        internal static void Open(string path)
        {
            file = path;
            values.Clear();
            if (File.Exists(path))
                foreach (string line in File.ReadAllLines(path).Where(l => l.Contains('=')))
                    values[line.Split('=')[0]] = int.Parse(line.Split('=')[1]);
        }

        public static int GetInt(string key)
        {
            return GetInt(key, 0);
        }

        public static int GetInt(string key, int defaultValue)
        {
            int value;
            return values.TryGetValue(key, out value) ? value : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            values[key] = value;
        }

        public static void Save()
        {
            File.WriteAllLines(file, values.Select(p => p.Key + "=" + p.Value));
        }
    }

    /// <summary>
    /// The host's side: what the Unity player does around the scripts. Awake runs on every
    /// component of a newly loaded scene before any Start, Start once before a component's first
    /// Update, then each frame Update on active objects, due Invokes, and velocity into position.
    /// An exception thrown by a script is logged and the game goes on.
    /// </summary>
    public static class PlayerLoop
    {
        public const float FrameTime = 0.02f;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<(MonoBehaviour target, string method, float due)> invokes = new List<(MonoBehaviour, string, float)>();
        internal static readonly List<Object> toDestroy = new List<Object>();
        internal static float now;
        internal static bool loadPending;
        static List<Component> toAwake;
        static Action buildScene;

        public static bool HasQuit { get; internal set; }

        public static IEnumerable<GameObject> Objects { get { return objects; } }

        /// <summary>
        /// Starts the player afresh with the saved prefs in prefsFile and loads the scene that
        /// buildScene makes; LoadLevel calls it again.
        /// </summary>
        public static void Start(string prefsFile, Action scene)
        {
            objects.Clear();
            invokes.Clear();
            toDestroy.Clear();
            now = 0;
            Time.timeScale = 1;
            Input.acceleration = Vector3.zero;
            Input.pressed = null;
            HasQuit = false;
            loadPending = false;
            PlayerPrefs.Open(prefsFile);
            buildScene = scene;
            Load();
        }

        static void Load()
        {
            foreach (GameObject o in objects.Where(o => !o.keep).ToList())
                Kill(o);
            toAwake = new List<Component>();
            buildScene();
            List<Component> awake = toAwake;
            toAwake = null;
            foreach (Component c in awake)
                Call(c, "Awake");
        }

        internal static void Awake(Component c)
        {
            if (toAwake != null)
                toAwake.Add(c);
            else
                Call(c, "Awake");
        }

        /// <summary>
        /// The newest live component whose class has this name.
        /// </summary>
        public static Component Find(string typeName)
        {
            return objects.SelectMany(o => o.components).LastOrDefault(c => c.GetType().Name == typeName);
        }

        public static void Press(KeyCode key)
        {
            Input.pressed = key;
        }

        /// <summary>
        /// The physics engine's contact report: message is OnTriggerEnter or OnTriggerExit, which
        /// need other's collider to be a trigger, or OnCollisionEnter, which needs it not to be.
        /// False when there is no such contact.
        /// </summary>
        public static bool Touch(GameObject body, GameObject other, string message)
        {
            Collider collider = other.GetComponent<Collider>();
            bool trigger = message != "OnCollisionEnter";
            if (collider == null || collider.isTrigger != trigger)
                return false;
            foreach (Component c in body.components.ToList())
                Call(c, message, trigger ? (object)collider : new Collision(other));
            return true;
        }

        public static void Step()
        {
            Time.deltaTime = FrameTime * Time.timeScale;
            now += Time.deltaTime;
            List<MonoBehaviour> live = objects.Where(o => o.activeInHierarchy)
                .SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();
            foreach (MonoBehaviour b in live.Where(b => !b.started))
            {
                b.started = true;
                Call(b, "Start");
            }
            foreach (MonoBehaviour b in live.Where(b => b && b.gameObject.activeInHierarchy))
                Call(b, "Update");
            foreach (var i in invokes.Where(i => i.due <= now).ToList())
            {
                invokes.Remove(i);
                if (i.target)
                    Call(i.target, i.method);
            }
            foreach (GameObject o in objects.Where(o => o.activeInHierarchy))
                foreach (Rigidbody r in o.components.OfType<Rigidbody>())
                    o.transform.position += r.velocity * Time.deltaTime;
            Input.pressed = null;
            foreach (Object o in toDestroy)
                Kill(o);
            toDestroy.Clear();
            if (loadPending)
            {
                loadPending = false;
                Load();
            }
        }

        static void Kill(Object o)
        {
            o.destroyed = true;
            GameObject go = o as GameObject;
            if (go != null)
            {
                objects.Remove(go);
                foreach (Component c in go.components)
                    c.destroyed = true;
            }
            else
                ((Component)o).gameObject.components.Remove((Component)o);
        }

        internal static GameObject Clone(GameObject original)
        {
            GameObject copy = new GameObject(original.name + "(Clone)") { tag = original.tag, active = original.active };
            foreach (Component c in original.components)
            {
                Component made = c is Transform ? copy.transform : (Component)Activator.CreateInstance(c.GetType());
                for (Type t = c.GetType(); t != typeof(Component) && t != typeof(MonoBehaviour); t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        f.SetValue(made, f.GetValue(c));
                if (!(made is Transform))
                    copy.Attach(made);
            }
            return copy;
        }

        static void Call(Component c, string method, params object[] args)
        {
            MethodInfo m = c.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (m == null)
                return;
            try
            {
                m.Invoke(c, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.Log(e.InnerException.GetType().Name + " in " + c.GetType().Name + "." + method + ": " + e.InnerException.Message);
            }
        }
    }
}

namespace UnityEngine.SocialPlatforms.GameCenter
{
    // The one type of this namespace here; the scripts only name the namespace.
    public class GameCenterPlatform
    {
    }
}
