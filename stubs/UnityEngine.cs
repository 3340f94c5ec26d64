// Stand-in for the Unity engine (namespace UnityEngine). Unity can't run here, so this holds only
// the members that the game's scripts call, each doing its work in plain C#, plus EngineLoop: the
// frame loop that the host (player/) drives in place of Unity's player.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
    public class Object
    {
        private string m_name;
        internal bool m_destroyed;

        public virtual string name { get { return m_name; } set { m_name = value; } }

        // Like Unity, a destroyed object compares equal to null.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = (object)a == null || a.m_destroyed;
            bool bNull = (object)b == null || b.m_destroyed;
            if (aNull || bNull)
                return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public override bool Equals(object other) { return other is Object o ? this == o : other == null && m_destroyed; }

        public override int GetHashCode() { return base.GetHashCode(); }

        public override string ToString() { return name; }

        public static Object Instantiate(Object original)
        {
            // Only a GameObject can be copied here; passing a component throws
            // InvalidCastException, whereas Unity copies the component's object and returns the
            // new component.
            GameObject copy = ((GameObject)original).CloneTree();
            copy.EnterScene();
            return copy;
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            GameObject copy = ((GameObject)original).CloneTree();
            copy.transform.position = position;
            copy.transform.localRotation = rotation;
            copy.EnterScene();
            return copy;
        }

        // Takes effect at the end of the frame.
        public static void Destroy(Object obj)
        {
            if ((object)obj != null)
                EngineLoop.s_pendingDestroy.Add(obj);
        }

        public static void DestroyObject(Object obj) { Destroy(obj); }

        // There is one scene and it is never unloaded, so every object already survives.
        public static void DontDestroyOnLoad(Object target) { }

        public static Object FindObjectOfType(Type type)
        {
            return FindObjectsOfType(type).FirstOrDefault();
        }

        public static Object[] FindObjectsOfType(Type type)
        {
            return EngineLoop.ActiveComponents().Where(c => type.IsInstanceOfType(c)).ToArray();
        }

        internal virtual void DestroyNow() { m_destroyed = true; }
    }

    public class GameObject : Object
    {
        internal List<Component> m_components = new List<Component>();
        internal bool m_active = true;
        internal bool m_inScene;
        private readonly Transform m_transform;

        /// <summary>
        /// Any string is accepted, unlike Unity, which throws when the tag is not defined in the
        /// project.
        /// </summary>
        public string tag = "Untagged";

        public GameObject(string name) : this(name, true) { }

        internal GameObject(string name, bool inScene)
        {
            this.name = name;
            m_transform = new Transform();
            m_transform.m_gameObject = this;
            m_components.Add(m_transform);
            if (inScene)
            {
                m_inScene = true;
                EngineLoop.s_objects.Add(this);
            }
        }

        public Transform transform { get { return m_transform; } }
        public bool activeSelf { get { return m_active; } }
        public bool activeInHierarchy { get { return m_active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

        // The behaviours that this takes out of the active hierarchy get OnDisable, as in Unity.
        public void SetActive(bool value)
        {
            // Activating calls no OnEnable here, unlike Unity, which sends OnEnable (and a first
            // Awake) to behaviours that become active.
            GameObject[] leaving = value || !m_inScene ? new GameObject[0] : Tree().Where(go => go.activeInHierarchy).ToArray();
            m_active = value;
            foreach (MonoBehaviour b in leaving.SelectMany(go => go.m_components).OfType<MonoBehaviour>().ToArray())
                EngineLoop.Call(b, "OnDisable");
        }

        // Active objects only, as in Unity.
        public static GameObject Find(string name)
        {
            // Only a plain name is matched; Unity also accepts a path such as "Parent/Child".
            return EngineLoop.s_objects.FirstOrDefault(go => go.name == name && go.activeInHierarchy);
        }

        public T GetComponent<T>() { return m_components.OfType<T>().FirstOrDefault(); }

        public Component GetComponent(Type type) { return m_components.FirstOrDefault(c => type.IsInstanceOfType(c)); }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            Component component = (Component)Activator.CreateInstance(type);
            component.m_gameObject = this;
            m_components.Add(component);
            if (m_inScene)
                EngineLoop.Call(component, "Awake");
            return component;
        }

        // Calls the method of that name on every behaviour of this object, with or without the value.
        public void SendMessage(string methodName, object value = null)
        {
            // A method name that no component defines is ignored, whereas Unity by default logs an
            // error that the message has no receiver. Methods are matched by argument count, not
            // by type.
            foreach (Component c in m_components.ToArray())
                EngineLoop.Call(c, methodName, value == null ? new object[0] : new[] { value });
        }

        internal GameObject CloneTree()
        {
            GameObject copy = new GameObject(name, false);
            copy.tag = tag;
            copy.m_active = m_active;
            copy.transform.localPosition = transform.localPosition;
            copy.transform.localScale = transform.localScale;
            copy.transform.localRotation = transform.localRotation;
            foreach (Component c in m_components.Skip(1))
                copy.m_components.Add(c.CloneFor(copy));
            foreach (Transform child in transform.m_children)
                child.gameObject.CloneTree().transform.parent = copy.transform;
            return copy;
        }

        // Adds a new copy to the scene (with "(Clone)" after its name, as Unity does) and wakes it.
        internal void EnterScene()
        {
            name += "(Clone)";
            foreach (GameObject go in Tree())
            {
                go.m_inScene = true;
                EngineLoop.s_objects.Add(go);
            }
            foreach (GameObject go in Tree())
                foreach (Component c in go.m_components.ToArray())
                    EngineLoop.Call(c, "Awake");
        }

        internal void LeaveScene()
        {
            foreach (GameObject go in Tree())
            {
                go.m_inScene = false;
                EngineLoop.s_objects.Remove(go);
            }
        }

        internal IEnumerable<GameObject> Tree()
        {
            yield return this;
            foreach (Transform child in transform.m_children.ToArray())
                foreach (GameObject go in child.gameObject.Tree())
                    yield return go;
        }

        internal override void DestroyNow()
        {
            // No OnDisable or OnDestroy is sent, unlike Unity.
            foreach (GameObject go in Tree().ToArray())
            {
                go.m_destroyed = true;
                foreach (Component c in go.m_components)
                    c.m_destroyed = true;
                EngineLoop.s_objects.Remove(go);
            }
            transform.parent = null;
        }
    }

    public class Component : Object
    {
        internal GameObject m_gameObject;

        public override string name { get { return m_gameObject.name; } set { m_gameObject.name = value; } }
        public GameObject gameObject { get { return m_gameObject; } }
        public Transform transform { get { return m_gameObject.transform; } }
        public string tag { get { return m_gameObject.tag; } set { m_gameObject.tag = value; } }

        public T GetComponent<T>() { return m_gameObject.GetComponent<T>(); }

        public Component GetComponent(Type type) { return m_gameObject.GetComponent(type); }

        // Like Unity's copy of a prefab: public fields carry over, the rest start as new.
        internal Component CloneFor(GameObject owner)
        {
            Component copy = (Component)Activator.CreateInstance(GetType());
            foreach (FieldInfo field in GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
                field.SetValue(copy, field.GetValue(this));
            copy.m_gameObject = owner;
            return copy;
        }

        internal override void DestroyNow()
        {
            m_destroyed = true;
            m_gameObject.m_components.Remove(this);
        }
    }

    public class Transform : Component
    {
        private Vector3 m_localPosition;
        private Transform m_parent;
        internal List<Transform> m_children = new List<Transform>();

        public Vector3 localScale = new Vector3(1, 1, 1);
        public Quaternion localRotation;

        public Vector3 localPosition { get { return m_localPosition; } set { m_localPosition = value; } }

        public Vector3 position
        {
            // Only the parents' positions are added; their rotation and scale are ignored, unlike
            // Unity.
            get { return m_parent == null ? m_localPosition : m_parent.position + m_localPosition; }
            set { m_localPosition = m_parent == null ? value : value - m_parent.position; }
        }

        // Keeps the world position, as Unity does.
        public Transform parent
        {
            get { return m_parent; }
            set
            {
                Vector3 world = position;
                if (m_parent != null)
                    m_parent.m_children.Remove(this);
                m_parent = value;
                if (value != null)
                    value.m_children.Add(this);
                position = world;
            }
        }

        // A direct child by name, active or not.
        public Transform FindChild(string name) { return m_children.FirstOrDefault(c => c.name == name); }

        public void Rotate(Vector3 eulerAngles) { localRotation = Quaternion.Euler(localRotation.eulerAngles + eulerAngles); }
    }

    public class MonoBehaviour : Component
    {
        internal bool m_started;

        public Coroutine StartCoroutine(IEnumerator routine) { return StartCoroutine(routine, null); }

        // Only a coroutine started by its method's name can be stopped by that name, as in Unity.
        public Coroutine StartCoroutine(string methodName)
        {
            MethodInfo method = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            return StartCoroutine((IEnumerator)method.Invoke(this, null), methodName);
        }

        // Runs the routine up to its first yield now; the frame loop resumes it.
        private Coroutine StartCoroutine(IEnumerator routine, string methodName)
        {
            Coroutine coroutine = new Coroutine(this, routine, methodName);
            EngineLoop.s_coroutines.Add(coroutine);
            coroutine.Step();
            return coroutine;
        }

        public void StopCoroutine(string methodName)
        {
            foreach (Coroutine c in EngineLoop.s_coroutines.Where(c => c.m_owner == this && c.m_method == methodName))
                c.m_done = true;
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine c in EngineLoop.s_coroutines.Where(c => c.m_owner == this))
                c.m_done = true;
        }

        public static void print(object message) { Debug.Log(message); }
    }

    public class HideInInspector : Attribute { }

    public class YieldInstruction { }

    public class WaitForSeconds : YieldInstruction
    {
        internal float m_until;

        /// <summary>
        /// The deadline is fixed when the object is created, not when it is yielded as in Unity, so
        /// an instance that is kept and yielded again resumes at once.
        /// </summary>
        public WaitForSeconds(float seconds) { m_until = Time.time + seconds; }
    }

    public class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_owner;
        internal string m_method;
        internal bool m_done;
        internal int m_lastFrame;
        private IEnumerator m_routine;
        private object m_wait;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            m_owner = owner;
            m_routine = routine;
            m_method = methodName;
        }

        internal bool Ready()
        {
            if (m_wait is WaitForSeconds seconds)
                return Time.time >= seconds.m_until;
            if (m_wait is Coroutine inner)
                return inner.m_done;
            if (m_wait is WWW www)
                return www.isDone;
            return true;
        }

        internal void Step()
        {
            m_lastFrame = EngineLoop.frameCount;
            if (m_routine.MoveNext())
                m_wait = m_routine.Current;
            else
                m_done = true;
        }
    }

    /// <summary>
    /// Stand-in only (not Unity API): the scene's objects and the frame loop that the host runs.
    /// </summary>
    public static class EngineLoop
    {
        internal static List<GameObject> s_objects = new List<GameObject>();
        internal static List<Coroutine> s_coroutines = new List<Coroutine>();
        internal static List<Object> s_pendingDestroy = new List<Object>();
        private static HashSet<(Collider, Collider)> s_contacts = new HashSet<(Collider, Collider)>();
        private static Dictionary<(Type, string, int), MethodInfo> s_methods = new Dictionary<(Type, string, int), MethodInfo>();

        public static int frameCount;

        /// <summary>
        /// One frame: Start for new behaviours, Update, coroutines, sounds, physics, then destroys.
        /// </summary>
        public static void Frame(float deltaTime = 1.0f / 60)
        {
            frameCount++;
            Time.Advance(deltaTime);

            List<MonoBehaviour> behaviours = ActiveComponents().OfType<MonoBehaviour>().ToList();
            foreach (MonoBehaviour b in behaviours)
            {
                if (!b.m_started && Alive(b))
                {
                    b.m_started = true;
                    Call(b, "Start");
                }
            }
            foreach (MonoBehaviour b in behaviours)
            {
                if (b.m_started && Alive(b))
                    Call(b, "Update");
            }

            foreach (Coroutine c in s_coroutines.ToArray())
            {
                if (c.m_done || c.m_lastFrame == frameCount)
                    continue;
                if (!Alive(c.m_owner))
                    c.m_done = true;
                else if (c.Ready())
                    Run(c.Step);
            }
            s_coroutines.RemoveAll(c => c.m_done);

            // Sources on inactive objects keep playing here, whereas in Unity deactivating the
            // object stops its sound.
            foreach (AudioSource source in s_objects.SelectMany(go => go.m_components).OfType<AudioSource>().ToArray())
                source.Advance(Time.unscaledDeltaTime);

            // Collisions are found after Update and the coroutines, while Unity runs its physics
            // step before Update.
            Physics();

            Object[] destroys = s_pendingDestroy.ToArray();
            s_pendingDestroy.Clear();
            foreach (Object obj in destroys)
                obj.DestroyNow();

            Input.EndFrame();
        }

        /// <summary>Sends a message such as OnApplicationPause to every active behaviour.</summary>
        public static void Broadcast(string methodName, object value)
        {
            foreach (MonoBehaviour b in ActiveComponents().OfType<MonoBehaviour>().ToArray())
                Call(b, methodName, value);
        }

        /// <summary>Empties the scene and the engine's state, for the next test.</summary>
        public static void Clear()
        {
            foreach (GameObject go in s_objects.ToArray())
                go.DestroyNow();
            s_objects.Clear();
            s_coroutines.Clear();
            s_pendingDestroy.Clear();
            s_contacts.Clear();
            Resources.s_prefabs.Clear();
            WWW.s_services.Clear();
            AndroidJavaClass.s_statics.Clear();
            Time.Reset();
            Input.EndFrame();
            Application.quitRequested = false;
        }

        internal static IEnumerable<Component> ActiveComponents()
        {
            return s_objects.Where(go => go.activeInHierarchy).SelectMany(go => go.m_components);
        }

        private static bool Alive(Component c) { return !c.m_destroyed && c.gameObject.activeInHierarchy; }

        // Unity logs an exception thrown by a script and goes on with the frame.
        private static void Run(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Exception inner = e is TargetInvocationException && e.InnerException != null ? e.InnerException : e;
                Console.Error.WriteLine("Exception: " + inner);
            }
        }

        internal static void Call(Component target, string methodName, params object[] args)
        {
            var key = (target.GetType(), methodName, args.Length);
            if (!s_methods.TryGetValue(key, out MethodInfo method))
            {
                for (Type t = target.GetType(); t != null && method == null; t = t.BaseType)
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length == args.Length);
                s_methods[key] = method;
            }
            if (method != null)
                Run(() => method.Invoke(target, args));
        }

        // Sends OnCollisionEnter to both sides when two active boxes begin to overlap and one has a
        // Rigidbody.
        private static void Physics()
        {
            List<BoxCollider> boxes = ActiveComponents().OfType<BoxCollider>().ToList();
            s_contacts.RemoveWhere(pair => pair.Item1.m_destroyed || pair.Item2.m_destroyed);
            for (int i = 0; i < boxes.Count; i++)
            {
                for (int j = i + 1; j < boxes.Count; j++)
                {
                    BoxCollider a = boxes[i], b = boxes[j];
                    if (a.m_destroyed || b.m_destroyed || (a.GetComponent<Rigidbody>() == null && b.GetComponent<Rigidbody>() == null))
                        continue;
                    Vector3 pa = a.transform.position, pb = b.transform.position;
                    // The test is a 2D box overlap on x and y using size alone, ignoring z,
                    // rotation and scale, unlike Unity's 3D physics. Edges that only touch do not
                    // count, and no OnCollisionStay or OnCollisionExit is ever sent.
                    float left = Math.Max(pa.x - a.size.x / 2, pb.x - b.size.x / 2), right = Math.Min(pa.x + a.size.x / 2, pb.x + b.size.x / 2);
                    float bottom = Math.Max(pa.y - a.size.y / 2, pb.y - b.size.y / 2), top = Math.Min(pa.y + a.size.y / 2, pb.y + b.size.y / 2);
                    if (left >= right || bottom >= top)
                    {
                        s_contacts.Remove((a, b));
                        continue;
                    }
                    if (!s_contacts.Add((a, b)))
                        continue;
                    Vector3 point = new Vector3((left + right) / 2, (bottom + top) / 2, pa.z);
                    foreach (Component c in a.gameObject.m_components.ToArray())
                        Call(c, "OnCollisionEnter", new Collision(b, point));
                    foreach (Component c in b.gameObject.m_components.ToArray())
                        Call(c, "OnCollisionEnter", new Collision(a, point));
                }
            }
        }
    }

    public static class Time
    {
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float timeScale = 1;
        public static float time { get; private set; }
        public static float timeSinceLevelLoad { get { return time; } }

        internal static void Advance(float unscaled)
        {
            unscaledDeltaTime = unscaled;
            deltaTime = unscaled * timeScale;
            time += deltaTime;
        }

        internal static void Reset()
        {
            timeScale = 1;
            time = deltaTime = unscaledDeltaTime = 0;
        }
    }

    /// <summary>
    /// Only these keys exist, so parsing any other name throws; Unity's KeyCode has many more
    /// members, with other numeric values.
    /// </summary>
    public enum KeyCode { Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9, Escape }

    /// <summary>
    /// The host sets this frame's input (the setters are stand-in only); it clears after the frame.
    /// </summary>
    public static class Input
    {
        private static HashSet<KeyCode> s_keysDown = new HashSet<KeyCode>();
        private static bool s_mouseDown, s_mouseUp;

        public static Vector3 mousePosition;

        public static bool GetKeyDown(KeyCode key) { return s_keysDown.Contains(key); }
        /// <summary>
        /// Only button 0 can ever be down here; Unity reports the other buttons too.
        /// </summary>
        public static bool GetMouseButtonDown(int button) { return button == 0 && s_mouseDown; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && s_mouseUp; }

        public static void SetKeyDown(KeyCode key) { s_keysDown.Add(key); }
        public static void SetMouseButtonDown() { s_mouseDown = true; }
        public static void SetMouseButtonUp() { s_mouseUp = true; }

        internal static void EndFrame()
        {
            s_keysDown.Clear();
            s_mouseDown = s_mouseUp = false;
        }
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

        public static Vector3 zero { get { return new Vector3(0, 0, 0); } }

        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator *(Vector3 a, float k) { return new Vector3(a.x * k, a.y * k, a.z * k); }

        public override string ToString() { return string.Format("({0:0.0}, {1:0.0}, {2:0.0})", x, y, z); }
    }

    // Holds its Euler angles; the scripts only set and turn rotations.
    public struct Quaternion
    {
        public Vector3 eulerAngles;

        public static Quaternion Euler(Vector3 euler) { return new Quaternion { eulerAngles = euler }; }
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }

        public static Color white { get { return new Color(1, 1, 1, 1); } }

        public static Color operator -(Color x, Color y) { return new Color(x.r - y.r, x.g - y.g, x.b - y.b, x.a - y.a); }
    }

    public struct Ray
    {
        public Vector3 origin;
        public Vector3 direction;

        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction; }
    }

    public static class Mathf
    {
        public static float Sin(float f) { return (float)Math.Sin(f); }
        public static float Sqrt(float f) { return (float)Math.Sqrt(f); }
        public static float Abs(float f) { return Math.Abs(f); }
        public static int Max(int a, int b) { return Math.Max(a, b); }
    }

    public static class Random
    {
        private static System.Random s_random = new System.Random();

        public static void InitState(int seed) { s_random = new System.Random(seed); }

        // The maximum is exclusive for ints and inclusive for floats, as in Unity.
        public static int Range(int min, int max) { return max <= min ? min : s_random.Next(min, max); }
        public static float Range(float min, float max) { return min + (float)s_random.NextDouble() * (max - min); }
    }

    /// <summary>An orthographic 800x480 view, one world unit a pixel, centred on the camera.</summary>
    public class Camera : Component
    {
        public Ray ScreenPointToRay(Vector3 position)
        {
            return new Ray(transform.position + new Vector3(position.x - 400, position.y - 240, 0), new Vector3(0, 0, 1));
        }
    }

    public class Collider : Component { }

    public class BoxCollider : Collider
    {
        public Vector3 size = new Vector3(1, 1, 1);
    }

    public class Rigidbody : Component { }

    public struct ContactPoint
    {
        public Vector3 point;
    }

    public class Collision
    {
        public Collider collider { get; private set; }
        public Transform transform { get { return collider.transform; } }
        public GameObject gameObject { get { return collider.gameObject; } }
        public ContactPoint[] contacts { get; private set; }

        internal Collision(Collider other, Vector3 point)
        {
            collider = other;
            contacts = new[] { new ContactPoint { point = point } };
        }
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public class AudioClip : Object
    {
        public float length { get; internal set; }
    }

    public enum AudioRolloffMode { Logarithmic, Linear, Custom }

    public class AudioSource : Component
    {
        public AudioClip clip;
        public AudioRolloffMode rolloffMode;
        public float volume = 1;
        public bool loop;
        public float time;
        public bool isPlaying { get; private set; }

        public void Play()
        {
            time = 0;
            isPlaying = true;
        }

        // Keeps the time, so a later seek can resume from it.
        public void Pause() { isPlaying = false; }

        public void Stop()
        {
            isPlaying = false;
            time = 0;
        }

        internal void Advance(float seconds)
        {
            if (!isPlaying || clip == null)
                return;
            time += seconds;
            if (time >= clip.length)
            {
                if (loop)
                    time = clip.length > 0 ? time % clip.length : 0;
                else
                    Stop();
            }
        }
    }

    /// <summary>
    /// Reads the build output's Resources folder: text files as TextAssets, .wav files as
    /// AudioClips; other paths give the prefabs that the host registered (stand-in only).
    /// </summary>
    public static class Resources
    {
        internal static Dictionary<string, GameObject> s_prefabs = new Dictionary<string, GameObject>();

        // Register before adding components, so that the prefab itself is never woken.
        public static void RegisterPrefab(string path, GameObject prefab)
        {
            prefab.LeaveScene();
            s_prefabs[path] = prefab;
        }

        public static Object Load(string path)
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            if (File.Exists(file + ".txt"))
                return new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file + ".txt") };
            if (File.Exists(file + ".wav"))
            {
                // A PCM wave file: the byte rate at offset 28, the data's size at 40.
                byte[] wav = File.ReadAllBytes(file + ".wav");
                return new AudioClip { name = Path.GetFileName(path), length = (float)BitConverter.ToInt32(wav, 40) / BitConverter.ToInt32(wav, 28) };
            }
            return s_prefabs.TryGetValue(path, out GameObject prefab) ? prefab : null;
        }

        public static Object Load(string path, Type type)
        {
            Object obj = Load(path);
            return type.IsInstanceOfType(obj) ? obj : null;
        }
    }

    /// <summary>Integer preferences kept in a file, so they survive a restart.</summary>
    public static class PlayerPrefs
    {
        private static Dictionary<string, int> s_values;

        /// <summary>Stand-in only: where the values are kept.</summary>
        public static string filePath = Path.Combine(Application.persistentDataPath, "playerprefs.txt");

        private static Dictionary<string, int> values
        {
            get
            {
                if (s_values == null)
                {
                    s_values = new Dictionary<string, int>();
                    if (File.Exists(filePath))
                        foreach (string line in File.ReadAllLines(filePath))
                        {
                            string[] cols = line.Split('\t');
                            s_values[cols[0]] = int.Parse(cols[1]);
                        }
                }
                return s_values;
            }
        }

        public static int GetInt(string key) { return values.TryGetValue(key, out int value) ? value : 0; }

        public static bool HasKey(string key) { return values.ContainsKey(key); }

        public static void SetInt(string key, int value)
        {
            values[key] = value;
            // Each SetInt rewrites the file at once, while Unity keeps changes in memory until
            // PlayerPrefs.Save or quit. Only int values are held.
            Save();
        }

        public static void DeleteAll()
        {
            values.Clear();
            Save();
        }

        private static void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(filePath));
            File.WriteAllLines(filePath, values.Select(pair => pair.Key + "\t" + pair.Value));
        }

        // Stand-in only: the file is read again on the next access (a restart, or a test's new file).
        public static void Reload() { s_values = null; }
    }

    public enum RuntimePlatform { WindowsPlayer, OSXPlayer, LinuxPlayer, Android, IPhonePlayer }

    public static class Application
    {
        public static RuntimePlatform platform
        {
            // This is never Android or IPhonePlayer, as it would be on a device in Unity.
            get { return OperatingSystem.IsWindows() ? RuntimePlatform.WindowsPlayer : OperatingSystem.IsMacOS() ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer; }
        }

        public static string dataPath { get { return AppContext.BaseDirectory.TrimEnd('/', '\\'); } }

        public static string persistentDataPath
        {
            get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "penguin-game"); }
        }

        public static bool isEditor { get { return false; } }

        /// <summary>Stand-in only: set by Quit, for the host to end.</summary>
        public static bool quitRequested;

        /// <summary>
        /// This only sets the flag, so frames go on until the host checks it, while Unity ends the
        /// player.
        /// </summary>
        public static void Quit() { quitRequested = true; }

        /// <summary>
        /// The URL is printed, not opened in a browser as in Unity.
        /// </summary>
        public static void OpenURL(string url) { Console.WriteLine("OpenURL: " + url); }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        // Takes the size from a PNG's header (width and height at offsets 16 and 20, big-endian).
        public bool LoadImage(byte[] data)
        {
            // Only PNG is accepted, checked by three signature letters, and just its size is read,
            // with no pixels decoded. Unity's LoadImage also takes JPG and fills the texture.
            if (data == null || data.Length < 24 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G')
                return false;
            width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
            height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
            return true;
        }
    }

    public class Material : Object
    {
        private Dictionary<string, Texture> m_textures = new Dictionary<string, Texture>();

        public void SetTexture(string propertyName, Texture texture) { m_textures[propertyName] = texture; }

        public Texture GetTexture(string propertyName) { return m_textures.TryGetValue(propertyName, out Texture t) ? t : null; }
    }

    /// <summary>
    /// A web request answered by the service stand-in registered for the URL's host (stand-in
    /// only); there is no real network, so any other host gives an error. It is done when made, and
    /// a coroutine that yields it resumes on the next frame.
    /// </summary>
    public class WWW
    {
        internal static Dictionary<string, Func<string, byte[]>> s_services = new Dictionary<string, Func<string, byte[]>>();

        public static void RegisterService(string host, Func<string, byte[]> answer) { s_services[host] = answer; }

        public WWW(string url)
        {
            this.url = url;
            if (!Uri.TryCreate(url, UriKind.Absolute, out Uri uri) || !s_services.TryGetValue(uri.Host, out Func<string, byte[]> answer))
                error = "Couldn't resolve host name";
            else if ((bytes = answer(url)) == null)
                error = "404 Not Found";
            isDone = true;
        }

        public string url { get; private set; }
        public string error { get; private set; }
        public byte[] bytes { get; private set; }
        public bool isDone { get; private set; }
        public string text { get { return bytes == null ? string.Empty : Encoding.UTF8.GetString(bytes); } }

        public Texture2D texture
        {
            get
            {
                Texture2D texture = new Texture2D(8, 8);
                texture.LoadImage(bytes);
                return texture;
            }
        }
    }

    /// <summary>
    /// Unity's bridge to Java. There is no Java here: calls go to the Android stand-in, an
    /// AndroidJavaObject that the host registers as a class's static field.
    /// </summary>
    public class AndroidJavaObject : IDisposable
    {
        public virtual void Call(string methodName, params object[] args)
        {
            throw new InvalidOperationException("No Java object answers " + methodName);
        }

        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        internal static Dictionary<string, object> s_statics = new Dictionary<string, object>();

        private string m_className;

        public AndroidJavaClass(string className) { m_className = className; }

        /// <summary>Stand-in only: what GetStatic gives for that class and field.</summary>
        public static void RegisterStatic(string className, string fieldName, object value) { s_statics[className + "." + fieldName] = value; }

        public T GetStatic<T>(string fieldName)
        {
            if (!s_statics.TryGetValue(m_className + "." + fieldName, out object value))
                throw new InvalidOperationException("No Java class field " + m_className + "." + fieldName);
            return (T)value;
        }
    }
}
