// Stands in for the Unity engine's object model: Object, GameObject, Component, Behaviour, MonoBehaviour, Transform,
// their lifecycle calls (Awake, OnEnable, OnDisable, Start, OnDestroy), Destroy with fake null, Instantiate, SendMessage
// and coroutines. Frames are run by EngineHost.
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
        internal bool destroyed;
        string objName;
        public virtual string name { get { return objName; } set { objName = value; } }

        static bool Dead(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
        public static bool operator ==(Object a, Object b) { return Dead(a) || Dead(b) ? Dead(a) && Dead(b) : ReferenceEquals(a, b); }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !Dead(o); }
        public override bool Equals(object o) { return (o == null || o is Object) && this == (o as Object); }
        public override int GetHashCode() { return RuntimeHelpers.GetHashCode(this); }

        public static void Destroy(Object obj) { if (obj != null) EngineHost.pendingDestroy.Add(obj); }
        public static void DestroyImmediate(Object obj) { Life.Kill(obj); }
        /// <summary>
        /// Does nothing here; Unity moves the object into a scene that survives scene loads.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) { }

        public static T Instantiate<T>(T original, Transform parent = null) where T : Object { return (T)Clone(original, parent, null, null); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object { return (T)Clone(original, parent, position, rotation); }

        public static Object FindObjectOfType(Type type)
        {
            foreach (GameObject go in EngineHost.AllObjects)
                if (go.activeInHierarchy && go.GetComponent(type) is Component c) return c;
            return null;
        }

        // Deep copy: the hierarchy, its components and their field values; references into the copied hierarchy are
        // remapped. The copy gets Awake/OnEnable once it is in place.
        static Object Clone(Object original, Transform parent, Vector3? position, Quaternion? rotation)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            if (!(original is GameObject) && !(original is Component))
            {
                // A shallow copy: list and array fields stay shared with the original, whereas
                // Unity's Instantiate copies the serialized data, so its copy owns them.
                Object o = (Object)original.MemberwiseClone();
                o.name = original.name + "(Clone)";
                return o;
            }
            GameObject src = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject copy = Life.CopyTree(src, map);
            foreach (var pair in map.ToArray())
                if (pair.Key is Component c && !(c is Transform)) Life.CopyFields(c, pair.Value, map);
            copy.name = src.name + "(Clone)";
            if (parent == null && position == null) { copy.transform.localPosition = src.transform.position; copy.transform.localScale = src.transform.lossyScale; }
            if (parent != null) copy.transform.SetParent(parent, false);
            if (position != null) { copy.transform.position = position.Value; copy.transform.localRotation = rotation.Value; }
            foreach (GameObject go in Life.Tree(copy))
            {
                go.asset = false;
                EngineHost.objects.Add(go);
                EngineHost.behaviours.AddRange(go.components.OfType<MonoBehaviour>());
            }
            Life.Refresh(copy);
            return (Object)map[original];
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool asset;   // part of a prefab asset (or a copy under construction): no lifecycle, not in the scene
        public Transform transform { get; }
        public bool activeSelf { get; private set; } = true;
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }
        public bool isStatic { get; set; }

        public GameObject(string name = "New Game Object") : this(name, false) { }
        internal GameObject(string name, bool asset)
        {
            this.name = name;
            this.asset = asset;
            transform = new Transform();
            transform.gameObject = this;
            components.Add(transform);
            if (!asset) EngineHost.objects.Add(this);
        }

        public bool activeInHierarchy
        {
            get { return !asset && !destroyed && activeSelf && (transform.parentT == null || transform.parentT.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (activeSelf == value) return;
            activeSelf = value;
            Life.Refresh(this);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type componentType)
        {
            var c = (Component)Activator.CreateInstance(componentType, true);
            c.gameObject = this;
            components.Add(c);
            if (!asset)
            {
                if (c is MonoBehaviour mb) EngineHost.behaviours.Add(mb);
                Life.Refresh(this);
            }
            return c;
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components) if (!c.destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }
        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public T[] GetComponents<T>() { return components.Where(c => !c.destroyed).OfType<T>().ToArray(); }
        public T GetComponentInChildren<T>()
        {
            var found = new List<T>();
            Collect(this, found);
            return found.FirstOrDefault();
        }
        static void Collect<T>(GameObject go, List<T> found)
        {
            if (!go.activeInHierarchy) return;
            found.AddRange(go.GetComponents<T>());
            foreach (Transform child in go.transform.children) Collect(child.gameObject, found);
        }

        public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            if (activeInHierarchy)
                foreach (MonoBehaviour mb in components.OfType<MonoBehaviour>().ToArray())
                {
                    MethodInfo m = Life.FindMessage(mb.GetType(), methodName, value != null);
                    if (m == null || mb.destroyed) continue;
                    received = true;
                    Life.Invoke(mb, m, m.GetParameters().Length == 0 ? null : new[] { value });
                }
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        // By name ("Btn") or path ("A/B", "/Root/B"): the first active scene object in hierarchy order.
        public static GameObject Find(string name)
        {
            bool absolute = name.StartsWith("/");
            string[] parts = name.Trim('/').Split('/');
            foreach (GameObject go in EngineHost.AllObjects)
            {
                if (!go.activeInHierarchy) continue;
                Transform t = go.transform;
                int i = parts.Length - 1;
                while (i >= 0 && t != null && t.name == parts[i]) { t = t.parent; i--; }
                if (i < 0 && (!absolute || t == null)) return go;
            }
            return null;
        }
    }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;
        public bool enabled
        {
            get { return isEnabled; }
            set { if (isEnabled == value) return; isEnabled = value; if (gameObject != null) Life.Refresh(gameObject); }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, enabledState, started;   // enabledState: OnEnable ran and OnDisable has not since
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();

        public Coroutine StartCoroutine(IEnumerator routine) { return Run(routine, null); }
        public Coroutine StartCoroutine(string methodName, object value = null)
        {
            MethodInfo m = Life.FindMessage(GetType(), methodName, value != null);
            if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            if (!Startable()) return null;
            var routine = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value });
            return Run(routine, methodName);
        }
        bool Startable()
        {
            if (gameObject.activeInHierarchy) return true;
            Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
            return false;
        }
        Coroutine Run(IEnumerator routine, string methodName)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (methodName == null && !Startable()) return null;
            var co = new Coroutine { routine = routine, owner = this, methodName = methodName };
            coroutines.Add(co);
            EngineHost.coroutines.Add(co);
            Life.Advance(co);
            return co;
        }
        public void StopCoroutine(string methodName) { foreach (Coroutine co in coroutines.ToArray()) if (co.methodName == methodName) Life.Finish(co); }
        public void StopAllCoroutines() { foreach (Coroutine co in coroutines.ToArray()) Life.Finish(co); }
    }

    public sealed class WaitForEndOfFrame { }
    public sealed class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public sealed class Coroutine
    {
        internal IEnumerator routine;
        internal MonoBehaviour owner;
        internal string methodName;
        internal bool done;
        internal object wait;
        internal int readyFrame;
        internal double readyTime;
    }

    // Transforms carry translation and scale; rotation is not kept.
    public class Transform : Component
    {
        internal Transform parentT;
        internal readonly List<Transform> children = new List<Transform>();
        internal Transform() { }

        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = Vector3.one;
        public Quaternion localRotation { get; set; }

        public Vector3 position
        {
            get { return parentT == null ? localPosition : parentT.TransformPoint(localPosition); }
            set { localPosition = parentT == null ? value : parentT.InverseTransformPoint(value); }
        }
        public Vector3 lossyScale { get { return parentT == null ? localScale : Vector3.Scale(parentT.lossyScale, localScale); } }
        public Matrix4x4 localToWorldMatrix { get { return Matrix4x4.TRS(position, localRotation, lossyScale); } }
        public Vector3 TransformPoint(Vector3 p) { return position + Vector3.Scale(lossyScale, p); }
        public Vector3 InverseTransformPoint(Vector3 p) { return Life.Divide(p - position, lossyScale); }

        public Transform parent { get { return parentT; } set { SetParent(value, true); } }
        public void SetParent(Transform p, bool worldPositionStays = true)
        {
            if (ReferenceEquals(p, parentT)) return;
            for (Transform t = p; t != null; t = t.parentT) if (t == this) return;
            Vector3 wp = position, ws = lossyScale;
            if (parentT != null) parentT.children.Remove(this);
            parentT = p;
            if (p != null) p.children.Add(this);
            if (worldPositionStays)
            {
                position = wp;
                localScale = p == null ? ws : Life.Divide(ws, p.lossyScale);
            }
            Life.Refresh(gameObject);
        }

        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }
        // Children of the same name are each tried for the rest of the path.
        public Transform Find(string path) { return Find(this, path.Split('/'), 0); }
        static Transform Find(Transform t, string[] parts, int i)
        {
            if (i == parts.Length) return t;
            foreach (Transform c in t.children)
                if (c.name == parts[i] && Find(c, parts, i + 1) is Transform found) return found;
            return null;
        }
    }

    // Lifecycle and copying helpers shared by the classes above and EngineHost.
    static class Life
    {
        const BindingFlags Any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        internal static Vector3 Divide(Vector3 a, Vector3 b)
        {
            return new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);
        }

        internal static IEnumerable<GameObject> Tree(GameObject go)
        {
            yield return go;
            foreach (Transform child in go.transform.children.ToArray())
                foreach (GameObject g in Tree(child.gameObject)) yield return g;
        }

        // A parameterless lifecycle method (Awake, Update, ...) declared anywhere below MonoBehaviour.
        static MethodInfo Find(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo m)) return m;
            for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                m = t.GetMethod(name, Any, null, Type.EmptyTypes, null);
            return methods[(type, name)] = m;
        }

        internal static MethodInfo FindMessage(Type type, string name, bool withArgument)
        {
            var found = new List<MethodInfo>();
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                found.AddRange(t.GetMethods(Any).Where(m => m.Name == name && m.GetParameters().Length <= 1));
            return found.FirstOrDefault(m => m.GetParameters().Length == (withArgument ? 1 : 0)) ?? found.FirstOrDefault();
        }

        internal static object Call(MonoBehaviour mb, string name)
        {
            MethodInfo m = Find(mb.GetType(), name);
            return m == null ? null : Invoke(mb, m, null);
        }

        internal static object Invoke(object target, MethodInfo m, object[] args)
        {
            try { return m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null); }
            catch (Exception e) { Debug.LogException(e); return null; }
        }

        // Brings every MonoBehaviour under go in line with its active-in-hierarchy and enabled state.
        internal static void Refresh(GameObject go)
        {
            if (go.asset || go.destroyed) return;
            foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToArray())
            {
                if (mb.destroyed) continue;
                if (go.activeInHierarchy && !mb.awoken)
                {
                    mb.awoken = true;
                    Call(mb, "Awake");
                    if (mb.destroyed) continue;
                }
                bool want = go.activeInHierarchy && mb.enabled && mb.awoken;
                if (!go.activeInHierarchy) mb.StopAllCoroutines();
                if (want == mb.enabledState) continue;
                mb.enabledState = want;
                Call(mb, want ? "OnEnable" : "OnDisable");
            }
            foreach (Transform child in go.transform.children.ToArray()) Refresh(child.gameObject);
        }

        internal static void Kill(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.destroyed) return;
            if (obj is Transform) { Debug.LogError("Destroying the transform component is not allowed."); return; }
            var dying = obj is GameObject go ? Tree(go).ToList() : new List<GameObject>();
            var parts = obj is Component single ? new List<Component> { single } : dying.SelectMany(g => g.components).ToList();
            foreach (MonoBehaviour mb in parts.OfType<MonoBehaviour>())
                if (mb.enabledState) { mb.enabledState = false; Call(mb, "OnDisable"); }
            foreach (MonoBehaviour mb in parts.OfType<MonoBehaviour>())
                if (mb.awoken && !mb.destroyed) Call(mb, "OnDestroy");
            foreach (Component c in parts)
            {
                c.destroyed = true;
                if (c is MonoBehaviour mb) { mb.StopAllCoroutines(); EngineHost.behaviours.Remove(mb); }
                if (obj is Component) c.gameObject.components.Remove(c);
            }
            foreach (GameObject g in dying) { g.destroyed = true; EngineHost.objects.Remove(g); }
            if (obj is GameObject root && root.transform.parentT != null) root.transform.parentT.children.Remove(root.transform);
            obj.destroyed = true;
        }

        internal static void Advance(Coroutine co)
        {
            bool more;
            try { more = co.routine.MoveNext(); }
            catch (Exception e) { Debug.LogException(e); more = false; }
            if (co.done) return;
            if (!more)
            {
                Finish(co);   // whoever waits on this one goes on at once
                foreach (Coroutine waiter in EngineHost.coroutines.ToArray())
                    if (waiter.wait == co && !waiter.done && waiter.owner.gameObject.activeInHierarchy) Advance(waiter);
                return;
            }
            // Any other yielded value, a bare IEnumerator included, only waits one frame; Unity
            // runs a yielded IEnumerator as a nested coroutine and waits for it to end.
            co.wait = co.routine.Current;
            co.readyFrame = EngineHost.frame + 1;
            if (co.wait is WaitForSeconds w) co.readyTime = EngineHost.time + w.seconds;
        }

        internal static bool Ready(Coroutine co)
        {
            if (co.done || co.wait is WaitForEndOfFrame || !co.owner.gameObject.activeInHierarchy) return false;
            if (EngineHost.frame < co.readyFrame) return false;
            if (co.wait is WaitForSeconds && EngineHost.time + 1e-6 < co.readyTime) return false;
            return !(co.wait is Coroutine inner) || inner.done;
        }

        internal static void Finish(Coroutine co)
        {
            co.done = true;
            co.owner.coroutines.Remove(co);
            EngineHost.coroutines.Remove(co);
        }

        // Copies the hierarchy and creates its components (fresh instances, no lifecycle yet).
        internal static GameObject CopyTree(GameObject src, Dictionary<object, object> map)
        {
            var go = new GameObject(src.name, true) { tag = src.tag, layer = src.layer, isStatic = src.isStatic };
            if (!src.activeSelf) go.SetActive(false);
            map[src] = go;
            map[src.transform] = go.transform;
            go.transform.localPosition = src.transform.localPosition;
            go.transform.localRotation = src.transform.localRotation;
            go.transform.localScale = src.transform.localScale;
            foreach (Component c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.gameObject = go;
                go.components.Add(copy);
                map[c] = copy;
            }
            foreach (Transform child in src.transform.children)
            {
                GameObject childCopy = CopyTree(child.gameObject, map);
                childCopy.transform.parentT = go.transform;
                go.transform.children.Add(childCopy.transform);
            }
            return go;
        }

        // Field values below Component (plus Behaviour.enabled): values, strings, delegates, engine objects (remapped
        // into the copy), arrays and Lists of them, and [Serializable] classes are copied; other fields keep the fresh
        // instance's own value.
        internal static void CopyFields(Component src, object dst, Dictionary<object, object> map)
        {
            if (src is Behaviour b) ((Behaviour)dst).enabled = b.enabled;
            // Private fields without [SerializeField] are copied too; Unity's Instantiate copies
            // only serialized fields and leaves the others at the fresh instance's initial values.
            for (Type t = src.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(Any))
                {
                    object v = f.GetValue(src);
                    // A null field stays null in the copy; Unity's serializer has no null for a
                    // plain [Serializable] class field and gives the copy a new instance.
                    if (v == null || Copyable(v.GetType())) f.SetValue(dst, CloneValue(v, map));
                }
        }

        static bool Copyable(Type t)
        {
            // Any struct and any delegate counts as copyable here, while Unity's serializer skips
            // delegates and user structs lacking [Serializable].
            return t.IsValueType || t == typeof(string) || typeof(Delegate).IsAssignableFrom(t) || typeof(Object).IsAssignableFrom(t)
                || t.IsArray || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
                || (t.IsDefined(typeof(SerializableAttribute), false) && !(t.Namespace ?? "").StartsWith("System"));
        }

        static object CloneValue(object v, Dictionary<object, object> map)
        {
            if (v == null) return null;
            Type t = v.GetType();
            if (v is Object o) return map.TryGetValue(o, out object m) ? m : o;
            if (t.IsValueType || v is string || v is Delegate || !Copyable(t)) return v;
            // Two fields holding the same object still share one copy through map; Unity's default
            // serializer stores each as its own value, so its copy gets separate instances.
            if (map.TryGetValue(v, out object done)) return done;
            if (v is Array a)
            {
                Array r = Array.CreateInstance(t.GetElementType(), a.Length);
                map[v] = r;
                for (int i = 0; i < a.Length; i++) r.SetValue(CloneValue(a.GetValue(i), map), i);
                return r;
            }
            if (v is IList list)
            {
                var r = (IList)Activator.CreateInstance(t);
                map[v] = r;
                foreach (object e in list) r.Add(CloneValue(e, map));
                return r;
            }
            object copy = RuntimeHelpers.GetUninitializedObject(t);
            map[v] = copy;
            for (Type bt = t; bt != null; bt = bt.BaseType)
                foreach (FieldInfo f in bt.GetFields(Any)) f.SetValue(copy, CloneValue(f.GetValue(v), map));
            return copy;
        }
    }
}
