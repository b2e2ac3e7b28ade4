// Stand-in for the Unity engine: Object, GameObject, Component, Behaviour, MonoBehaviour and Instantiate/Destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }

    public class Object
    {
        private string m_name = "";
        internal bool destroyed;

        public virtual string name { get { return m_name; } set { m_name = value; } }

        public static bool operator ==(Object x, Object y)
        {
            bool xn = (object)x == null || x.destroyed, yn = (object)y == null || y.destroyed;
            if (xn || yn) return xn && yn;
            return ReferenceEquals(x, y);
        }
        public static bool operator !=(Object x, Object y) { return !(x == y); }
        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        public static Object Instantiate(Object original)
        {
            if (original is Component c) return Clone.Tree(c.gameObject, c.transform.position, c.transform.rotation, c);
            if (original is GameObject g) return Clone.Tree(g, g.transform.position, g.transform.rotation, null);
            return Clone.Plain(original);
        }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            if (original is Component c) return Clone.Tree(c.gameObject, position, rotation, c);
            if (original is GameObject g) return Clone.Tree(g, position, rotation, null);
            return Clone.Plain(original);
        }
        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t) { if (obj != null) EngineHost.QueueDestroy(obj, t); }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> comps = new List<Component>();
        internal bool activeSelfFlag = true, wasActive = true, isAsset;
        private readonly Transform m_transform;
        /// <summary>
        /// Any int is accepted here. Unity only allows layers 0 to 31 and reports an error for
        /// other values.
        /// </summary>
        public int layer;
        /// <summary>
        /// Any string can be set as the tag here. Unity reports an error when the tag is not
        /// defined in the project's tag list.
        /// </summary>
        public string tag = "Untagged";

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            EngineHost.objects.Add(this);
            m_transform = new Transform();
            Attach(m_transform);
            foreach (Type t in components) AddComponent(t);
        }

        public Transform transform { get { return m_transform; } }
        public bool activeSelf { get { return activeSelfFlag; } }
        public bool activeInHierarchy
        {
            get
            {
                if (destroyed || !activeSelfFlag) return false;
                Transform p = m_transform.parentT;
                return p == null ? !isAsset : p.gameObject.activeInHierarchy;
            }
        }
        // Unity 4's obsolete `active`: reads the hierarchy state, writes the object's own flag.
        public bool active { get { return activeInHierarchy; } set { SetActive(value); } }

        public void SetActive(bool value)
        {
            if (activeSelfFlag == value) return;
            activeSelfFlag = value;
            EngineHost.Refresh(this);
        }
        public void SetActiveRecursively(bool value)
        {
            foreach (GameObject g in EngineHost.Subtree(this)) g.activeSelfFlag = value;
            EngineHost.Refresh(this);
        }

        internal void Attach(Component c)
        {
            c.m_go = this;
            comps.Add(c);
            if (c is MonoBehaviour mb) EngineHost.behaviours.Add(mb);
        }
        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            if (wasActive && c is MonoBehaviour mb) EngineHost.Wake(mb);
            return c;
        }
        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component GetComponent(Type type)
        {
            foreach (Component c in comps) if (!c.destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }
        public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }
        public T[] GetComponents<T>() where T : Component
        {
            var r = new List<T>();
            foreach (Component c in comps) if (!c.destroyed && c is T t) r.Add(t);
            return r.ToArray();
        }
        public T GetComponentInChildren<T>() where T : Component
        {
            foreach (GameObject g in EngineHost.Subtree(this))
                if (g.activeInHierarchy) { T t = g.GetComponent<T>(); if (t != null) return t; }
            return null;
        }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) where T : Component
        {
            var r = new List<T>();
            foreach (GameObject g in EngineHost.Subtree(this))
                if (includeInactive || g.activeInHierarchy) r.AddRange(g.GetComponents<T>());
            return r.ToArray();
        }

        public Animation animation { get { return GetComponent<Animation>(); } }

        public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
        // Every MonoBehaviour on the object (disabled ones too), private methods too; not on inactive objects.
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            if (!activeInHierarchy) return;
            bool received = false;
            foreach (Component c in comps.ToArray())
            {
                if (c.destroyed || !(c is MonoBehaviour)) continue;
                MethodInfo m0 = null, m1 = null;
                for (Type t = c.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                    foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (m.Name != methodName) continue;
                        ParameterInfo[] ps = m.GetParameters();
                        if (ps.Length == 0 && m0 == null) m0 = m;
                        else if (ps.Length == 1 && m1 == null && (value == null || ps[0].ParameterType.IsInstanceOfType(value))) m1 = m;
                    }
                MethodInfo mi = value != null ? (m1 ?? m0) : (m0 ?? m1);
                if (mi == null) continue;
                received = true;
                object[] args = mi.GetParameters().Length == 0 ? null
                    : new[] { value ?? (mi.GetParameters()[0].ParameterType.IsValueType ? Activator.CreateInstance(mi.GetParameters()[0].ParameterType) : null) };
                EngineHost.Invoke(c, mi, args);
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver! (" + name + ")");
        }
    }

    public class Component : Object
    {
        internal GameObject m_go;
        public GameObject gameObject { get { return m_go; } }
        public Transform transform { get { return m_go.transform; } }
        public override string name { get { return m_go.name; } set { m_go.name = value; } }
        public string tag { get { return m_go.tag; } set { m_go.tag = value; } }
        public bool active { get { return m_go.active; } set { m_go.active = value; } }
        public Animation animation { get { return m_go.animation; } }

        public T GetComponent<T>() where T : Component { return m_go.GetComponent<T>(); }
        public T[] GetComponents<T>() where T : Component { return m_go.GetComponents<T>(); }
        public T GetComponentInChildren<T>() where T : Component { return m_go.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) where T : Component { return m_go.GetComponentsInChildren<T>(includeInactive); }

        // What the host's dump shows for this component (null: nothing).
        public virtual string HostDescribe() { return null; }
        // Called on a clone after Instantiate copied its fields (for per-instance engine data).
        internal virtual void AfterClone() { }
    }

    public class Behaviour : Component
    {
        private bool m_enabled = true;
        public bool enabled
        {
            get { return m_enabled; }
            set
            {
                if (m_enabled == value) return;
                m_enabled = value;
                if (this is MonoBehaviour mb && mb.awakened && gameObject.activeInHierarchy)
                    EngineHost.Call(mb, value ? "OnEnable" : "OnDisable");
            }
        }
        public bool isActiveAndEnabled { get { return m_enabled && gameObject.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awakened, started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = this, routine = routine };
            EngineHost.coroutines.Add(co);
            EngineHost.Resume(co);
            return co;
        }
        public void StopAllCoroutines() { foreach (Coroutine c in EngineHost.coroutines) if (c.owner == (object)this) c.done = true; }

        public void Invoke(string methodName, float time) { EngineHost.invokes.Add(new EngineHost.Invocation { owner = this, name = methodName, due = EngineHost.time + time, rate = -1 }); }
        public void InvokeRepeating(string methodName, float time, float repeatRate) { EngineHost.invokes.Add(new EngineHost.Invocation { owner = this, name = methodName, due = EngineHost.time + time, rate = repeatRate }); }
        public void CancelInvoke(string methodName) { EngineHost.invokes.RemoveAll(i => i.owner == (object)this && i.name == methodName); }
        public bool IsInvoking(string methodName) { return EngineHost.invokes.Exists(i => i.owner == (object)this && i.name == methodName); }
    }

    // Instantiate: copies a whole object tree; references into the copied tree are pointed at the copy.
    internal static class Clone
    {
        internal static Object Plain(Object o)
        {
            var c = (Object)typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(o, null);
            c.name = o.name + "(Clone)";
            return c;
        }

        internal static Object Tree(GameObject src, Vector3 pos, Quaternion rot, Component wanted)
        {
            var map = new Dictionary<Object, Object>();
            var pairs = new List<KeyValuePair<Component, Component>>();
            GameObject root = Copy(src, null, map, pairs);
            root.name = src.name + "(Clone)";
            root.transform.position = pos;
            root.transform.rotation = rot;
            foreach (var p in pairs) CopyFields(p.Key, p.Value, map);
            foreach (var p in pairs) p.Value.AfterClone();
            EngineHost.Refresh(root);
            return wanted != null ? (Object)map[wanted] : root;
        }

        static GameObject Copy(GameObject s, Transform parent, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            var g = new GameObject(s.name) { layer = s.layer, tag = s.tag, activeSelfFlag = s.activeSelfFlag, wasActive = false };
            map[s] = g;
            Transform t = g.transform, st = s.transform;
            map[st] = t;
            if (parent != null) { t.parentT = parent; parent.children.Add(t); }
            t.localPosition = st.localPosition; t.localRotation = st.localRotation; t.localScale = st.localScale;
            foreach (Component c in s.comps)
            {
                if (c is Transform || c.destroyed) continue;
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                g.Attach(n);
                map[c] = n;
                pairs.Add(new KeyValuePair<Component, Component>(c, n));
            }
            foreach (Transform ch in st.children.ToArray()) Copy(ch.gameObject, t, map, pairs);
            return g;
        }

        static object Remap(object v, Dictionary<Object, Object> map)
        {
            return v is Object o && map.TryGetValue(o, out Object n) ? n : v;
        }

        static void CopyFields(Component s, Component d, Dictionary<Object, Object> map)
        {
            if (s is Behaviour sb) ((Behaviour)d).enabled = sb.enabled;
            for (Type t = s.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    Type ft = f.FieldType;
                    object v = f.GetValue(s);
                    if (typeof(Delegate).IsAssignableFrom(ft) || f.IsInitOnly) continue;
                    if (v is Array a)
                    {
                        var na = (Array)a.Clone();
                        for (int i = 0; i < na.Length; i++) na.SetValue(Remap(na.GetValue(i), map), i);
                        v = na;
                    }
                    else if (v != null && ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>))
                    {
                        var nl = (IList)Activator.CreateInstance(ft);
                        foreach (object e in (IList)v) nl.Add(Remap(e, map));
                        v = nl;
                    }
                    else if (v is IEnumerable && !(v is string) && !(v is Object)) continue;
                    else v = Remap(v, map);
                    f.SetValue(d, v);
                }
        }
    }
}
