// Stand-in for the Unity engine: rendering, colliders, cameras, physics raycasts, input, animation, audio, screen and application.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        internal Renderer owner;
        public Texture mainTexture;
        public Vector2 mainTextureOffset;
        public Color color = Color.white;
        public Material() { }
        public Material(Material source)
        {
            name = source.name; mainTexture = source.mainTexture; mainTextureOffset = source.mainTextureOffset;
            color = source.color;
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material sharedMaterial;
        // As Unity: the first use of `material` gives this renderer its own copy of the shared material.
        public Material material
        {
            get
            {
                // The copy keeps the shared material's name, whereas Unity's instance adds "
                // (Instance)" to it.
                if (sharedMaterial == null || sharedMaterial.owner != this)
                    sharedMaterial = sharedMaterial == null ? new Material { name = "Default", owner = this } : new Material(sharedMaterial) { owner = this };
                return sharedMaterial;
            }
            set { sharedMaterial = value; }
        }
        // What it draws: its mesh (a tile's body, whose back shows the colour), the texture when the side that carries it
        // (a mesh's local +X) turns toward EngineHost.Viewer, the tint when not white, the texture offset when not zero.
        public override string HostDescribe()
        {
            if (!enabled || sharedMaterial == null) return null;
            MeshFilter f = GetComponent<MeshFilter>();
            bool mesh = f != null && f.sharedMesh != null;
            string d = mesh ? " mesh:" + f.sharedMesh.name : "";
            if (sharedMaterial.mainTexture != null && (!mesh || Vector3.Dot(transform.rotation * Vector3.right, EngineHost.Viewer) > 0.01f))
                d += " tex:" + sharedMaterial.mainTexture.name;
            Color c = sharedMaterial.color;
            if (c != Color.white) d += " tint:" + string.Concat(Array.ConvertAll(new[] { c.r, c.g, c.b, c.a }, v => ((int)Math.Round(v * 255)).ToString("x2")));
            Vector2 o = sharedMaterial.mainTextureOffset;
            if (o.x != 0 || o.y != 0) d += string.Format(System.Globalization.CultureInfo.InvariantCulture, " offset:{0:0.###},{1:0.###}", o.x, o.y);
            return d.Length == 0 ? null : d.Substring(1);
        }
    }
    public class MeshRenderer : Renderer { }

    public class Mesh : Object { }
    public class MeshFilter : Component
    {
        public Mesh sharedMesh;
        public Mesh mesh { get { return sharedMesh; } set { sharedMesh = value; } }
    }

    public class Collider : Component
    {
        public bool enabled = true;
        /// <summary>
        /// A collider type that does not override Hit is never struck by Physics.Raycast, whatever
        /// its shape; in Unity every enabled collider can be hit.
        /// </summary>
        internal virtual bool Hit(Ray ray, out float distance) { distance = 0; return false; }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
        // Slab test in the collider's own space (so rotation and scale of the object count).
        internal override bool Hit(Ray ray, out float distance)
        {
            Transform t = transform;
            Vector3 o = t.InverseTransformPoint(ray.origin) - center, s = t.lossyScale;
            Vector3 d = Quaternion.Inverse(t.rotation) * ray.direction;
            d = new Vector3(s.x == 0 ? 0 : d.x / s.x, s.y == 0 ? 0 : d.y / s.y, s.z == 0 ? 0 : d.z / s.z);
            float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
            float[] oo = { o.x, o.y, o.z }, dd = { d.x, d.y, d.z }, hh = { size.x / 2, size.y / 2, size.z / 2 };
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(dd[i]) < 1e-9f) { if (Math.Abs(oo[i]) > hh[i]) { distance = 0; return false; } continue; }
                float a = (-hh[i] - oo[i]) / dd[i], b = (hh[i] - oo[i]) / dd[i];
                tmin = Math.Max(tmin, Math.Min(a, b)); tmax = Math.Min(tmax, Math.Max(a, b));
            }
            distance = Math.Max(tmin, 0);
            return tmax >= tmin && tmax >= 0;
        }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~4;
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance = float.PositiveInfinity) { return Raycast(ray, out hitInfo, distance, DefaultRaycastLayers); }
        // Nearest enabled collider of an active object (on a layer in the mask) along the ray.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask)
        {
            hitInfo = new RaycastHit();
            float best = distance;
            bool hit = false;
            foreach (GameObject g in EngineHost.objects.ToArray())
            {
                if (!g.activeInHierarchy || (layerMask & (1 << g.layer)) == 0) continue;
                foreach (Component c in g.comps)
                    if (c is Collider col && col.enabled && col.Hit(ray, out float d) && d <= best)
                    {
                        best = d; hit = true;
                        // Only collider is set on the hit, whereas Unity's RaycastHit also carries
                        // the point, normal and distance of the hit.
                        hitInfo = new RaycastHit { collider = col };
                    }
            }
            return hit;
        }
    }

    public class Camera : Behaviour
    {
        public bool orthographic;
        public float orthographicSize = 5f, fieldOfView = 60f;
        public float aspect { get { return Screen.height == 0 ? 1f : (float)Screen.width / Screen.height; } }
        // Full-screen viewport; screen (0,0) is the bottom left.
        public Ray ScreenPointToRay(Vector3 p)
        {
            float nx = p.x / Screen.width * 2f - 1f, ny = p.y / Screen.height * 2f - 1f;
            Transform t = transform;
            if (orthographic)
                return new Ray(t.position + t.right * (nx * orthographicSize * aspect) + t.up * (ny * orthographicSize), t.forward);
            // Perspective rays start at the camera's position, whereas Unity starts them on the
            // near clip plane.
            float h = (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2);
            return new Ray(t.position, t.forward + t.right * (nx * h * aspect) + t.up * (ny * h));
        }
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Transform t = transform;
            Vector3 d = p - t.position;
            float x = Vector3.Dot(d, t.right), y = Vector3.Dot(d, t.up), z = Vector3.Dot(d, t.forward);
            float hy = orthographic ? orthographicSize : z * (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2);
            return new Vector3((x / (hy * aspect) + 1f) / 2f * Screen.width, (y / hy + 1f) / 2f * Screen.height, z);
        }
    }

    public struct Touch
    {
        public Vector2 position { get; internal set; }
    }
    public static class Input
    {
        internal static Touch[] touchList = new Touch[0];
        public static int touchCount { get { return touchList.Length; } }
        public static Touch[] touches { get { return (Touch[])touchList.Clone(); } }
    }

    public struct LayerMask
    {
        private static readonly List<string> names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "" };
        // The project's own layers (its tag manager is missing) get user layers 8.. on first use.
        public static int NameToLayer(string layerName)
        {
            int i = names.IndexOf(layerName);
            if (i < 0 && names.Count < 32 && layerName.Length > 0) { names.Add(layerName); i = names.Count - 1; }
            return i;
        }
    }

    public enum WrapMode { Once = 1, Loop = 2, PingPong = 4, Default = 0, ClampForever = 8, Clamp = 1 }

    public class AnimationClip : Object
    {
        // Stand-in: the local rotation the clip leaves its object in (set by the host's scene), put on by Play.
        public Quaternion? pose;
    }

    public class AnimationState
    {
        public string name;
        public AnimationClip clip;
        public float speed = 1f, normalizedTime;
        public bool enabled;
        public WrapMode wrapMode;
    }

    public class Animation : Behaviour
    {
        private List<AnimationState> states = new List<AnimationState>();
        public AnimationClip clip;

        public AnimationState this[string name]
        {
            get { foreach (AnimationState s in states) if (s.name == name) return s; return null; }
        }
        public void AddClip(AnimationClip clip, string newName)
        {
            if (clip == null) { Debug.LogError("AddClip: clip is null (" + newName + ")"); return; }
            AnimationState s = this[newName];
            if (s == null) { s = new AnimationState { name = newName }; states.Add(s); }
            s.clip = clip;
        }
        public bool Play()
        {
            if (clip != null) return Play(this[clip.name] != null ? clip.name : AddDefault());
            return states.Count > 0 && Play(states[0].name);
        }
        string AddDefault() { AddClip(clip, clip.name); return clip.name; }
        public bool Play(string animation)
        {
            AnimationState s = this[animation];
            if (s == null) { Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!"); return false; }
            foreach (AnimationState o in states) o.enabled = o == s;
            // The state's pose is put on at once and no time passes, whereas Unity animates the
            // clip over its length.
            if (s.clip.pose.HasValue) transform.localRotation = s.clip.pose.Value;
            return true;
        }
        public void Stop()
        {
            foreach (AnimationState s in states) { s.enabled = false; s.normalizedTime = 0; }
        }
        internal override void AfterClone()
        {
            var copy = new List<AnimationState>();
            foreach (AnimationState s in states)
                copy.Add(new AnimationState { name = s.name, clip = s.clip, speed = s.speed, normalizedTime = s.normalizedTime, wrapMode = s.wrapMode, enabled = s.enabled });
            states = copy;
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float volume = 1f;
        public bool isPlaying { get; private set; }
        public void Play()
        {
            if (!isActiveAndEnabled) { Debug.LogWarning("Can not play a disabled audio source (" + EngineHost.PathOf(gameObject) + ")"); return; }
            // isPlaying stays true until Stop, even for a clip that does not loop; in Unity it
            // turns false when such a clip ends.
            isPlaying = true;
            EngineHost.Played(this, clip);
        }
        public void Stop() { isPlaying = false; }
    }

    public class AudioListener : Behaviour
    {
        public static float volume = 1f;
    }

    public struct Resolution
    {
        public int width, height;
    }

    public static class Screen
    {
        public static int width = 1024, height = 768;
        public static bool fullScreen;
        public static Resolution[] resolutions
        {
            get
            {
                var r = new List<Resolution>();
                // A fixed list of modes, the same on every machine, whereas Unity reports the
                // modes the display supports.
                foreach (int[] s in new[] { new[] { 800, 600 }, new[] { 1024, 768 }, new[] { 1280, 720 }, new[] { 1280, 800 }, new[] { 1366, 768 }, new[] { 1440, 900 }, new[] { 1600, 900 }, new[] { 1680, 1050 }, new[] { 1920, 1080 } })
                    r.Add(new Resolution { width = s[0], height = s[1] });
                return r.ToArray();
            }
        }
        public static Resolution[] GetResolution { get { return resolutions; } }
        public static void SetResolution(int width, int height, bool fullscreen)
        {
            // The new size applies at once; in Unity, Screen.width and height change only after
            // the current frame ends.
            Screen.width = width; Screen.height = height; fullScreen = fullscreen;
        }
    }

    // Values as Unity 4's.
    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, OSXWebPlayer = 3, OSXDashboardPlayer = 4, WindowsWebPlayer = 5,
        WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13
    }

    public static class Application
    {
        public static RuntimePlatform platform { get { return EngineHost.Platform; } }
        public static void ExternalCall(string functionName, params object[] args)
        {
            // Only prints the call to the console, whereas Unity's web player calls that function
            // in the page's JavaScript.
            Console.WriteLine("ExternalCall: " + functionName + "(" + string.Join(", ", args ?? new object[0]) + ")");
        }
        /// <summary>
        /// Prints the address instead of opening it in a browser as Unity does.
        /// </summary>
        public static void OpenURL(string url) { Console.WriteLine("OpenURL: " + url); }
        public static void Quit() { PlayerPrefs.Save(); EngineHost.QuitRequested = true; }
    }
}
