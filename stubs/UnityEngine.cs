// Stand-in for the Unity engine (UnityEngine): scene objects, their lifecycle and frames, input, storage and web requests, run in plain .NET.
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        string objName;
        internal bool destroyed;

        public virtual string name { get { return objName; } set { objName = value; } }

        // As in Unity, a destroyed object compares equal to null.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = (object)a == null || a.destroyed;
            bool bNull = (object)b == null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object other) { return ReferenceEquals(this, other); }
        public override int GetHashCode() { return base.GetHashCode(); }

        public static T Instantiate<T>(T original) where T : Object
        {
            // Only a GameObject can be cloned here; any other Object fails the cast, whereas
            // Unity's Instantiate also copies single components and other assets.
            return (T)(Object)Host.Clone((GameObject)(Object)original);
        }

        // Takes effect at the end of the frame.
        public static void Destroy(Object obj)
        {
            // Only GameObjects are queued; a component passed in is ignored, whereas Unity's
            // Destroy removes that component from its object.
            if (obj is GameObject go && go != null)
            {
                Host.destroyQueue.Add(go);
            }
        }

        /// <summary>
        /// Does nothing here; Unity would keep the object alive through scene loads.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) { }
    }

    public class GameObject : Object
    {
        internal Transform tr;
        internal List<Component> components = new List<Component>();
        internal bool active = true;
        internal bool asset;

        public GameObject(string name, params System.Type[] types)
            : this(name, System.Array.IndexOf(types, typeof(RectTransform)) >= 0 ? new RectTransform() : new Transform(), null)
        {
            foreach (System.Type type in types)
            {
                if (type != typeof(RectTransform)) AddComponent(type);
            }
        }

        internal GameObject(string name, Transform transform, Transform parent)
        {
            this.name = name;
            tr = transform;
            tr.go = this;
            components.Add(tr);
            tr.parentT = parent;
            if (parent == null) Host.roots.Add(this); else parent.children.Add(tr);
        }

        public Transform transform { get { return tr; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy { get { return active && (tr.parentT != null ? tr.parentT.go.activeInHierarchy : !asset); } }

        public void SetActive(bool value)
        {
            if (active == value) return;
            active = value;
            Host.Wake(this);
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T t) return t;
            }
            return default(T);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(System.Type type)
        {
            Component c = (Component)System.Activator.CreateInstance(type);
            c.go = this;
            Host.FillLists(c);
            components.Add(c);
            // Only Awake runs; OnEnable, which Unity calls right after it on an active object, is
            // never called in this stub, nor is OnDisable.
            if (activeInHierarchy) Host.Awake(c);
            return c;
        }

        // "a/b" looks from a root down; a plain name is looked for anywhere. Only active objects are found.
        public static GameObject Find(string path)
        {
            string[] parts = path.Split(new[] { '/' }, 2);
            foreach (GameObject go in Host.All())
            {
                if (go.name != parts[0] || !go.activeInHierarchy || (parts.Length > 1 && go.tr.parentT != null)) continue;
                Transform found = parts.Length > 1 ? go.tr.Find(parts[1]) : go.tr;
                if (found != null && found.go.activeInHierarchy) return found.go;
            }
            return null;
        }

        // Calls the method by name, private ones too, on each component that has it.
        public void SendMessage(string methodName, object value = null)
        {
            // Host.Send looks at every component, Transform included, while Unity's SendMessage
            // calls only MonoBehaviour methods.
            if (!Host.Send(this, methodName, value)) Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
    }

    public class Component : Object
    {
        internal GameObject go;
        public GameObject gameObject { get { return go; } }
        public Transform transform { get { return go.tr; } }
        public override string name { get { return go.name; } set { go.name = value; } }
        public T GetComponent<T>() { return go.GetComponent<T>(); }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;

        // Runs at once up to the first yield, then a step each frame; a yielded WWW holds it until done.
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine c = new Coroutine { owner = this, routine = routine };
            Host.Step(c);
            if (!c.done) Host.coroutines.Add(c);
            return c;
        }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal bool done;
    }

    // Position and scale pass down to children; a rotation turns only its own object.
    public class Transform : Component
    {
        internal Transform parentT;
        internal List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = new Vector3(1, 1, 1);
        public Vector3 localEulerAngles;

        public Transform parent { get { return parentT; } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }

        public Vector3 lossyScale { get { return parentT == null ? localScale : Vector3.Scale(parentT.lossyScale, localScale); } }

        public Vector3 position
        {
            get { return parentT == null ? localPosition : parentT.position + Vector3.Scale(parentT.lossyScale, localPosition); }
            set { localPosition = parentT == null ? value : Vector3.Unscale(value - parentT.position, parentT.lossyScale); }
        }

        public Vector3 right
        {
            // Sets only a rotation about z from the value's x and y, and there is no getter; Unity
            // turns the object in 3D to face the given direction and also lets it be read.
            set { localEulerAngles = new Vector3(0, 0, (float)(System.Math.Atan2(value.y, value.x) * 180 / System.Math.PI)); }
        }

        public void LookAt(Vector3 worldPosition)
        {
            Vector3 d = worldPosition - position;
            double flat = System.Math.Sqrt(d.x * d.x + d.z * d.z);
            localEulerAngles = new Vector3((float)(-System.Math.Atan2(d.y, flat) * 180 / System.Math.PI), (float)(System.Math.Atan2(d.x, d.z) * 180 / System.Math.PI), 0);
        }

        public void LookAt(Transform target) { LookAt(target.position); }

        // Keeps the world position, as Unity does by default.
        public void SetParent(Transform newParent)
        {
            Vector3 world = position;
            if (parentT != null) parentT.children.Remove(this); else Host.roots.Remove(go);
            parentT = newParent;
            if (newParent != null) newParent.children.Add(this); else Host.roots.Add(go);
            position = world;
            Host.Wake(go);
        }

        // Looks down a "a/b" path among the children, inactive ones too.
        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                t = t.children.Find(c => c.name == part);
                if (t == null) return null;
            }
            return t;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
        public float magnitude { get { return (float)System.Math.Sqrt(x * x + y * y + z * z); } }
        public Vector3 normalized { get { float m = magnitude; return m > 1e-5f ? this * (1 / m) : zero; } }
        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
        public static float Distance(Vector3 a, Vector3 b) { return (a - b).magnitude; }
        public static Vector3 Scale(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }
        internal static Vector3 Unscale(Vector3 a, Vector3 b) { return new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z); }
        public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0); }
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static float Distance(Vector2 a, Vector2 b) { return Vector3.Distance(a, b); }
        public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color gray { get { return new Color(0.5f, 0.5f, 0.5f); } }
        public static Color blue { get { return new Color(0, 0, 1); } }
        public static Color red { get { return new Color(1, 0, 0); } }
        public static Color green { get { return new Color(0, 1, 0); } }
        public static Color magenta { get { return new Color(1, 0, 1); } }
        public static Color cyan { get { return new Color(0, 1, 1); } }
    }

    public struct Rect
    {
        /// <summary>
        /// Keeps none of its arguments; Unity's Rect stores its position and size.
        /// </summary>
        public Rect(float x, float y, float width, float height) { }
    }

    public static class Mathf
    {
        public static int CeilToInt(float f) { return (int)System.Math.Ceiling(f); }
        public static int FloorToInt(float f) { return (int)System.Math.Floor(f); }
    }

    public static class Random
    {
        static System.Random rng = new System.Random();
        public static void InitState(int seed) { rng = new System.Random(seed); }
        // The top bound is left out.
        public static int Range(int min, int max) { return max <= min ? min : rng.Next(min, max); }
    }

    public static class Time
    {
        public static float deltaTime;
    }

    public static class Debug
    {
        public static void Log(object message) { Host.Write(message + ""); }
        public static void LogError(object message) { Host.Write("[Error] " + message); }
    }

    public enum RuntimePlatform { LinuxPlayer, IPhonePlayer, Android }

    public static class Application
    {
        /// <summary>
        /// A settable field fixed at LinuxPlayer unless changed; in Unity it is a read-only
        /// property naming the platform actually running.
        /// </summary>
        public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
        /// <summary>
        /// Only logs the URL; Unity hands it to the system to open.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("Application.OpenURL: " + url); }
    }

    public static class Input
    {
        /// <summary>
        /// Settable fields that change only when code sets them; Unity reads both from the device
        /// and does not allow writing them.
        /// </summary>
        public static Vector3 mousePosition;
        public static int touchCount;
    }

    public enum EventType { MouseDown, MouseUp, MouseDrag, Repaint }

    // A GUI event; mousePosition counts down from the top of the screen.
    public class Event
    {
        public static Event current;
        public EventType type;
        public Vector2 mousePosition;
    }

    // Maps world units to screen pixels with one fixed scale, the world origin at the centre of a 1280x720 screen.
    public class Camera : Behaviour
    {
        internal const float scale = 100;
        internal static readonly Vector3 centre = new Vector3(640, 360, 0);

        public static Camera main
        {
            get
            {
                // Returns the first active camera in scene order; Unity's Camera.main returns the
                // first enabled camera tagged MainCamera, and this stub has no tags.
                foreach (GameObject go in Host.All())
                {
                    Camera c = go.GetComponent<Camera>();
                    if (c != null && go.activeInHierarchy) return c;
                }
                return null;
            }
        }

        public Vector3 WorldToScreenPoint(Vector3 p) { return new Vector3(p.x * scale + centre.x, p.y * scale + centre.y, p.z); }
        public Vector3 ScreenToWorldPoint(Vector3 p) { return new Vector3((p.x - centre.x) / scale, (p.y - centre.y) / scale, p.z); }
    }

    // A screen-space canvas: its world positions are screen pixels.
    public static class RectTransformUtility
    {
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            // Ignores cam and always returns true; Unity uses the camera for canvases not in
            // overlay mode and returns false when the point misses the rectangle's plane.
            localPoint = Vector3.Unscale((Vector3)screenPoint - rect.position, rect.lossyScale);
            return true;
        }
    }

    public class Texture2D : Object
    {
        public int width, height;
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        /// <summary>
        /// rect and pivot are ignored; Unity's sprite keeps them.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite { texture = texture }; }
    }

    public class SpriteRenderer : Behaviour
    {
        public Sprite sprite;
        public Color color = new Color(1, 1, 1);
    }

    public class ParticleSystem : Component
    {
        internal Color color;
        public MainModule main { get { return new MainModule { system = this }; } }

        public struct MainModule
        {
            internal ParticleSystem system;
            public Color startColor { get { return system.color; } set { system.color = value; } }
        }
    }

    public class Collider2D : Behaviour { }

    public class AudioClip : Object { }

    // Plays nothing: says what it would play.
    public class AudioSource : Behaviour
    {
        public bool playOnAwake = true;
        public bool loop;
        public float volume = 1;
        public AudioClip clip;

        public void Play()
        {
            Debug.Log("AudioSource.Play: " + (clip == null ? "(no clip)" : clip.name) + (loop ? " looping" : "") + " at volume " + volume);
        }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, int> values;

        static Dictionary<string, int> Values
        {
            get
            {
                if (values == null)
                {
                    values = new Dictionary<string, int>();
                    if (Host.prefsFile != null && System.IO.File.Exists(Host.prefsFile))
                    {
                        foreach (string line in System.IO.File.ReadAllLines(Host.prefsFile))
                        {
                            string[] kv = line.Split('=');
                            values[kv[0]] = int.Parse(kv[1]);
                        }
                    }
                }
                return values;
            }
        }

        public static int GetInt(string key) { int v; return Values.TryGetValue(key, out v) ? v : 0; }
        public static void SetInt(string key, int value) { Values[key] = value; }
        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void DeleteAll() { Values.Clear(); }

        /// <summary>
        /// Writes only when called and only if prefsFile is set; Unity also saves PlayerPrefs by
        /// itself when the application quits.
        /// </summary>
        public static void Save()
        {
            if (Host.prefsFile == null) return;
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, int> kv in Values) lines.Add(kv.Key + "=" + kv.Value);
            System.IO.File.WriteAllLines(Host.prefsFile, lines);
        }
    }

    // Holds the prefabs that the host registers; they stay out of the scene.
    public static class Resources
    {
        internal static Dictionary<string, Object> assets = new Dictionary<string, Object>();
        public static Object Load(string path) { Object o; return assets.TryGetValue(path, out o) ? o : null; }
    }

    // A real HTTP GET, started at once and done in the background.
    public class WWW
    {
        static readonly System.Net.Http.HttpClient client = new System.Net.Http.HttpClient { Timeout = System.TimeSpan.FromSeconds(10) };
        readonly System.Threading.Tasks.Task<byte[]> download;
        string failure;

        public WWW(string url) { download = Get(url); }

        async System.Threading.Tasks.Task<byte[]> Get(string url)
        {
            try
            {
                System.Net.Http.HttpResponseMessage response = await client.GetAsync(url);
                if (response.IsSuccessStatusCode) return await response.Content.ReadAsByteArrayAsync();
                failure = (int)response.StatusCode + " " + response.ReasonPhrase;
            }
            catch (System.Exception e)
            {
                failure = e.Message;
            }
            return null;
        }

        public bool isDone { get { return download.IsCompleted; } }
        public string error { get { return download.Result == null ? failure : null; } }
        public string text { get { return download.Result == null ? null : System.Text.Encoding.UTF8.GetString(download.Result); } }

        // A PNG gives a texture of the size in its header; anything else gives none.
        public Texture2D texture
        {
            get
            {
                byte[] b = download.Result;
                if (b == null || b.Length < 24 || b[1] != 'P' || b[2] != 'N' || b[3] != 'G') return null;
                return new Texture2D(b[16] << 24 | b[17] << 16 | b[18] << 8 | b[19], b[20] << 24 | b[21] << 16 | b[22] << 8 | b[23]);
            }
        }
    }

    // The device's Java side: "com.unity3d.player.UnityPlayer" and its currentActivity, the game's Android activity with the GDT adverts and the vibrator.
    public class AndroidJavaObject
    {
        internal static bool haveCP;

        public void Call(string methodName, params object[] args)
        {
            Debug.Log("Android activity: " + methodName + "(" + string.Join(", ", args) + ")");
            if (methodName == "LoadCP") haveCP = true;
            if (methodName == "ShowCP")
            {
                haveCP = false;
                GameObject.Find((string)args[0]).SendMessage("CPBack", "closed");
            }
        }

        public T Call<T>(string methodName, params object[] args)
        {
            Debug.Log("Android activity: " + methodName + "()");
            return (T)(object)(methodName == "GetHaveCP" && haveCP);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        /// <summary>
        /// The class name is ignored and GetStatic returns a new object whatever the field, whereas
        /// Unity looks up the named Java class and static field.
        /// </summary>
        public AndroidJavaClass(string className) { }
        public T GetStatic<T>(string fieldName) { return (T)(object)new AndroidJavaObject(); }
    }

    // What Unity itself does for the game: the scene roots, a frame, messages to every object, the log.
    public static class Host
    {
        internal static List<GameObject> roots = new List<GameObject>();
        internal static List<GameObject> destroyQueue = new List<GameObject>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        static readonly Event repaint = new Event { type = EventType.Repaint };
        public static List<string> log = new List<string>();
        public static bool echo = true;
        public static string prefsFile;

        public static void Reset()
        {
            roots.Clear();
            destroyQueue.Clear();
            coroutines.Clear();
            log.Clear();
            Resources.assets.Clear();
            DG.Tweening.Core.TweenManager.running.Clear();
            admob.Admob.instance = null;
            AndroidJavaObject.haveCP = false;
            Input.mousePosition = Vector3.zero;
            Input.touchCount = 0;
        }

        // Takes a finished object tree out of the scene and keeps it as a prefab under path.
        public static void AddPrefab(string path, GameObject root)
        {
            roots.Remove(root);
            root.asset = true;
            root.active = true;
            Resources.assets[path] = root;
        }

        // One frame: Start, Update, coroutines, tweens, OnGUI for the given event and a repaint, each at the pointer, then the destroys.
        public static void Frame(float deltaTime, Event guiEvent = null)
        {
            Time.deltaTime = deltaTime;
            List<MonoBehaviour> live = Behaviours();
            foreach (MonoBehaviour b in live)
            {
                if (!b.started && Alive(b))
                {
                    b.started = true;
                    Call(b, "Start", null);
                }
            }
            foreach (MonoBehaviour b in live)
            {
                // Only Start, Update and OnGUI run in a frame; LateUpdate and FixedUpdate, which
                // Unity also calls, are never called here.
                if (Alive(b)) Call(b, "Update", null);
            }
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (Alive(c.owner)) Step(c);
            }
            coroutines.RemoveAll(c => c.done || c.owner.destroyed);
            DG.Tweening.Core.TweenManager.Step(deltaTime);
            foreach (Event e in guiEvent == null ? new[] { repaint } : new[] { guiEvent, repaint })
            {
                e.mousePosition = new Vector2(Input.mousePosition.x, 2 * Camera.centre.y - Input.mousePosition.y);
                Event.current = e;
                foreach (MonoBehaviour b in Behaviours()) Call(b, "OnGUI", null);
            }
            while (destroyQueue.Count > 0)
            {
                GameObject go = destroyQueue[0];
                destroyQueue.RemoveAt(0);
                Kill(go);
            }
        }

        // Sends a message to every active object, as Unity does with OnApplicationPause and OnApplicationQuit.
        public static void SendToAll(string methodName, object value = null)
        {
            foreach (GameObject go in All())
            {
                if (go.activeInHierarchy) Send(go, methodName, value);
            }
        }

        internal static void Write(string line)
        {
            log.Add(line);
            if (echo) System.Console.WriteLine(line);
        }

        internal static List<GameObject> All()
        {
            List<GameObject> all = new List<GameObject>();
            foreach (GameObject root in roots.ToArray()) Collect(root.tr, all);
            return all;
        }

        static void Collect(Transform t, List<GameObject> all)
        {
            all.Add(t.go);
            foreach (Transform c in t.children) Collect(c, all);
        }

        static List<MonoBehaviour> Behaviours()
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            foreach (GameObject go in All())
            {
                if (!go.activeInHierarchy) continue;
                foreach (Component c in go.components)
                {
                    if (c is MonoBehaviour b && b.awoken && b.enabled) list.Add(b);
                }
            }
            return list;
        }

        static bool Alive(MonoBehaviour b) { return !b.destroyed && b.enabled && b.go.activeInHierarchy; }

        // Awake for each component of the tree that has become active and has not woken yet, parents first.
        internal static void Wake(GameObject go)
        {
            if (!go.activeInHierarchy) return;
            foreach (Component c in go.components.ToArray()) Awake(c);
            foreach (Transform child in go.tr.children.ToArray()) Wake(child.go);
        }

        internal static void Awake(Component c)
        {
            if (c is MonoBehaviour b && !b.awoken)
            {
                b.awoken = true;
                Call(b, "Awake", null);
            }
        }

        internal static bool Send(GameObject go, string methodName, object value)
        {
            bool found = false;
            foreach (Component c in go.components.ToArray())
            {
                MethodInfo m = c.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (m == null) continue;
                found = true;
                Invoke(c, m, m.GetParameters().Length == 0 ? null : new[] { value });
            }
            return found;
        }

        static void Call(MonoBehaviour b, string methodName, object[] args)
        {
            MethodInfo m = b.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, System.Type.EmptyTypes, null);
            if (m != null) Invoke(b, m, args);
        }

        // An exception in a script is logged and the game goes on, as in Unity.
        static void Invoke(Component c, MethodInfo m, object[] args)
        {
            try
            {
                m.Invoke(c, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException);
            }
        }

        internal static void Step(Coroutine c)
        {
            // Only a pending WWW holds a coroutine; any other yielded value resumes it on the next
            // frame, whereas Unity waits out yield instructions such as WaitForSeconds.
            if (c.routine.Current is WWW www && !www.isDone) return;
            try
            {
                c.done = !c.routine.MoveNext();
            }
            catch (System.Exception e)
            {
                c.done = true;
                Debug.LogError(e);
            }
        }

        static void Kill(GameObject go)
        {
            if (go.destroyed) return;
            foreach (Transform child in go.tr.children.ToArray()) Kill(child.go);
            foreach (Component c in go.components)
            {
                if (c is MonoBehaviour b && b.awoken) Call(b, "OnDestroy", null);
                c.destroyed = true;
            }
            go.destroyed = true;
            if (go.tr.parentT != null) go.tr.parentT.children.Remove(go.tr); else roots.Remove(go);
        }

        // Serialised fields that hold no list or array get an empty one, as Unity's serialiser gives them.
        internal static void FillLists(Component c)
        {
            // Only public fields are filled; Unity's serialiser also handles private fields marked
            // SerializeField.
            foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                if (f.GetValue(c) != null) continue;
                if (f.FieldType.IsArray) f.SetValue(c, System.Array.CreateInstance(f.FieldType.GetElementType(), 0));
                else if (f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(c, System.Activator.CreateInstance(f.FieldType));
            }
        }

        // A copy of the tree: new components whose public fields are copied, with their own lists and arrays, and references into the tree pointed at the copies.
        internal static GameObject Clone(GameObject original)
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject copy = CopyTree(original, null, map);
            copy.active = false;
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (!(pair.Key is Component)) continue;
                foreach (FieldInfo f in pair.Key.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
                {
                    // Only public, writable fields are copied, and other reference values such as
                    // a Dictionary end up shared with the original. Unity's Instantiate copies
                    // through serialisation, which also covers private SerializeField fields and
                    // does not carry a Dictionary over.
                    if (!f.IsInitOnly) f.SetValue(pair.Value, Remap(f.GetValue(pair.Key), map));
                }
                FillLists((Component)pair.Value);
            }
            copy.name = original.name + "(Clone)";
            copy.SetActive(original.active);
            return copy;
        }

        static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject go = new GameObject(source.name, source.tr is RectTransform ? new RectTransform() : new Transform(), parent);
            go.active = source.active;
            map[source] = go;
            map[source.tr] = go.tr;
            foreach (Component c in source.components)
            {
                if (c is Transform) continue;
                Component copy = (Component)System.Activator.CreateInstance(c.GetType());
                copy.go = go;
                go.components.Add(copy);
                map[c] = copy;
            }
            foreach (Transform child in source.tr.children) CopyTree(child.go, go.tr, map);
            return go;
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            Object mapped;
            if (value is Object o) return map.TryGetValue(o, out mapped) ? mapped : o;
            if (value is System.Array array)
            {
                System.Array copy = (System.Array)array.Clone();
                for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                IList copy = (IList)System.Activator.CreateInstance(value.GetType());
                foreach (object item in list) copy.Add(Remap(item, map));
                return copy;
            }
            return value;
        }
    }
}
