// Stand-in for the Unity engine: the player loop (EngineHost), coroutines, Time and Debug.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    public class YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal object wait;
        internal double until;
        internal int frame;
        internal bool done;
    }

    public static class Time
    {
        public static float time { get { return (float)EngineHost.time; } }
        public static float deltaTime { get; internal set; }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogWarning(object message) { Console.WriteLine("WARNING: " + message); }
        public static void LogError(object message) { Console.WriteLine("ERROR: " + message); }
    }

    // The host's side of the engine: scene loading, the frame loop, screen/platform/touch, and the screen dump.
    public static class EngineHost
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        private static readonly List<KeyValuePair<Object, double>> destroys = new List<KeyValuePair<Object, double>>();
        private static readonly List<string> sounds = new List<string>();
        private static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        internal static double time;
        internal static int frame;
        private static bool loading;

        internal class Invocation { public MonoBehaviour owner; public string name; public double due; public float rate; }

        public static RuntimePlatform Platform = RuntimePlatform.WindowsPlayer;
        public static bool QuitRequested;
        // Toward the eye of the table's camera (above the table, in front of player 0): a tile's face shows when it turns this way.
        public static Vector3 Viewer = new Vector3(0, 1, -1);
        public static string ResourcesPath = Path.Combine(AppContext.BaseDirectory, "Resources");

        public static void SetScreen(int width, int height) { Screen.width = width; Screen.height = height; }
        public static void SetTouch(Vector2 screenPos)
        {
            Input.touchList = new[] { new Touch { position = screenPos } };
        }
        public static void ClearTouch() { Input.touchList = new Touch[0]; }

        // Between BeginScene and EndScene, components get no Awake; EndScene wakes those on active objects.
        public static void BeginScene() { loading = true; }
        public static void EndScene()
        {
            loading = false;
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (!mb.destroyed && !mb.awakened && mb.gameObject.activeInHierarchy) Wake(mb);
        }

        // A scene object or tree that is only a template (a prefab): not in the scene, never updated.
        public static GameObject Prefab(string name) { return Prefab(new GameObject(name)); }
        public static GameObject Prefab(GameObject go)
        {
            go.transform.parent = null;
            go.isAsset = true;
            Refresh(go);
            return go;
        }

        public static IEnumerable<GameObject> Roots
        {
            get { foreach (GameObject g in objects.ToArray()) if (!g.destroyed && !g.isAsset && g.transform.parentT == null) yield return g; }
        }

        public static void Reset()
        {
            foreach (GameObject g in objects.ToArray()) if (g.transform.parentT == null && !g.destroyed) DestroyNow(g);
            objects.Clear(); behaviours.Clear(); coroutines.Clear(); invokes.Clear(); destroys.Clear(); sounds.Clear();
            time = 0; frame = 0; loading = false; QuitRequested = false; ClearTouch();
        }

        public static void Run(float seconds, float dt = 1f / 30f)
        {
            for (double end = time + seconds - 1e-6; time < end;) Step(dt);
        }

        public static void Step(float dt = 1f / 30f)
        {
            frame++;
            time += dt;
            Time.deltaTime = dt;
            for (bool again = true; again;)
            {
                again = false;
                foreach (MonoBehaviour mb in behaviours.ToArray())
                    if (!mb.started && mb.awakened && !mb.destroyed && mb.isActiveAndEnabled) { mb.started = true; again = true; Call(mb, "Start"); }
            }
            behaviours.RemoveAll(b => b.destroyed);
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (mb.started && !mb.destroyed && mb.isActiveAndEnabled) Call(mb, "Update");
            invokes.Sort((a, b) => a.due.CompareTo(b.due));
            foreach (Invocation inv in invokes.ToArray())
            {
                if (inv.due > time + 1e-5 || !invokes.Contains(inv)) continue;
                if (inv.rate > 0) inv.due += inv.rate; else invokes.Remove(inv);
                if (inv.owner.destroyed) { invokes.Remove(inv); continue; }
                MethodInfo m = Method(inv.owner.GetType(), inv.name);
                if (m == null) Debug.LogError("Trying to Invoke method: " + inv.owner.GetType().Name + "." + inv.name + " couldn't be called.");
                else Invoke(inv.owner, m, null);
            }
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done || co.frame >= frame) continue;
                if (co.wait is WaitForSeconds && time < co.until - 1e-5) continue;
                if (co.wait is WWW w && !w.isDone) continue;
                if (co.wait is Coroutine c && !c.done) continue;
                Resume(co);
            }
            coroutines.RemoveAll(c => c.done);
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (mb.started && !mb.destroyed && mb.isActiveAndEnabled) Call(mb, "LateUpdate");
            foreach (var d in destroys.ToArray())
                if (d.Value <= time + 1e-5) { destroys.Remove(d); if (!d.Key.destroyed) DestroyNow(d.Key); }
        }

        internal static void Resume(Coroutine co)
        {
            if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) { co.done = true; return; }
            bool more;
            try { more = co.routine.MoveNext(); }
            catch (Exception e) { Debug.LogError(e); more = false; }
            if (!more) { co.done = true; return; }
            object y = co.routine.Current;
            co.frame = frame;
            co.wait = y is IEnumerator ie ? co.owner.StartCoroutine(ie) : y;
            if (y is WaitForSeconds ws) co.until = time + ws.seconds;
        }

        internal static MethodInfo Method(Type type, string name)
        {
            string key = type.FullName + ":" + name;
            if (methods.TryGetValue(key, out MethodInfo m)) return m;
            for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
            return methods[key] = m;
        }

        internal static void Call(MonoBehaviour mb, string name)
        {
            MethodInfo m = Method(mb.GetType(), name);
            if (m == null) return;
            object r = Invoke(mb, m, null);
            // Any message method called this way that returns an IEnumerator is run as a
            // coroutine, including Awake, Update and LateUpdate. Unity starts Start as a coroutine
            // this way, but it does not accept Update or LateUpdate as coroutines.
            if (r is IEnumerator e) mb.StartCoroutine(e);
        }

        internal static object Invoke(Component c, MethodInfo m, object[] args)
        {
            try { return m.Invoke(c, BindingFlags.DoNotWrapExceptions, null, args, null); }
            catch (Exception e) { Debug.LogError(e); return null; }
        }

        internal static void Wake(MonoBehaviour mb)
        {
            if (loading || mb.destroyed) return;
            if (!mb.awakened) { mb.awakened = true; Call(mb, "Awake"); }
            if (mb.enabled && !mb.destroyed && mb.gameObject.activeInHierarchy) Call(mb, "OnEnable");
        }

        // Depth first, parent before children.
        internal static List<GameObject> Subtree(GameObject root, List<GameObject> r = null)
        {
            r = r ?? new List<GameObject>();
            r.Add(root);
            foreach (Transform c in root.transform.children) Subtree(c.gameObject, r);
            return r;
        }

        // Fires Awake/OnEnable or OnDisable (and stops coroutines) where the active state of the subtree changed.
        internal static void Refresh(GameObject root)
        {
            foreach (GameObject g in Subtree(root))
            {
                bool now = g.activeInHierarchy;
                if (now == g.wasActive) continue;
                g.wasActive = now;
                foreach (Component c in g.comps.ToArray())
                {
                    if (!(c is MonoBehaviour mb) || mb.destroyed || g.wasActive != now) continue;
                    if (now) Wake(mb);
                    else
                    {
                        foreach (Coroutine co in coroutines) if (co.owner == (object)mb) co.done = true;
                        if (mb.awakened && mb.enabled) Call(mb, "OnDisable");
                    }
                }
            }
        }

        internal static void QueueDestroy(Object o, float t) { destroys.Add(new KeyValuePair<Object, double>(o, time + t)); }

        internal static void DestroyNow(Object o)
        {
            if (o is Transform) { Debug.LogError("Destroying the transform component is not allowed."); return; }
            if (o is Component c)
            {
                if (c is MonoBehaviour mb) Gone(mb);
                c.destroyed = true;
                c.gameObject.comps.Remove(c);
                return;
            }
            if (!(o is GameObject go)) { o.destroyed = true; return; }
            List<GameObject> all = Subtree(go);
            foreach (GameObject g in all) foreach (Component k in g.comps.ToArray()) if (k is MonoBehaviour mb) Gone(mb);
            foreach (GameObject g in all) { g.destroyed = true; foreach (Component k in g.comps) k.destroyed = true; objects.Remove(g); }
            if (go.transform.parentT != null) go.transform.parentT.children.Remove(go.transform);
        }

        static void Gone(MonoBehaviour mb)
        {
            foreach (Coroutine co in coroutines) if (co.owner == (object)mb) co.done = true;
            invokes.RemoveAll(i => i.owner == (object)mb);
            if (mb.awakened && !mb.destroyed)
            {
                if (mb.enabled && mb.gameObject.wasActive) Call(mb, "OnDisable");
                Call(mb, "OnDestroy");
            }
        }

        internal static void Played(AudioSource src, AudioClip clip) { sounds.Add("sound: " + PathOf(src.gameObject) + " " + (clip == null ? "(none)" : clip.name)); }

        public static string PathOf(GameObject g) { return g.transform.parentT == null ? g.name : PathOf(g.transform.parentT.gameObject) + "/" + g.name; }

        // The renderer's stand-in: active objects that show something (or have such children), then the sounds played.
        public static void Dump(TextWriter w, GameObject root = null)
        {
            if (root != null) DumpNode(w, root, 0);
            else foreach (GameObject r in Roots) DumpNode(w, r, 0);
            foreach (string s in sounds) w.WriteLine(s);
            sounds.Clear();
        }

        static bool DumpNode(TextWriter w, GameObject g, int depth)
        {
            if (!g.activeInHierarchy) return false;
            string line = new string(' ', depth * 2) + g.name;
            bool shows = false;
            foreach (Component c in g.comps)
            {
                string d = c.HostDescribe();
                if (!string.IsNullOrEmpty(d)) { line += "  " + d; shows = true; }
            }
            var sub = new StringWriter();
            foreach (Transform c in g.transform.children.ToArray()) shows |= DumpNode(sub, c.gameObject, depth + 1);
            if (!shows) return false;
            w.WriteLine(line);
            w.Write(sub.ToString());
            return true;
        }
    }
}
