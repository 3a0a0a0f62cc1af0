// Stand-in for the Unity engine (UnityEngine.dll), which can't be had here: a plain, single-threaded world of
// game objects and components that copies hierarchies, calls the MonoBehaviour messages and runs coroutines
// frame by frame, so the plug-in runs outside the game. Nothing is rendered and velocities are not integrated.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using UnityEngine.Events;

namespace UnityEngine
{
    public enum HideFlags { None = 0, DontSave = 52 }
    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

    public class Object
    {
        [NonSerialized] internal bool destroyed;
        private string m_name;
        public HideFlags hideFlags;
        public virtual string name { get { return m_name; } set { m_name = value; } }
        static bool alive(Object o) { return !(o is null) && !o.destroyed; }
        public static implicit operator bool(Object o) { return alive(o); }
        public static bool operator ==(Object a, Object b) { return alive(a) || alive(b) ? ReferenceEquals(a, b) : true; }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object o) { return base.Equals(o); }
        public override int GetHashCode() { return base.GetHashCode(); }
        /// <summary>
        /// Returns the bare name, whereas Unity also appends the type in brackets.
        /// </summary>
        public override string ToString() { return name; }

        //in the parent's local space, as the engine does
        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            // Only a GameObject original works here, because a Component original fails the cast.
            // Unity instead copies that component's game object and returns the copied component.
            // The copy here also keeps the original name, without Unity's (Clone) suffix.
            return (T)(Object)Engine.copy((GameObject)(Object)original, parent, null, Quaternion.identity);
        }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)(Object)Engine.copy((GameObject)(Object)original, null, position, rotation);
        }
        /// <summary>
        /// Destruction takes effect at once and sends no OnDisable or OnDestroy. Unity destroys at
        /// the end of the frame and sends both.
        /// </summary>
        public static void Destroy(Object o) { Engine.destroy(o); }
        public static void DestroyImmediate(Object o) { Engine.destroy(o); }
        //there is one scene only, so nothing is unloaded
        public static void DontDestroyOnLoad(Object o) { }
        //the active ones, as the engine gives them
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return Engine.all.ToArray().Where(g => g.activeInHierarchy).SelectMany(g => g.comps.OfType<T>()).ToArray();
        }
    }

    public class GameObject : Object
    {
        [NonSerialized] internal List<Component> comps = new List<Component>();
        [NonSerialized] public Transform transform;
        public bool activeSelf { get; internal set; } = true;
        public bool activeInHierarchy { get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            comps.Add(transform);
            Engine.all.Add(this);
        }
        /// <summary>
        /// Only turning an object on sends messages here. Unity also sends OnDisable when an object
        /// becomes inactive.
        /// </summary>
        public void SetActive(bool value)
        {
            bool was = activeInHierarchy;
            activeSelf = value;
            if (!was && activeInHierarchy)
            {
                Engine.wake(this);
            }
        }
        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type t)
        {
            Component c = (Component)Activator.CreateInstance(t, true);
            c.gameObject = this;
            comps.Add(c);
            if (activeInHierarchy && c is MonoBehaviour b)
            {
                Engine.awake(b);
            }
            return c;
        }
        public T GetComponent<T>() { return comps.OfType<T>().FirstOrDefault(); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return GetComponentsInChildren<T>(includeInactive).FirstOrDefault(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            if (!includeInactive && !activeInHierarchy)
            {
                return new T[0];
            }
            return comps.OfType<T>().Concat(transform.children.SelectMany(c => c.gameObject.GetComponentsInChildren<T>(includeInactive))).ToArray();
        }
        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                T found = t.gameObject.GetComponent<T>();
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
        [NonSerialized] public GameObject gameObject;
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return gameObject.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return gameObject.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return gameObject.GetComponentInParent<T>(); }
    }

    public class Behaviour : Component
    {
        private bool m_enabled = true;
        /// <summary>
        /// Disabling sends no OnDisable here, unlike Unity.
        /// </summary>
        public bool enabled
        {
            get { return m_enabled; }
            set
            {
                bool was = m_enabled;
                m_enabled = value;
                if (!was && value && this is MonoBehaviour b && b.awoken && gameObject.activeInHierarchy)
                {
                    Engine.call(b, "OnEnable");
                }
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool awoken, started;
        /// <summary>
        /// The routine runs to its first yield even on an inactive object, where Unity refuses to
        /// start it. resume drops it on a later frame.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine c = new Coroutine { owner = this, routine = routine };
            Engine.step(c);
            return c;
        }
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal int frame;
        internal float until;
    }
    public class WaitForFixedUpdate { }
    public class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class Transform : Component
    {
        [NonSerialized] public Transform parent;
        [NonSerialized] internal List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = new Vector3(1f, 1f, 1f);
        public Transform root { get { return parent == null ? this : parent.root; } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }
        /// <summary>
        /// Matches only one direct child by exact name. Unity also accepts a slash-separated path.
        /// </summary>
        public Transform Find(string n) { return children.FirstOrDefault(c => c.name == n); }
        public Vector3 position
        {
            // Parent scale is ignored here, unlike Unity, so a child under a scaled parent lands
            // somewhere other than where the engine would put it.
            get { return parent == null ? localPosition : parent.position + parent.rotation * localPosition; }
            set { localPosition = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position); }
        }
        public Quaternion rotation
        {
            get { return parent == null ? localRotation : parent.rotation * localRotation; }
            set { localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value; }
        }
        public Vector3 forward { get { return rotation * Vector3.forward; } }
        public void SetPositionAndRotation(Vector3 p, Quaternion r) { position = p; rotation = r; }
        //keeps the world position and rotation
        public void SetParent(Transform p)
        {
            Vector3 at = position;
            Quaternion turn = rotation;
            parent?.children.Remove(this);
            parent = p;
            p?.children.Add(this);
            position = at;
            rotation = turn;
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity, angularVelocity;
        public bool isKinematic;
        public Vector3 position { get { return transform.position; } set { transform.position = value; } }
        public void AddForce(Vector3 force, ForceMode mode)
        {
            // Velocity changes at once and the body has no mass, so it behaves as mass 1. Unity
            // divides Force and Impulse by the mass and applies them at the physics step.
            velocity += mode == ForceMode.Force || mode == ForceMode.Acceleration ? force * Time.fixedDeltaTime : force;
        }
    }
    public class Collider : Component { }
    public class Renderer : Component { }

    public static class Physics
    {
        public static Collider[] OverlapSphere(Vector3 position, float radius)
        {
            // Only each collider's transform position is tested, whereas Unity tests the
            // collider's shape.
            return Object.FindObjectsOfType<Collider>().Where(c => Vector3.Distance(c.transform.position, position) <= radius).ToArray();
        }
        //transforms are the physics positions here, so there is nothing to push
        public static void SyncTransforms() { }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        //every frame is one fixed step long
        public static float deltaTime { get { return fixedDeltaTime; } }
        /// <summary>
        /// Read-only here. Unity's default is also 0.02, but there it can be set.
        /// </summary>
        public static float fixedDeltaTime { get { return 0.02f; } }
    }

    public static class Random
    {
        /// <summary>
        /// Seeded with 1 at start and on every Engine.Clear, so runs repeat; Unity seeds once at
        /// startup with a varying value. The float Range here never returns max, while Unity's can.
        /// </summary>
        static System.Random numbers = new System.Random(1);
        public static float Range(float min, float max) { return min + (float)numbers.NextDouble() * (max - min); }
        public static int Range(int min, int max) { return max <= min ? min : numbers.Next(min, max); }
        internal static void seed() { numbers = new System.Random(1); }
    }

    public static class Mathf
    {
        public const float PI = (float)Math.PI;
        public static float Sin(float f) { return (float)Math.Sin(f); }
        public static float Max(float a, float b) { return Math.Max(a, b); }
        public static float Clamp01(float f) { return f < 0f ? 0f : f > 1f ? 1f : f; }
        //gradient noise on a lattice, about 0 to 1
        public static float PerlinNoise(float x, float y)
        {
            int x0 = (int)Math.Floor(x), y0 = (int)Math.Floor(y);
            float fx = x - x0, fy = y - y0;
            float u = fx * fx * (3f - 2f * fx), v = fy * fy * (3f - 2f * fy);
            float a = grad(x0, y0, fx, fy) + (grad(x0 + 1, y0, fx - 1f, fy) - grad(x0, y0, fx, fy)) * u;
            float b = grad(x0, y0 + 1, fx, fy - 1f) + (grad(x0 + 1, y0 + 1, fx - 1f, fy - 1f) - grad(x0, y0 + 1, fx, fy - 1f)) * u;
            return Clamp01(0.5f + (a + (b - a) * v) * 0.7f);
        }
        static float grad(int ix, int iy, float dx, float dy)
        {
            uint h = (uint)(ix * 374761393 + iy * 668265263);
            h = (h ^ (h >> 13)) * 1274126177;
            double angle = (h & 0xffff) / 65536.0 * 2.0 * Math.PI;
            return (float)(Math.Cos(angle) * dx + Math.Sin(angle) * dy);
        }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero { get { return new Vector3(0f, 0f, 0f); } }
        public static Vector3 up { get { return new Vector3(0f, 1f, 0f); } }
        public static Vector3 forward { get { return new Vector3(0f, 0f, 1f); } }
        public float sqrMagnitude { get { return x * x + y * y + z * z; } }
        public float magnitude { get { return (float)Math.Sqrt(sqrMagnitude); } }
        public Vector3 normalized { get { float m = magnitude; return m > 1e-5f ? this / m : zero; } }
        public void Normalize() { this = normalized; }
        public static float Distance(Vector3 a, Vector3 b) { return (a - b).magnitude; }
        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) { return a + (b - a) * Mathf.Clamp01(t); }
        internal static Vector3 cross(Vector3 a, Vector3 b) { return new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x); }
        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator -(Vector3 a) { return new Vector3(-a.x, -a.y, -a.z); }
        public static Vector3 operator *(Vector3 a, float f) { return new Vector3(a.x * f, a.y * f, a.z * f); }
        public static Vector3 operator *(float f, Vector3 a) { return a * f; }
        public static Vector3 operator /(Vector3 a, float f) { return new Vector3(a.x / f, a.y / f, a.z / f); }
        public override string ToString() { return string.Format(System.Globalization.CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2})", x, y, z); }
    }

    public struct Quaternion
    {
        public float x, y, z, w;
        public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
        public static Quaternion identity { get { return new Quaternion(0f, 0f, 0f, 1f); } }
        static Quaternion axis(Vector3 a, double angle)
        {
            float s = (float)Math.Sin(angle / 2);
            return new Quaternion(a.x * s, a.y * s, a.z * s, (float)Math.Cos(angle / 2));
        }
        //yaw toward the direction, then pitch; the up axis is world up
        public static Quaternion LookRotation(Vector3 forward)
        {
            Vector3 f = forward.normalized;
            return axis(Vector3.up, Math.Atan2(f.x, f.z)) * axis(new Vector3(1f, 0f, 0f), -Math.Asin(Math.Max(-1f, Math.Min(1f, f.y))));
        }
        public static Quaternion Inverse(Quaternion q) { return new Quaternion(-q.x, -q.y, -q.z, q.w); }
        public static Quaternion Lerp(Quaternion a, Quaternion b, float t)
        {
            t = Mathf.Clamp01(t);
            float sign = a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w < 0f ? -1f : 1f;
            Quaternion q = new Quaternion(a.x + (sign * b.x - a.x) * t, a.y + (sign * b.y - a.y) * t, a.z + (sign * b.z - a.z) * t, a.w + (sign * b.w - a.w) * t);
            float m = (float)Math.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
            return new Quaternion(q.x / m, q.y / m, q.z / m, q.w / m);
        }
        public static Quaternion operator *(Quaternion a, Quaternion b)
        {
            return new Quaternion(a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y, a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
                a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w, a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
        }
        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            Vector3 u = new Vector3(q.x, q.y, q.z);
            Vector3 t = Vector3.cross(u, v) * 2f;
            return v + t * q.w + Vector3.cross(u, t);
        }
    }

    public struct Keyframe
    {
        public float time, value;
        public Keyframe(float time, float value) { this.time = time; this.value = value; }
    }
    //straight lines between the keys, held flat past either end
    public class AnimationCurve
    {
        public Keyframe[] keys;
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }
        /// <summary>
        /// Unity interpolates between keys using their tangents, which are zero for keys made from
        /// time and value alone. That gives a smooth ease rather than this straight line, and the
        /// two meet only at the keys and halfway between them.
        /// </summary>
        public float Evaluate(float t)
        {
            if (keys.Length == 0)
            {
                return 0f;
            }
            int i = Array.FindIndex(keys, k => k.time >= t);
            if (i <= 0)
            {
                return i == 0 ? keys[0].value : keys[keys.Length - 1].value;
            }
            Keyframe a = keys[i - 1], b = keys[i];
            return a.value + (b.value - a.value) * (t - a.time) / (b.time - a.time);
        }
    }

    //the host's side of the engine: frames, messages, copies and the world's objects
    public static class Engine
    {
        internal static List<GameObject> all = new List<GameObject>();
        static List<Coroutine> running = new List<Coroutine>();
        static int frames;

        //empties the world and sets the clock back, so each run starts clean
        public static void Clear()
        {
            foreach (GameObject g in all.ToArray())
            {
                destroy(g);
            }
            running.Clear();
            frames = 0;
            Time.time = 0f;
            Random.seed();
        }

        //one frame: game time moves 0.02 s, then the fixed step, then the frame
        public static void Frame()
        {
            frames++;
            Time.time = frames * Time.fixedDeltaTime;
            foreach (MonoBehaviour b in Object.FindObjectsOfType<MonoBehaviour>())
            {
                if (!b.started && runs(b))
                {
                    b.started = true;
                    call(b, "Start");
                }
            }
            message("FixedUpdate");
            resume(c => c.routine.Current is WaitForFixedUpdate);
            message("Update");
            resume(c => !(c.routine.Current is WaitForFixedUpdate) && Time.time >= c.until - 1e-4f);
        }

        static void message(string what)
        {
            foreach (MonoBehaviour b in Object.FindObjectsOfType<MonoBehaviour>())
            {
                if (b.started && runs(b))
                {
                    call(b, what);
                }
            }
        }
        static bool runs(MonoBehaviour b) { return b.enabled && b.gameObject.activeInHierarchy && !b.destroyed; }
        static void resume(Func<Coroutine, bool> ready)
        {
            foreach (Coroutine c in running.ToArray())
            {
                if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy)
                {
                    running.Remove(c);
                }
                else if (c.frame < frames && ready(c))
                {
                    running.Remove(c);
                    step(c);
                }
            }
        }
        internal static void step(Coroutine c)
        {
            if (!c.routine.MoveNext())
            {
                return;
            }
            c.frame = frames;
            c.until = c.routine.Current is WaitForSeconds w ? Time.time + w.seconds : 0f;
            running.Add(c);
        }

        //an exception in a message is printed and the frame goes on, as in the engine
        internal static void call(MonoBehaviour b, string what)
        {
            for (Type t = b.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
            {
                MethodInfo m = t.GetMethod(what, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (m != null)
                {
                    try
                    {
                        m.Invoke(b, null);
                    }
                    catch (TargetInvocationException e)
                    {
                        Console.WriteLine(e.InnerException);
                    }
                    return;
                }
            }
        }
        internal static void awake(MonoBehaviour b)
        {
            if (!b.awoken)
            {
                b.awoken = true;
                call(b, "Awake");
            }
            if (b.enabled && !b.destroyed)
            {
                call(b, "OnEnable");
            }
        }
        internal static void wake(GameObject g)
        {
            foreach (MonoBehaviour b in g.comps.OfType<MonoBehaviour>().ToArray())
            {
                if (!b.destroyed && g.activeInHierarchy)
                {
                    awake(b);
                }
            }
            foreach (Transform c in g.transform.children.ToArray())
            {
                if (c.gameObject.activeSelf)
                {
                    wake(c.gameObject);
                }
            }
        }

        internal static void destroy(Object o)
        {
            if (o is GameObject g)
            {
                foreach (Transform c in g.transform.children.ToArray())
                {
                    destroy(c.gameObject);
                }
                g.transform.SetParent(null);
                foreach (Component c in g.comps)
                {
                    c.destroyed = true;
                }
                all.Remove(g);
            }
            else if (o is Component c)
            {
                c.gameObject.comps.Remove(c);
            }
            o.destroyed = true;
        }

        //copies the hierarchy with every component's fields; references into it point at the copies
        internal static GameObject copy(GameObject original, Transform parent, Vector3? position, Quaternion rotation)
        {
            // Unity copies only serialized fields (public ones or those marked SerializeField).
            // This copies every field not marked NonSerialized, private ones included.
            Dictionary<object, object> map = new Dictionary<object, object>(new sameobject());
            GameObject root = shell(original, map);
            foreach (KeyValuePair<object, object> pair in map.ToArray())
            {
                if (pair.Key is Component)
                {
                    fields(pair.Key, pair.Value, typeof(Object), map);
                }
            }
            root.transform.parent = parent;
            parent?.children.Add(root.transform);
            if (position.HasValue)
            {
                root.transform.SetPositionAndRotation(position.Value, rotation);
            }
            if (root.activeInHierarchy)
            {
                wake(root);
            }
            return root;
        }
        static GameObject shell(GameObject original, Dictionary<object, object> map)
        {
            GameObject g = new GameObject(original.name) { activeSelf = original.activeSelf, hideFlags = original.hideFlags };
            map[original] = g;
            foreach (Component c in original.comps)
            {
                Component made = c is Transform ? g.transform : (Component)Activator.CreateInstance(c.GetType(), true);
                made.gameObject = g;
                if (!(c is Transform))
                {
                    g.comps.Add(made);
                }
                map[c] = made;
            }
            foreach (Transform child in original.transform.children)
            {
                Transform t = shell(child.gameObject, map).transform;
                t.parent = g.transform;
                g.transform.children.Add(t);
            }
            return g;
        }
        static void fields(object from, object to, Type stop, Dictionary<object, object> map)
        {
            for (Type t = from.GetType(); t != stop && t != null; t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!f.IsNotSerialized)
                    {
                        f.SetValue(to, value(f.GetValue(from), map));
                    }
                }
            }
        }
        static object value(object v, Dictionary<object, object> map)
        {
            if (v is null || v is Object && !map.ContainsKey(v) || v is string || v is Type || v.GetType().IsValueType)
            {
                return v;
            }
            if (map.TryGetValue(v, out object done))
            {
                return done;
            }
            if (v is Delegate d)
            {
                return d.Target != null && map.TryGetValue(d.Target, out object target) ? Delegate.CreateDelegate(d.GetType(), target, d.Method) : d;
            }
            if (v is Array a)
            {
                Array na = (Array)a.Clone();
                map[v] = na;
                for (int i = 0; i < a.Length; i++)
                {
                    na.SetValue(value(a.GetValue(i), map), i);
                }
                return na;
            }
            if (v is IList l && v.GetType().IsGenericType)
            {
                IList nl = (IList)Activator.CreateInstance(v.GetType());
                map[v] = nl;
                foreach (object item in l)
                {
                    nl.Add(value(item, map));
                }
                return nl;
            }
            // Other library objects, such as a Dictionary, end up shared by the original and the
            // copy. Unity does not serialize a Dictionary, so it is not carried over to the copy.
            if (v.GetType().Assembly == typeof(object).Assembly)
            {
                return v;
            }
            object n = FormatterServices.GetUninitializedObject(v.GetType());
            map[v] = n;
            fields(v, n, null, map);
            return n;
        }
        class sameobject : IEqualityComparer<object>
        {
            bool IEqualityComparer<object>.Equals(object a, object b) { return ReferenceEquals(a, b); }
            int IEqualityComparer<object>.GetHashCode(object o) { return RuntimeHelpers.GetHashCode(o); }
        }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public class UnityEvent
    {
        /// <summary>
        /// Here Instantiate copies listeners added by AddListener, retargeting each one to the copy
        /// when its target was copied. Unity copies only persistent listeners, not those added at
        /// runtime.
        /// </summary>
        private List<UnityAction> m_listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) { m_listeners.Add(call); }
        public void Invoke()
        {
            foreach (UnityAction call in m_listeners.ToArray())
            {
                call();
            }
        }
    }
}
