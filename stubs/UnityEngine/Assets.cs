// Stand-in for the Unity engine: assets (Resources, TextAsset, Texture, AudioClip, AssetBundle), PlayerPrefs and WWW.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public class Texture : Object { }

    public class AudioClip : Object { }

    public class AssetBundle : Object
    {
        internal readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
        public Object Load(string name) { return assets.TryGetValue(name, out Object o) ? o : null; }
        public Object Load(string name, Type type) { Object o = Load(name); return o != null && type.IsInstanceOfType(o) ? o : null; }
    }

    // Loads from the folder "Resources" beside the program (EngineHost.ResourcesPath); null when missing.
    public static class Resources
    {
        private static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
        private static readonly string[] exts = { ".txt", ".xml", ".bytes", ".json", ".png", ".jpg", ".wav", ".ogg", ".mp3" };

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static Object Load(string path, Type systemTypeInstance)
        {
            string full = Path.Combine(EngineHost.ResourcesPath, path);
            if (!cache.TryGetValue(full, out Object o))
            {
                foreach (string e in exts)
                    if (File.Exists(full + e)) { o = Read(full + e, e); break; }
                if (o != null) { o.name = Path.GetFileName(path); cache[full] = o; }
            }
            return o != null && systemTypeInstance.IsInstanceOfType(o) ? o : null;
        }

        static Object Read(string file, string ext)
        {
            // Images and sounds become empty objects that hold no pixels or samples, whereas Unity
            // decodes their content when it loads them.
            if (ext == ".png" || ext == ".jpg") return new Texture();
            if (ext == ".wav" || ext == ".ogg" || ext == ".mp3") return new AudioClip();
            // Every other listed extension, .bytes included, is read as text, whereas Unity keeps
            // a .bytes file's raw content for TextAsset.bytes.
            return new TextAsset { text = File.ReadAllText(file) };
        }
    }

    // Kept in a small JSON file beside the program (playerprefs.json); written by Save (and Application.Quit).
    public static class PlayerPrefs
    {
        private static readonly string path = Path.Combine(AppContext.BaseDirectory, "playerprefs.json");
        private static Dictionary<string, string> data;

        static Dictionary<string, string> Data
        {
            get
            {
                if (data == null)
                    data = File.Exists(path) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path)) : new Dictionary<string, string>();
                return data;
            }
        }
        static string Get(string key, char kind) { return Data.TryGetValue(key, out string v) && v.Length > 1 && v[0] == kind ? v.Substring(2) : null; }

        public static void SetInt(string key, int value) { Data[key] = "i:" + value; }
        public static int GetInt(string key, int defaultValue = 0) { string v = Get(key, 'i'); return v == null ? defaultValue : int.Parse(v); }
        public static void SetString(string key, string value) { Data[key] = "s:" + value; }
        public static string GetString(string key, string defaultValue = "") { return Get(key, 's') ?? defaultValue; }
        public static bool HasKey(string key) { return Data.ContainsKey(key); }
        public static void Save()
        {
            if (data == null) return;
            string dir = Path.GetDirectoryName(path);
            if (dir.Length > 0) Directory.CreateDirectory(dir);
            File.WriteAllText(path, JsonSerializer.Serialize(data));
        }
    }

    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
    }

    // An HTTP GET (or urlencoded POST with a form) over HttpClient, through http_proxy when that is set.
    // As a coroutine's yield value it waits until the request is done.
    public class WWW
    {
        private static readonly HttpClient client = MakeClient();
        private volatile bool done;
        private byte[] m_bytes = new byte[0];
        private string m_error;

        static HttpClient MakeClient()
        {
            string proxy = Environment.GetEnvironmentVariable("http_proxy") ?? Environment.GetEnvironmentVariable("HTTP_PROXY");
            var h = new HttpClientHandler { UseProxy = !string.IsNullOrEmpty(proxy) };
            if (h.UseProxy) h.Proxy = new WebProxy(proxy) { BypassProxyOnLocal = true };
            // Requests give up after 30 seconds and leave the exception's message as error;
            // Unity's WWW sets no such time limit.
            return new HttpClient(h) { Timeout = TimeSpan.FromSeconds(30) };
        }

        public WWW(string url) : this(url, (WWWForm)null) { }
        public WWW(string url, WWWForm form)
        {
            Task.Run(async () =>
            {
                try
                {
                    HttpResponseMessage r = form == null ? await client.GetAsync(url) : await client.PostAsync(url, new FormUrlEncodedContent(form.fields));
                    m_bytes = await r.Content.ReadAsByteArrayAsync();
                    if (!r.IsSuccessStatusCode) m_error = (int)r.StatusCode + " " + r.ReasonPhrase;
                }
                catch (Exception e) { m_error = e.Message; }
                done = true;
            });
        }

        public bool isDone { get { return done; } }
        public string error { get { return done ? m_error : null; } }
        public string text { get { return done ? Encoding.UTF8.GetString(m_bytes) : ""; } }
        // Unity asset bundles cannot be read here: there is never a bundle.
        public AssetBundle assetBundle { get { return null; } }
    }
}
