// Stand-in for the Unity engine's object model and player loop (UnityEngine): GameObjects with
// components and a Transform tree, the script messages (Awake, OnEnable, Start, FixedUpdate, Update,
// LateUpdate, OnGUI, OnDisable, OnDestroy, OnApplicationPause), coroutines, Invoke timers and
// end-of-frame destruction. The host (example/ or a test) drives it through UnityEngine.Host.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        private string objectName;
        internal bool destroyed;

        public virtual string name
        {
            get { return objectName; }
            set { objectName = value; }
        }

        // Unity's rule: a destroyed object compares equal to null.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed;
            bool bNull = b is null || b.destroyed;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return !(o == null);
        }

        public override bool Equals(object other)
        {
            return other is Object o ? this == o : other == null && destroyed;
        }

        public override int GetHashCode()
        {
            return RuntimeHelpers.GetHashCode(this);
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        public static void Destroy(Object obj)
        {
            Destroy(obj, 0f);
        }

        public static void Destroy(Object obj, float t)
        {
            // The delay t is ignored. The object is queued and destroyed at the end of the current
            // frame, or of the next one when Destroy runs outside Frame, while Unity waits t
            // seconds first.
            if (!(obj is null) && !obj.destroyed && !Engine.pendingDestroy.Contains(obj))
            {
                Engine.pendingDestroy.Add(obj);
            }
        }

        public static void DestroyImmediate(Object obj)
        {
            Engine.DestroyNow(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null)
            {
                // The root of the hierarchy is marked even when target has a parent; Unity keeps
                // only root objects across loads and warns for a child.
                go.transform.root.gameObject.keepOnLoad = true;
            }
        }

        public static Object FindObjectOfType(Type type)
        {
            foreach (var go in Engine.objects.ToArray())
            {
                if (go == null || !go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) return go;
                foreach (var c in go.components)
                {
                    if (type.IsInstanceOfType(c) && c != null) return c;
                }
            }
            return null;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return (T)FindObjectOfType(typeof(T));
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Engine.Instantiate(original);
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool keepOnLoad;
        internal bool isAsset;
        internal bool active = true;

        public Transform transform { get; internal set; }

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, false)
        {
        }

        internal GameObject(string name, bool asset)
        {
            this.name = name;
            isAsset = asset;
            transform = new Transform();
            transform.gameObject = this;
            components.Add(transform);
            if (!asset)
            {
                Engine.objects.Add(this);
            }
        }

        public bool activeSelf
        {
            get { return active; }
        }

        public bool activeInHierarchy
        {
            get { return active && !isAsset && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (active == value) return;
            var before = Engine.ActiveStates(this);
            active = value;
            Engine.ApplyActiveChanges(before);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            var c = (Component)Activator.CreateInstance(componentType, true);
            if (c is EventSystems.UIBehaviour && !(transform is RectTransform))
            {
                Engine.UseRectTransform(this);
            }
            c.gameObject = this;
            components.Add(c);
            if (activeInHierarchy)
            {
                Engine.Wake(c);
            }
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (var c in components)
            {
                if (c is T t && c != null) return t;
            }
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            return components.FirstOrDefault(c => type.IsInstanceOfType(c) && c != null);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var result = new List<T>();
            Engine.Collect(this, includeInactive, result);
            return result.ToArray();
        }

        public void SendMessage(string methodName, object value = null)
        {
            bool received = false;
            foreach (var c in components.ToArray())
            {
                received |= Engine.Send(c, methodName, value, true);
            }
            if (!received)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }

        public static GameObject Find(string name)
        {
            // Only the bare name is compared. Unity also reads a name with slashes as a path
            // through the hierarchy; here such a name finds only an object whose own name holds
            // the slashes.
            return Engine.objects.FirstOrDefault(go => go != null && go.activeInHierarchy && go.name == name);
        }
    }

    public class Component : Object
    {
        internal bool awoken;
        internal bool started;
        internal bool enableSent;

        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public Component GetComponent(Type type)
        {
            return gameObject.GetComponent(type);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return gameObject.GetComponentsInChildren<T>(includeInactive);
        }

        public void SendMessage(string methodName, object value = null)
        {
            gameObject.SendMessage(methodName, value);
        }
    }

    public class Behaviour : Component
    {
        private bool isEnabled = true;

        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                if (isEnabled == value) return;
                isEnabled = value;
                if (awoken && gameObject.activeInHierarchy)
                {
                    if (value) Engine.Enable(this);
                    else Engine.Disable(this);
                }
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var co = new Coroutine(this, routine);
            Engine.Step(co);
            if (!co.done)
            {
                Engine.coroutines.Add(co);
            }
            return co;
        }

        public void Invoke(string methodName, float time)
        {
            Engine.timers.Add(new Engine.Timer { owner = this, method = methodName, due = Time.time + time });
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator routine;
        internal object waitFor;
        internal int frame;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        internal float until = -1f;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        private volatile bool finished;

        public bool isDone
        {
            get { return finished; }
            internal set { finished = value; }
        }

        public virtual float progress
        {
            // Reports only 0 or 1, while Unity's operations report values in between as they load.
            get { return isDone ? 1f : 0f; }
        }
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 position;
        public Vector3 eulerAngles;

        public Transform parent
        {
            get { return parentTransform; }
            set { SetParent(value); }
        }

        public Transform root
        {
            get { return parentTransform == null ? this : parentTransform.root; }
        }

        public int childCount
        {
            get { return children.Count; }
        }

        /// <summary>
        /// worldPositionStays is ignored, and position is a stored value with no parent offset, so
        /// reparenting never changes it; in Unity, position is world space derived from the parent
        /// chain.
        /// </summary>
        public void SetParent(Transform newParent, bool worldPositionStays = true)
        {
            var before = Engine.ActiveStates(gameObject);
            if (parentTransform != null) parentTransform.children.Remove(this);
            parentTransform = newParent;
            if (newParent != null) newParent.children.Add(this);
            Engine.ApplyActiveChanges(before);
        }

        public Transform Find(string n)
        {
            Transform current = this;
            foreach (var part in n.Split('/'))
            {
                current = current.children.FirstOrDefault(c => c.gameObject.name == part);
                if (current == null) return null;
            }
            return current;
        }

        public IEnumerator GetEnumerator()
        {
            return children.ToList().GetEnumerator();
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta = new Vector2(100, 100);

        /// <summary>The local rectangle, centred on the transform's position.</summary>
        public Rect rect
        {
            get { return new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y); }
        }
    }

    /// <summary>The player loop and the object registry behind the stand-in.</summary>
    internal static class Engine
    {
        internal class Timer
        {
            public MonoBehaviour owner;
            public string method;
            public float due;
        }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> pendingDestroy = new List<Object>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Timer> timers = new List<Timer>();
        internal static int frameCount;
        private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        internal static MethodInfo Find(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out var found)) return found;
            for (var t = type; t != null && t != typeof(Component); t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition);
                if (found != null) break;
            }
            methods[(type, name)] = found;
            return found;
        }

        /// <summary>Calls a script method by name; an exception is logged, as the engine does.</summary>
        internal static bool Send(object target, string name, object arg = null, bool withArg = false)
        {
            var m = Find(target.GetType(), name);
            if (m == null) return false;
            var ps = m.GetParameters();
            object[] args = ps.Length == 0 ? null : new[] { withArg || arg != null ? Convert(arg, ps[0].ParameterType) : arg };
            try
            {
                var result = m.Invoke(target, args);
                if (result is IEnumerator routine && target is MonoBehaviour mb)
                {
                    mb.StartCoroutine(routine);
                }
            }
            catch (TargetInvocationException e)
            {
                Fail(e.InnerException ?? e);
            }
            return true;
        }

        private static object Convert(object arg, Type type)
        {
            if (arg == null || type.IsInstanceOfType(arg)) return arg;
            return System.Convert.ChangeType(arg, type, System.Globalization.CultureInfo.InvariantCulture);
        }

        internal static void Fail(Exception e)
        {
            Host.Errors.Add(e);
            Debug.LogException(e);
        }

        internal static void Wake(Component c)
        {
            if (c.destroyed) return;
            if (!c.awoken)
            {
                c.awoken = true;
                Send(c, "Awake");
            }
            if (!c.destroyed && c.gameObject.activeInHierarchy && (!(c is Behaviour b) || b.enabled))
            {
                Enable(c);
            }
        }

        internal static void Enable(Component c)
        {
            if (c.enableSent) return;
            c.enableSent = true;
            Send(c, "OnEnable");
        }

        internal static void Disable(Component c)
        {
            if (!c.enableSent) return;
            c.enableSent = false;
            // This also runs when enabled is set to false, so disabling a script stops its
            // coroutines; Unity stops them only when the GameObject is deactivated or the script
            // is destroyed.
            coroutines.RemoveAll(co => co.owner == c);
            Send(c, "OnDisable");
        }

        internal static List<(GameObject, bool)> ActiveStates(GameObject go)
        {
            var list = new List<(GameObject, bool)>();
            Walk(go, g => list.Add((g, g.activeInHierarchy)));
            return list;
        }

        internal static void ApplyActiveChanges(List<(GameObject, bool)> before)
        {
            foreach (var (go, was) in before)
            {
                bool now = go.activeInHierarchy;
                if (was == now) continue;
                foreach (var c in go.components.ToArray())
                {
                    if (now && go.activeInHierarchy) Wake(c);
                    else if (!now) Disable(c);
                }
            }
        }

        internal static void Walk(GameObject go, Action<GameObject> action)
        {
            action(go);
            foreach (var child in go.transform.children.ToArray())
            {
                Walk(child.gameObject, action);
            }
        }

        internal static void Collect<T>(GameObject go, bool includeInactive, List<T> result)
        {
            if (!includeInactive && !go.activeSelf) return;
            result.AddRange(go.components.Where(c => c != null).OfType<T>());
            foreach (var child in go.transform.children)
            {
                Collect(child.gameObject, includeInactive, result);
            }
        }

        internal static void UseRectTransform(GameObject go)
        {
            var old = go.transform;
            var rt = new RectTransform { position = old.position, eulerAngles = old.eulerAngles };
            rt.gameObject = go;
            rt.awoken = old.awoken;
            var parent = old.parent;
            if (parent != null)
            {
                parent.children[parent.children.IndexOf(old)] = rt;
                rt.parentTransform = parent;
            }
            foreach (var child in old.children.ToArray())
            {
                child.SetParent(rt);
            }
            go.components[go.components.IndexOf(old)] = rt;
            go.transform = rt;
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj is null || obj.destroyed) return;
            if (obj is GameObject go)
            {
                foreach (var child in go.transform.children.ToArray())
                {
                    DestroyNow(child.gameObject);
                }
                foreach (var c in go.components.ToArray())
                {
                    DestroyComponent(c);
                }
                go.transform.parent?.children.Remove(go.transform);
                go.destroyed = true;
                objects.Remove(go);
            }
            else if (obj is Transform t)
            {
                DestroyNow(t.gameObject);
            }
            else if (obj is Component c)
            {
                DestroyComponent(c);
                c.gameObject.components.Remove(c);
            }
            else
            {
                obj.destroyed = true;
            }
        }

        private static void DestroyComponent(Component c)
        {
            Disable(c);
            if (c.awoken)
            {
                Send(c, "OnDestroy");
            }
            c.destroyed = true;
            coroutines.RemoveAll(co => co.owner == c);
            timers.RemoveAll(t => t.owner == c);
        }

        internal static void Step(Coroutine co)
        {
            co.frame = frameCount;
            try
            {
                if (!co.routine.MoveNext())
                {
                    co.done = true;
                    return;
                }
            }
            catch (Exception e)
            {
                co.done = true;
                Fail(e);
                return;
            }
            co.waitFor = co.routine.Current;
            if (co.waitFor is IEnumerator nested)
            {
                co.waitFor = co.owner.StartCoroutine(nested);
            }
        }

        private static bool Ready(Coroutine co)
        {
            switch (co.waitFor)
            {
                case null:
                    return co.frame < frameCount;
                case AsyncOperation op:
                    return op.isDone;
                case WWW www:
                    return www.isDone;
                case Coroutine inner:
                    return inner.done;
                case WaitForSeconds wait:
                    // Counting starts at the first check, in the frame after the yield, so the
                    // wait can last up to one frame longer than in Unity, which counts from the
                    // yield; once set, the instance keeps its end time.
                    if (wait.until < 0) wait.until = Time.time + wait.seconds;
                    return Time.time >= wait.until;
                default:
                    return co.frame < frameCount;
            }
        }

        internal static void Frame(float deltaTime)
        {
            frameCount++;
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            // Real time advances by the delta the host passes rather than by the wall clock, as it
            // does in Unity.
            Time.realtimeSinceStartup += deltaTime;
            Input.BeginFrame();

            var live = new List<Component>();
            foreach (var go in objects.ToArray())
            {
                if (go.activeInHierarchy) live.AddRange(go.components);
            }
            bool Runs(Component c) => c is Behaviour b && b.enabled && !c.destroyed && c.gameObject.activeInHierarchy;

            foreach (var c in live)
            {
                if (Runs(c) && c.awoken && !c.started)
                {
                    c.started = true;
                    Send(c, "Start");
                }
            }
            // FixedUpdate runs exactly once per frame, just before Update, whatever the delta;
            // Unity runs it zero or more times per frame on a fixed timestep.
            foreach (var phase in new[] { "FixedUpdate", "Update" })
            {
                foreach (var c in live)
                {
                    if (Runs(c) && c.started) Send(c, phase);
                }
            }
            foreach (var co in coroutines.ToArray())
            {
                if (co.done || !coroutines.Contains(co)) continue;
                if (Ready(co)) Step(co);
                if (co.done) coroutines.Remove(co);
            }
            foreach (var t in timers.ToArray())
            {
                if (Time.time >= t.due && timers.Remove(t) && !t.owner.destroyed)
                {
                    Send(t.owner, t.method);
                }
            }
            foreach (var c in live)
            {
                if (Runs(c) && c.started) Send(c, "LateUpdate");
            }
            GUI.BeginFrame();
            // OnGUI runs once per frame, while Unity calls it at least twice, for layout and
            // repaint, plus once for each input event.
            foreach (var c in live)
            {
                if (Runs(c) && c.started) Send(c, "OnGUI");
            }
            EndOfFrame();
        }

        internal static void EndOfFrame()
        {
            while (pendingDestroy.Count > 0)
            {
                var obj = pendingDestroy[0];
                pendingDestroy.RemoveAt(0);
                DestroyNow(obj);
            }
        }

        internal static void Broadcast(string message, object arg)
        {
            foreach (var go in objects.ToArray())
            {
                if (!go.activeInHierarchy) continue;
                foreach (var c in go.components.ToArray())
                {
                    if (c is Behaviour && !c.destroyed) Send(c, message, arg, true);
                }
            }
        }

        internal static Object Instantiate(Object original)
        {
            if (original is Component comp)
            {
                var copy = (GameObject)Instantiate(comp.gameObject);
                return copy.components[comp.gameObject.components.IndexOf(comp)];
            }
            if (!(original is GameObject source))
            {
                // A plain Object is rebuilt through its parameterless constructor with none of its
                // data copied, unlike Unity, which copies the serialized fields of assets such as
                // ScriptableObjects.
                var clone = (Object)Activator.CreateInstance(original.GetType(), true);
                clone.name = original.name + "(Clone)";
                return clone;
            }
            var map = new Dictionary<Object, Object>();
            var root = CloneTree(source, null, map);
            root.name = source.name + "(Clone)";
            foreach (var pair in map)
            {
                if (pair.Key is Component from && !(from is Transform))
                {
                    CopyFields(from, (Component)pair.Value, map);
                }
            }
            var before = new List<(GameObject, bool)>();
            Walk(root, g => before.Add((g, false)));
            ApplyActiveChanges(before);
            return root;
        }

        private static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name);
            map[source] = go;
            if (source.transform is RectTransform srt)
            {
                UseRectTransform(go);
                ((RectTransform)go.transform).sizeDelta = srt.sizeDelta;
            }
            go.transform.position = source.transform.position;
            go.transform.eulerAngles = source.transform.eulerAngles;
            map[source.transform] = go.transform;
            if (!source.activeSelf || parent == null)
            {
                // Stays asleep until the whole tree is built; Instantiate wakes it afterwards.
                go.active = false;
            }
            if (parent != null) go.transform.SetParent(parent);
            foreach (var c in source.components)
            {
                if (c is Transform) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.gameObject = go;
                go.components.Add(copy);
                map[c] = copy;
            }
            foreach (var child in source.transform.children)
            {
                CloneTree(child.gameObject, go.transform, map);
            }
            if (parent == null)
            {
                go.active = source.activeSelf;
            }
            return go;
        }

        /// <summary>Copies what the engine serializes: public and [SerializeField] fields.</summary>
        private static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            for (var t = from.GetType(); t != null && t != typeof(Component); t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsNotSerialized) continue;
                    if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    var value = f.GetValue(from);
                    // A dictionary or run-time listeners are not serialized: the copy keeps its own.
                    if (value != null && !f.FieldType.IsValueType && !(value is string || value is Object || value is IList)) continue;
                    f.SetValue(to, CopyValue(value, map));
                }
            }
            if (from is Behaviour fb) ((Behaviour)to).enabled = fb.enabled;
        }

        private static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o) return map.TryGetValue(o, out var mapped) ? mapped : o;
            if (value is Array array)
            {
                var copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++) copy.SetValue(CopyValue(copy.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (var item in list) copy.Add(CopyValue(item, map));
                return copy;
            }
            return value;
        }

        internal static void Reset()
        {
            foreach (var go in objects.ToArray())
            {
                if (go.transform.parent == null) DestroyNow(go);
            }
            objects.Clear();
            pendingDestroy.Clear();
            coroutines.Clear();
            timers.Clear();
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class ContextMenu : Attribute
    {
        public ContextMenu(string itemName)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute
    {
        /// <summary>
        /// min and max are dropped; Unity's RangeAttribute keeps them as fields that the inspector
        /// reads.
        /// </summary>
        public RangeAttribute(float min, float max)
        {
        }
    }
}
