// Stand-in for the Unity engine (UnityEngine): the object model, life cycle, frames on a fixed
// clock, coroutines, resources and preferences that the game's scripts call, written from how they
// use them. EngineHost is the host's side: the player in example/ drives frames and builds scenes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;

namespace UnityEngine
{
    /// <summary>
    /// Scripts run against an in-process model in which each GameObject registers with EngineHost
    /// when created. Each Frame advances a fixed clock, starts and then updates enabled behaviours,
    /// resumes due coroutines, and only after that destroys queued objects and loads a requested
    /// scene. Objects built while EngineHost.building is nonzero get no Awake until woken. Objects
    /// made while assets is nonzero stay unregistered. Settle runs frames until nothing is pending,
    /// unstarted or playing, or until quit or the frame limit stops it.
    /// </summary>
    public enum HideFlags { None = 0, HideAndDontSave = 61 }
    public enum RuntimePlatform { LinuxEditor = 16, OSXPlayer = 1, IPhonePlayer = 8, Android = 11 }
    public enum Space { World, Self }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public Type m_Type0;
        public RequireComponent(Type type) { m_Type0 = type; }
    }

    // The host's side of the stand-in: frames, the log, scene building and the device's settings.
    public static class EngineHost
    {
        public const float FrameStep = 0.05f;
        public static float time;
        public static string persistentDataPath = Path.GetTempPath();
        public static bool internetReachable = true;
        public static bool quit;
        public static Action<string> sceneBuilder;
        public static readonly List<string> log = new List<string>();
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<GameObject> destroyQueue = new List<GameObject>();
        internal static string activeScene = "", pendingScene;
        internal static int building, assets;

        public static IEnumerable<GameObject> Objects { get { return objects.Where(o => o.activeInHierarchy).ToList(); } }

        public static void LoadScene(string name)
        {
            foreach (var go in objects.Where(o => o.transform.parent == null && !o.keep).ToList())
            {
                go.DestroyNow();
            }
            activeScene = name;
            sceneBuilder(name);
        }

        public static void Frame()
        {
            time += FrameStep;
            var behaviours = objects.ToList().SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();
            foreach (var b in behaviours.Where(b => !b.started && b.isActiveAndEnabled))
            {
                b.started = true;
                b.Call("Start");
            }
            foreach (var b in behaviours.Where(b => b.started && b.isActiveAndEnabled))
            {
                b.Call("Update");
            }
            foreach (var c in coroutines.ToList())
            {
                if (c.owner == null || !c.owner.gameObject.activeInHierarchy)
                {
                    coroutines.Remove(c);
                }
                else if (time >= c.resumeAt)
                {
                    c.Step();
                }
            }
            foreach (var go in destroyQueue.ToList())
            {
                go.DestroyNow();
            }
            destroyQueue.Clear();
            if (pendingScene != null)
            {
                var name = pendingScene;
                pendingScene = null;
                LoadScene(name);
            }
        }

        public static bool Settled()
        {
            return coroutines.Count == 0 && destroyQueue.Count == 0 && pendingScene == null
                && !objects.Any(o => o.components.Any(c => (c is Animation && ((Animation)c).isPlaying) || (c is MonoBehaviour && !((MonoBehaviour)c).started && ((MonoBehaviour)c).isActiveAndEnabled)));
        }

        public static void Settle(int maxFrames = 2000)
        {
            for (var i = 0; i < maxFrames && !quit && !Settled(); i++)
            {
                Frame();
            }
        }

        public static List<GameObject> Build(string outline)
        {
            return Outline.Load(outline, true);
        }

        public static string TakeLog()
        {
            var text = string.Join("\n", log);
            log.Clear();
            return text;
        }
    }

    public class Object
    {
        string objectName = "";
        public virtual string name { get { return objectName; } set { objectName = value; } }
        public HideFlags hideFlags { get; set; }

        internal virtual bool Alive { get { return true; } }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = ReferenceEquals(a, null) || !a.Alive, bNull = ReferenceEquals(b, null) || !b.Alive;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return o != null; }
        public override bool Equals(object other) { return ReferenceEquals(this, other) || (other == null && !Alive); }
        public override int GetHashCode() { return base.GetHashCode(); }
        public override string ToString() { return name; }

        public static Object Instantiate(Object original)
        {
            var go = original as GameObject;
            if (go != null)
            {
                var clone = Outline.Load(go.outline, true)[0];
                clone.name = go.name + "(Clone)";
                return clone;
            }
            var component = (Component)original;
            return ((GameObject)Instantiate(component.gameObject)).GetComponent(component.GetType());
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Instantiate((Object)original);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            // Rotation is ignored here, and the position goes to localPosition, while Unity places
            // the clone at that world position and rotation.
            var clone = Instantiate(original);
            (clone is GameObject ? (clone as GameObject).transform : (clone as Component).transform).localPosition = position;
            return clone;
        }

        /// <summary>
        /// A component is removed at once here, while Unity destroys components, like GameObjects,
        /// at the end of the frame; an Object of any other kind is ignored.
        /// </summary>
        public static void Destroy(Object obj)
        {
            var go = obj as GameObject;
            if (go != null)
            {
                EngineHost.destroyQueue.Add(go);
            }
            else if (obj is Component)
            {
                ((Component)obj).gameObject.components.Remove((Component)obj);
            }
        }

        public static void DontDestroyOnLoad(Object target)
        {
            (target as GameObject ?? ((Component)target).gameObject).keep = true;
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool keep, destroyed, registered;
        internal string outline;
        bool active = true;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            if (EngineHost.assets == 0)
            {
                registered = true;
                EngineHost.objects.Add(this);
            }
            // Every object gets a RectTransform as its first component, where Unity adds a plain
            // Transform.
            AddComponent<RectTransform>();
        }

        internal override bool Alive { get { return !destroyed; } }
        public GameObject gameObject { get { return this; } }
        public RectTransform transform { get { return (RectTransform)components[0]; } }
        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy { get { return active && registered && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

        public void SetActive(bool value)
        {
            active = value;
            if (value && EngineHost.building == 0)
            {
                Wake();
            }
        }

        internal void Wake()
        {
            if (!activeInHierarchy)
            {
                return;
            }
            foreach (var c in components.OfType<Behaviour>().Where(c => !c.awoken).ToList())
            {
                c.awoken = true;
                c.Call("Awake");
            }
            foreach (var child in transform.children.ToList())
            {
                child.gameObject.Wake();
            }
        }

        internal void DestroyNow()
        {
            foreach (var child in transform.children.ToList())
            {
                child.gameObject.DestroyNow();
            }
            destroyed = true;
            transform.SetParent(null);
            EngineHost.objects.Remove(this);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (GetComponent(r.m_Type0) == null)
                {
                    AddComponent(r.m_Type0);
                }
            }
            var c = (Component)Activator.CreateInstance(type);
            c.gameObject = this;
            components.Add(c);
            var b = c as Behaviour;
            if (b != null && EngineHost.building == 0 && activeInHierarchy)
            {
                b.awoken = true;
                b.Call("Awake");
            }
            return c;
        }

        public Component GetComponent(Type type)
        {
            return components.FirstOrDefault(type.IsInstanceOfType);
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public T[] GetComponents<T>()
        {
            return components.OfType<T>().ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            var mine = components.FirstOrDefault(c => c is T && (!(c is Behaviour) || ((Behaviour)c).enabled));
            if (mine != null && activeInHierarchy)
            {
                return (T)(object)mine;
            }
            foreach (var child in transform.children.Where(t => t.gameObject.activeInHierarchy))
            {
                var found = child.gameObject.GetComponentInChildren<T>();
                if (found != null)
                {
                    return found;
                }
            }
            return default(T);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public RectTransform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
        internal override bool Alive { get { return gameObject.Alive && gameObject.components.Any(c => ReferenceEquals(c, this)); } }

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public Component GetComponent(Type type) { return gameObject.GetComponent(type); }
        public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }

        internal void Call(string method)
        {
            for (var t = GetType(); t != typeof(Component); t = t.BaseType)
            {
                var m = t.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (m != null)
                {
                    try
                    {
                        m.Invoke(this, null);
                    }
                    catch (TargetInvocationException e)
                    {
                        Debug.Log("Exception: " + e.InnerException);
                    }
                    return;
                }
            }
        }
    }

    public class Behaviour : Component
    {
        internal bool awoken;
        public bool enabled { get; set; } = true;
        public bool isActiveAndEnabled { get { return enabled && gameObject.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        public static void print(object message) { Debug.Log(message); }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var c = new Coroutine { owner = this };
            c.stack.Push(routine);
            c.Step();
            return c;
        }

        public Coroutine StartCoroutine(string methodName)
        {
            var m = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            return StartCoroutine((IEnumerator)m.Invoke(this, null));
        }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal float resumeAt;

        internal void Step()
        {
            while (stack.Count > 0)
            {
                var top = stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.Log("Exception: " + e);
                    stack.Clear();
                    break;
                }
                if (!more)
                {
                    stack.Pop();
                    continue;
                }
                var wait = top.Current as WaitForSeconds;
                resumeAt = EngineHost.time + (wait != null ? wait.seconds : 0);
                if (top.Current is IEnumerator)
                {
                    stack.Push((IEnumerator)top.Current);
                    continue;
                }
                if (!EngineHost.coroutines.Contains(this))
                {
                    EngineHost.coroutines.Add(this);
                }
                return;
            }
            EngineHost.coroutines.Remove(this);
        }
    }

    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> children = new List<Transform>();
        public Transform parent { get; private set; }
        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = new Vector3(1, 1, 1);
        public Vector3 localEulerAngles { get; set; }
        public int childCount { get { return children.Count; } }

        public Vector3 position
        {
            // Only offsets add up, and the parent's rotation and scale are ignored, unlike Unity's
            // world position.
            get { return parent == null ? localPosition : parent.position + localPosition; }
            set { localPosition = parent == null ? value : value - parent.position; }
        }

        public void SetParent(Transform newParent, bool worldPositionStays = true)
        {
            var world = position;
            if (parent != null)
            {
                parent.children.Remove(this);
            }
            parent = newParent;
            if (newParent != null)
            {
                newParent.children.Add(this);
            }
            if (worldPositionStays)
            {
                position = world;
            }
            if (EngineHost.building == 0)
            {
                gameObject.Wake();
            }
        }

        // In its own space a step turns with the object about z, the one axis the game turns things on.
        public void Translate(Vector3 translation, Space relativeTo = Space.Self)
        {
            var turn = relativeTo == Space.Self ? localEulerAngles.z / Mathf.Rad2Deg : 0;
            var cos = (float)Math.Cos(turn);
            var sin = (float)Math.Sin(turn);
            localPosition = localPosition + new Vector3(translation.x * cos - translation.y * sin, translation.x * sin + translation.y * cos, translation.z);
        }

        public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            EngineHost.log.Add(message == null ? "Null" : message.ToString());
        }

        public static void LogFormat(string format, params object[] args)
        {
            Log(string.Format(format, args));
        }
    }

    public static class Application
    {
        public static string persistentDataPath { get { return EngineHost.persistentDataPath; } }
        /// <summary>
        /// These are fixed values, unlike Unity, which reports the real platform and the build's
        /// identifier and version.
        /// </summary>
        public static bool isEditor { get { return true; } }
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxEditor; } }
        public static string identifier { get { return "com.sampledev.dollhouse"; } }
        public static string version { get { return "1.0"; } }

        public static NetworkReachability internetReachability
        {
            get { return EngineHost.internetReachable ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable; }
        }

        /// <summary>
        /// This only logs the URL; Unity opens it.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }

        public static void Quit()
        {
            Debug.Log("Application.Quit");
            EngineHost.quit = true;
        }
    }

    public static class Input
    {
        /// <summary>
        /// These are never set, so the mouse stays at zero and touchCount at 0, unlike Unity, which
        /// reports real input.
        /// </summary>
        public static Vector3 mousePosition { get; private set; }
        public static int touchCount { get; private set; }
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();
        public static int Range(int min, int max) { return max <= min ? min : random.Next(min, max); }
        public static float Range(float min, float max) { return min + (float)random.NextDouble() * (max - min); }
    }

    public static class Mathf
    {
        public const float Rad2Deg = 57.29578f;
        public static float Abs(float f) { return Math.Abs(f); }
        public static float Atan2(float y, float x) { return (float)Math.Atan2(y, x); }
    }

    public class Camera : Behaviour
    {
        public static Camera main
        {
            // This takes the first active object that has a Camera, while Unity picks an enabled
            // camera tagged MainCamera.
            get { return EngineHost.Objects.Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null); }
        }

        /// <summary>
        /// The point is returned unchanged, with none of the projection Unity applies.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 position) { return position; }
    }

    public sealed class Animation : Behaviour
    {
        public const float PlayTime = 0.25f;
        float endTime = -1;
        public bool isPlaying { get { return EngineHost.time < endTime; } }

        /// <summary>
        /// The clip name is ignored: any call plays for PlayTime and returns true, while Unity
        /// returns false when the clip can't be played.
        /// </summary>
        public bool Play(string animation)
        {
            endTime = EngineHost.time + PlayTime;
            return true;
        }

        public void Stop() { endTime = -1; }
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public class Texture : Object
    {
        public int width { get; internal set; }
        public int height { get; internal set; }
    }

    public class Texture2D : Texture { }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect textureRect { get; private set; }
        public Rect rect { get { return textureRect; } }
        Vector2 normalizedPivot;
        // in pixels from the rect's corner, while Create takes it as a fraction of the rect
        public Vector2 pivot { get { return new Vector2(normalizedPivot.x * rect.width, normalizedPivot.y * rect.height); } }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { texture = texture, textureRect = rect, normalizedPivot = pivot };
        }
    }

    public static class Resources
    {
        internal static string Root { get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Resources"); } }

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static T Load<T>(string path) where T : Object
        {
            return (T)Load(path, typeof(T));
        }

        internal static Object Load(string path, Type type)
        {
            var file = Path.Combine(Root, path);
            if (File.Exists(file + ".prefab"))
            {
                var prefab = Outline.Load(File.ReadAllText(file + ".prefab"), false)[0];
                return typeof(Component).IsAssignableFrom(type) ? prefab.GetComponent(type) : (Object)prefab;
            }
            if (File.Exists(file + ".json"))
            {
                return new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file + ".json") };
            }
            if (File.Exists(file + ".png"))
            {
                return LoadTexture(file + ".png");
            }
            if (Directory.Exists(file))
            {
                return new U2D.SpriteAtlas(Directory.GetFiles(file, "*.png").OrderBy(f => f, StringComparer.Ordinal).Select(f =>
                {
                    var t = LoadTexture(f);
                    return Sprite.Create(t, new Rect(0, 0, t.width, t.height), new Vector2(0.5f, 0.5f)).Named(t.name);
                }));
            }
            return null;
        }

        static Texture2D LoadTexture(string file)
        {
            var header = new byte[24];
            using (var s = File.OpenRead(file))
            {
                s.Read(header, 0, 24);
            }
            Func<int, int> big = i => (header[i] << 24) | (header[i + 1] << 16) | (header[i + 2] << 8) | header[i + 3];
            return new Texture2D { name = Path.GetFileNameWithoutExtension(file), width = big(16), height = big(20) };
        }

        internal static Sprite Named(this Sprite s, string name)
        {
            s.name = name;
            return s;
        }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, string> prefs;

        static string File { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

        static Dictionary<string, string> Prefs
        {
            get
            {
                if (prefs == null)
                {
                    prefs = System.IO.File.Exists(File) ? JsonConvert.DeserializeObject<Dictionary<string, string>>(System.IO.File.ReadAllText(File)) : new Dictionary<string, string>();
                }
                return prefs;
            }
        }

        public static void SetInt(string key, int value) { Prefs[key] = value.ToString(); }
        public static int GetInt(string key, int defaultValue = 0) { return Prefs.ContainsKey(key) ? int.Parse(Prefs[key]) : defaultValue; }
        public static void SetString(string key, string value) { Prefs[key] = value; }
        public static string GetString(string key, string defaultValue = "") { return Prefs.ContainsKey(key) ? Prefs[key] : defaultValue; }
        public static void Save() { System.IO.File.WriteAllText(File, JsonConvert.SerializeObject(Prefs)); }
    }

    public static class JsonUtility
    {
        /// <summary>
        /// Json.NET also writes public properties and skips private [SerializeField] fields, unlike
        /// Unity's JsonUtility, which serializes fields only.
        /// </summary>
        public static string ToJson(object obj) { return JsonConvert.SerializeObject(obj); }
        public static T FromJson<T>(string json) { return JsonConvert.DeserializeObject<T>(json); }
    }
}
