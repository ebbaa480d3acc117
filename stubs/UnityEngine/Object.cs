// Stand-in for the Unity engine (plain, called members only): object model (Object, GameObject, Component, MonoBehaviour, Instantiate, Destroy, messages).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        static int nextId;
        readonly int id = ++nextId;
        internal bool destroyed;
        string _name = "";

        public virtual string name { get => _name; set => _name = value; }

        static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;
        public static bool operator ==(Object a, Object b) { bool an = IsNull(a), bn = IsNull(b); return an || bn ? an && bn : ReferenceEquals(a, b); }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => other is Object o ? this == o : other == null && destroyed;
        public override int GetHashCode() => id;
        public override string ToString() => name + " (" + GetType().FullName + ")";

        public static T Instantiate<T>(T original) where T : Object
        {
            var t = original is Component c ? c.transform : (original as GameObject)?.transform;
            return Engine.Clone(original, null, t == null ? null : t.position, t == null ? null : t.rotation);
        }
        public static T Instantiate<T>(T original, Transform parent) where T : Object => Engine.Clone(original, parent, null, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => Engine.Clone(original, null, position, rotation);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => Engine.Clone(original, parent, position, rotation);

        public static void Destroy(Object obj) => Destroy(obj, 0);
        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj)) return;
            Engine.pendingDestroy.Add((obj, Time.t + t));
        }
        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject.dontDestroy = true;
        }
        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var found = new List<T>();
            foreach (var go in Engine.objects.ToArray())
            {
                if (go.destroyed || !go.activeInHierarchy) continue;
                if (go is T g) found.Add(g);
                foreach (var c in go.components) if (c is T t && !c.destroyed) found.Add(t);
            }
            return found.ToArray();
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true, isAsset, dontDestroy;
        public Transform transform { get; internal set; }
        /// <summary>
        /// Any string is accepted as a tag here; Unity throws when a tag that is not defined in the
        /// project is assigned.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }

        public GameObject(string name) : this(name, new Type[0]) { }
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            transform = new Transform();
            Attach(transform);
            Engine.objects.Add(this);
            foreach (var t in components) AddComponent(t);
        }

        public GameObject gameObject => this;
        public bool activeSelf => active;
        public bool activeInHierarchy
        {
            get { for (var t = transform; t != null; t = t.parent) if (!t.gameObject.active) return false; return !destroyed; }
        }
        /// <summary>
        /// An undefined tag simply compares unequal here; Unity logs an error when CompareTag is
        /// given a tag that is not defined.
        /// </summary>
        public bool CompareTag(string t) => tag == t;

        public void SetActive(bool value)
        {
            if (active == value) return;
            active = value;
            Engine.ActivityChanged(this);
        }

        internal void Attach(Component c) { c.go = this; components.Add(c); }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        /// <summary>
        /// RequireComponent and DisallowMultipleComponent are ignored here, so no required
        /// components are added and a second copy is not refused; Unity honours both attributes in
        /// AddComponent.
        /// </summary>
        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type)) return type == typeof(RectTransform) ? Engine.EnsureRect(this) : transform;
            var c = (Component)Activator.CreateInstance(type, true);
            if (c.NeedsRect) Engine.EnsureRect(this);
            Attach(c);
            if (c is MonoBehaviour mb)
            {
                Engine.behaviours.Add(mb);
                if (activeInHierarchy) Engine.Wake(mb);
            }
            return c;
        }

        public T GetComponent<T>() { foreach (var c in components) if (c is T t && !c.destroyed) return t; return default; }
        public Component GetComponent(Type type) { foreach (var c in components) if (type.IsInstanceOfType(c) && !c.destroyed) return c; return null; }
        public T[] GetComponents<T>() => components.Where(c => !c.destroyed).OfType<T>().ToArray();
        public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var list = new List<T>();
            foreach (var go in Engine.Subtree(this))
                if (includeInactive || go.activeInHierarchy) list.AddRange(go.GetComponents<T>());
            return list.ToArray();
        }

        /// <summary>
        /// A message with no matching method on any component is silently dropped here; Unity's
        /// SendMessage by default requires a receiver and logs an error when none is found.
        /// </summary>
        public void SendMessage(string methodName, object value)
        {
            if (!activeInHierarchy) return;
            foreach (var mb in components.OfType<MonoBehaviour>().ToArray())
            {
                if (mb.destroyed) continue;
                var m = Engine.Method(mb.GetType(), methodName, value?.GetType(), true);
                if (m == null) continue;
                Engine.Invoke(mb, m, m.GetParameters().Length == 1 ? new[] { value } : null);
            }
        }

        /// <summary>
        /// The name must match exactly and is never read as a path; Unity's GameObject.Find also
        /// accepts a path with '/' separators through the hierarchy.
        /// </summary>
        public static GameObject Find(string name) => Engine.objects.FirstOrDefault(g => !g.destroyed && g.activeInHierarchy && g.name == name);
        public static GameObject FindWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();
        /// <summary>
        /// An undefined tag just finds nothing here; Unity throws when asked to find objects with a
        /// tag that is not defined.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.objects.Where(g => !g.destroyed && g.activeInHierarchy && g.tag == tag).ToArray();
    }

    public class Component : Object
    {
        internal GameObject go;
        public GameObject gameObject => go;
        public Transform transform => go?.transform;
        public override string name { get => go?.name; set { if (go != null) go.name = value; } }
        public string tag { get => go?.tag; set => go.tag = value; }
        public bool CompareTag(string t) => go.tag == t;
        public T GetComponent<T>() => go.GetComponent<T>();
        public T GetComponentInChildren<T>() => go.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>() => go.GetComponentsInChildren<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive) => go.GetComponentsInChildren<T>(includeInactive);
        public void SendMessage(string methodName, object value = null) => go.SendMessage(methodName, value);
        internal virtual bool NeedsRect => false;
        // After Instantiate copied the fields: undo what must not be shared with the original.
        internal virtual void Cloned() { }
    }

    public class Behaviour : Component
    {
        internal bool _enabled = true;
        public bool enabled
        {
            get => _enabled;
            set { if (_enabled == value) return; _enabled = value; if (this is MonoBehaviour mb) Engine.Refresh(mb); }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started, onEnabled;

        public static void print(object message) => Debug.Log(message);

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) return null;
            if (go == null || !go.activeInHierarchy || destroyed)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            return Scheduler.Start(this, routine);
        }
        public void StopCoroutine(IEnumerator routine) { if (routine != null) Scheduler.Stop(this, routine); }
        public void StopAllCoroutines() => Scheduler.StopAll(this);

        public void Invoke(string methodName, float time) => Scheduler.Invoke(this, methodName, time);
    }

    public class ScriptableObject : Object { }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public class SpaceAttribute : Attribute { public SpaceAttribute() { } public SpaceAttribute(float height) { } }
    [AttributeUsage(AttributeTargets.Field)] public class MultilineAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class CreateAssetMenuAttribute : Attribute { public string fileName, menuName; public int order; }
    [AttributeUsage(AttributeTargets.Method)] public sealed class ContextMenu : Attribute { public ContextMenu(string itemName) { } }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)] public sealed class RequireComponent : Attribute { public RequireComponent(Type type) { } }
    [AttributeUsage(AttributeTargets.Class)] public sealed class DisallowMultipleComponent : Attribute { }

    // The engine's bookkeeping: the scene's objects, the messages, activation, destruction and copies.
    internal static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();      // scene objects, creation order (no assets)
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>(); // creation order (no assets)
        internal static readonly List<(Object obj, double due)> pendingDestroy = new List<(Object, double)>();
        internal static bool building, inFrame;

        static readonly Dictionary<(Type, string, Type), MethodInfo> methods = new Dictionary<(Type, string, Type), MethodInfo>();
        const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        // The method on the most derived type that declares it: with no parameter, or (withArg) one taking argType first.
        internal static MethodInfo Method(Type type, string name, Type argType = null, bool withArg = false)
        {
            var key = (type, name, withArg ? argType ?? typeof(object) : null);
            if (methods.TryGetValue(key, out var m)) return m;
            for (var t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                MethodInfo none = null, one = null;
                foreach (var x in t.GetMethods(Declared))
                {
                    if (x.Name != name || x.IsGenericMethod) continue;
                    var ps = x.GetParameters();
                    if (ps.Length == 0) none = x;
                    else if (withArg && ps.Length == 1 && (argType == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsAssignableFrom(argType))) one = x;
                }
                m = one ?? none;
            }
            return methods[key] = m;
        }

        internal static void Invoke(MonoBehaviour b, MethodInfo m, object[] args)
        {
            try
            {
                if (m.Invoke(b, args) is IEnumerator e && !b.destroyed && b.go.activeInHierarchy) Scheduler.Start(b, e);
            }
            catch (TargetInvocationException ex) { LogException(ex.InnerException ?? ex); }
        }

        internal static void Call(MonoBehaviour b, string message)
        {
            var m = Method(b.GetType(), message);
            if (m != null) Invoke(b, m, null);
        }

        internal static void LogException(Exception e) => Host.Write("Exception: " + e.GetType().Name + ": " + e.Message);

        static bool Quiet(MonoBehaviour b) => building || b.go == null || b.go.isAsset || b.destroyed;

        // Awake once the object is active, then OnEnable if enabled.
        internal static void Wake(MonoBehaviour b)
        {
            if (Quiet(b) || !b.go.activeInHierarchy) return;
            if (!b.awoken) { b.awoken = true; Call(b, "Awake"); }
            Refresh(b);
        }

        // OnEnable / OnDisable when the component's active-and-enabled state changed.
        internal static void Refresh(MonoBehaviour b)
        {
            if (Quiet(b) || !b.awoken) return;
            bool on = b._enabled && b.go.activeInHierarchy;
            if (on && !b.onEnabled) { b.onEnabled = true; Call(b, "OnEnable"); }
            else if (!on && b.onEnabled) { b.onEnabled = false; Call(b, "OnDisable"); }
        }

        internal static void ActivityChanged(GameObject go)
        {
            if (building || go.isAsset) return;
            foreach (var g in Subtree(go))
                foreach (var mb in g.components.OfType<MonoBehaviour>().ToArray())
                {
                    if (g.activeInHierarchy) Wake(mb);
                    else { Refresh(mb); Scheduler.StopAll(mb); }
                }
        }

        internal static List<GameObject> Subtree(GameObject root)
        {
            var list = new List<GameObject>();
            void Walk(Transform t) { list.Add(t.gameObject); foreach (var c in t.children.ToArray()) Walk(c); }
            Walk(root.transform);
            return list;
        }

        internal static RectTransform EnsureRect(GameObject go)
        {
            if (go.transform is RectTransform r) return r;
            var old = go.transform;
            var rt = new RectTransform { localPosition = old.localPosition, localRotation = old.localRotation, localScale = old.localScale };
            rt.go = go;
            go.components[go.components.IndexOf(old)] = rt;
            go.transform = rt;
            rt.parent_ = old.parent_;
            if (old.parent_ != null) old.parent_.children[old.parent_.children.IndexOf(old)] = rt;
            foreach (var c in old.children) { c.parent_ = rt; rt.children.Add(c); }
            old.destroyed = true;
            return rt;
        }

        // Destruction now: OnDisable, OnDestroy, then the objects count as null.
        internal static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            // A Transform falls through to the last branch and is only marked destroyed, leaving
            // its GameObject in place; Unity refuses to destroy a Transform and logs an error
            // instead.
            if (obj is GameObject go)
            {
                var all = Subtree(go);
                foreach (var g in all) foreach (var mb in g.components.OfType<MonoBehaviour>().ToArray()) if (mb.onEnabled && !Quiet(mb)) { mb.onEnabled = false; Call(mb, "OnDisable"); }
                foreach (var g in all) foreach (var mb in g.components.OfType<MonoBehaviour>().ToArray()) if (mb.awoken && !Quiet(mb)) Call(mb, "OnDestroy");
                go.transform.parent_?.children.Remove(go.transform);
                go.transform.parent_ = null;
                foreach (var g in all)
                {
                    foreach (var c in g.components) Forget(c);
                    g.destroyed = true;
                    objects.Remove(g);
                }
            }
            else if (obj is Component c && !(c is Transform))
            {
                if (c is MonoBehaviour mb && !Quiet(mb))
                {
                    if (mb.onEnabled) { mb.onEnabled = false; Call(mb, "OnDisable"); }
                    if (mb.awoken) Call(mb, "OnDestroy");
                }
                c.go?.components.Remove(c);
                Forget(c);
            }
            else obj.destroyed = true;
        }

        static void Forget(Component c)
        {
            c.destroyed = true;
            if (c is MonoBehaviour mb) { behaviours.Remove(mb); Scheduler.StopAll(mb); Scheduler.CancelInvoke(mb, null); }
        }

        internal static void MarkAsset(GameObject root)
        {
            foreach (var g in Subtree(root))
            {
                g.isAsset = true;
                objects.Remove(g);
                foreach (var mb in g.components.OfType<MonoBehaviour>()) { behaviours.Remove(mb); Scheduler.StopAll(mb); Scheduler.CancelInvoke(mb, null); }
            }
        }

        // ---- Instantiate ----
        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

        /// <summary>
        /// Instantiate copies every instance field gathered here, private and non-serialized ones
        /// included; Unity copies only serialized fields and leaves the others at their initializer
        /// values.
        /// </summary>
        static FieldInfo[] Fields(Type type)
        {
            if (fieldCache.TryGetValue(type, out var f)) return f;
            var list = new List<FieldInfo>();
            for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component)
                 && t != typeof(Transform) && t != typeof(Object) && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
                list.AddRange(t.GetFields(Declared));
            return fieldCache[type] = list.ToArray();
        }

        internal static T Clone<T>(T original, Transform parent, Vector3? position, Quaternion? rotation) where T : Object
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            if (original is ScriptableObject so)
            {
                var copy = (Object)Activator.CreateInstance(so.GetType(), true);
                CopyFields(so, copy, map);
                copy.name = so.name + "(Clone)";
                return (T)copy;
            }
            var srcRoot = original is Component oc ? oc.gameObject : original as GameObject;
            // Only ScriptableObjects, GameObjects and components can be cloned here, anything else
            // throws; Unity's Instantiate also clones other assets such as materials or meshes.
            if (srcRoot == null) throw new ArgumentException("Instantiate of " + original.GetType().Name + " is not supported.");
            var pairs = new List<(Component src, Component dst)>();
            GameObject Copy(GameObject s, Transform p)
            {
                var c = new GameObject(s.name) { tag = s.tag, layer = s.layer };
                c.active = s.active;
                map[s] = c;
                if (s.transform is RectTransform) EnsureRect(c);
                var t = c.transform;
                t.localPosition = s.transform.localPosition; t.localRotation = s.transform.localRotation; t.localScale = s.transform.localScale;
                if (p != null) { t.parent_ = p; p.children.Add(t); }
                map[s.transform] = t;
                pairs.Add((s.transform, t));
                foreach (var sc in s.components)
                {
                    if (sc is Transform || sc.destroyed) continue;
                    var dc = (Component)Activator.CreateInstance(sc.GetType(), true);
                    c.Attach(dc);
                    if (sc is Behaviour sb) ((Behaviour)dc)._enabled = sb._enabled;
                    map[sc] = dc;
                    pairs.Add((sc, dc));
                }
                foreach (var ch in s.transform.children.ToArray()) Copy(ch.gameObject, t);
                return c;
            }
            var root = Copy(srcRoot, null);
            root.name = srcRoot.name + "(Clone)";
            foreach (var (s, d) in pairs) { CopyFields(s, d, map); d.Cloned(); if (d is MonoBehaviour mb) behaviours.Add(mb); }
            var rt = root.transform;
            if (parent != null) { rt.parent_ = parent; parent.children.Add(rt); }
            if (position.HasValue) rt.position = position.Value;
            if (rotation.HasValue) rt.rotation = rotation.Value;
            if (!building && root.activeInHierarchy)
                foreach (var (_, d) in pairs) if (d is MonoBehaviour mb && mb.go.activeInHierarchy) Wake(mb);
            return (T)map[original];
        }

        static void CopyFields(object src, object dst, Dictionary<object, object> map)
        {
            foreach (var f in Fields(src.GetType())) f.SetValue(dst, Remap(f.GetValue(src), map));
        }

        static object Remap(object v, Dictionary<object, object> map)
        {
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            var type = v.GetType();
            if (type.IsPrimitive || type.IsEnum || v is string || v is Delegate) return v;
            if (v is Array a)
            {
                var copy = (Array)a.Clone();
                if (!type.GetElementType().IsPrimitive) for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(a.GetValue(i), map), i);
                return copy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (var item in (IList)v) list.Add(Remap(item, map));
                return list;
            }
            // The game's own serializable structs and classes are copied field by field.
            bool own = type.Assembly != typeof(object).Assembly && type.Assembly != typeof(Object).Assembly;
            if (own && (type.IsValueType || type.IsDefined(typeof(SerializableAttribute), false)))
            {
                if (map.TryGetValue(v, out var done)) return done;
                var copy = type.IsValueType ? Activator.CreateInstance(type) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
                if (!type.IsValueType) map[v] = copy;
                foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)) f.SetValue(copy, Remap(f.GetValue(v), map));
                return copy;
            }
            return v;
        }
    }
}
