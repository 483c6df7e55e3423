// Stand-in for Unity's Resources, PlayerPrefs and Application: registered assets and files, a text prefs file, app settings.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class Resources
    {
        internal static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        public static void Register(string path, Object asset) => assets[path] = asset;

        public static Object Load(string path) => Load(path, null);
        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
        public static Object Load(string path, Type type)
        {
            // Registered assets are checked first. After that, loose files under
            // dataPath/Resources are read directly: a PNG only when a Sprite is asked for, and any
            // other file with a matching name as a TextAsset. Unity loads only assets built into
            // the player.
            if (assets.TryGetValue(path, out var a) && (type == null || type.IsInstanceOfType(a))) return a;
            var file = Path.Combine(Application.dataPath, "Resources", path);
            var dir = Path.GetDirectoryName(file);
            if (!Directory.Exists(dir)) return null;
            string name = Path.GetFileName(file), png = file + ".png";
            if (File.Exists(png) && type == typeof(Sprite))
            {
                var tex = new Texture2D(2, 2);
                if (!tex.LoadImage(File.ReadAllBytes(png))) return null;
                return new Sprite(tex, new Rect(0, 0, tex.width, tex.height)) { name = name };
            }
            if (type != null && type != typeof(TextAsset)) return null;
            foreach (var f in Directory.GetFiles(dir, name + ".*"))
                if (Path.GetFileNameWithoutExtension(f) == name)
                    return new TextAsset(File.ReadAllBytes(f)) { name = name };
            return null;
        }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, object> prefs;

        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");

        internal static void Clear() => prefs = null;

        static Dictionary<string, object> Prefs
        {
            get
            {
                if (prefs != null) return prefs;
                prefs = new Dictionary<string, object>();
                if (File.Exists(FilePath))
                    foreach (var line in File.ReadAllLines(FilePath, Encoding.UTF8))
                    {
                        var p = line.Split('\t');
                        string k = Unescape(p[1]), v = Unescape(p[2]);
                        prefs[k] = p[0] == "i" ? int.Parse(v) : p[0] == "f" ? float.Parse(v, System.Globalization.CultureInfo.InvariantCulture) : (object)v;
                    }
                return prefs;
            }
        }

        static string Escape(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
        static string Unescape(string s)
        {
            var b = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                if (c == '\\' && i + 1 < s.Length) { c = s[++i]; c = c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c; }
                b.Append(c);
            }
            return b.ToString();
        }

        /// <summary>
        /// Every set rewrites the whole prefs file at once. Unity keeps changes in memory until
        /// Save is called or the application quits.
        /// </summary>
        static void Set(string key, object value) { Prefs[key] = value; Save(); }
        static T Get<T>(string key, T def) => Prefs.TryGetValue(key, out var v) && v is T t ? t : def;

        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetFloat(string key, float value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value ?? "");
        public static int GetInt(string key, int defaultValue) => Get(key, defaultValue);
        public static float GetFloat(string key, float defaultValue) => Get(key, defaultValue);
        public static string GetString(string key, string defaultValue = "") => Get(key, defaultValue);
        public static bool HasKey(string key) => Prefs.ContainsKey(key);
        public static void DeleteKey(string key) { if (Prefs.Remove(key)) Save(); }

        public static void Save()
        {
            var b = new StringBuilder();
            foreach (var kv in Prefs)
            {
                string t = kv.Value is int ? "i" : kv.Value is float ? "f" : "s";
                string v = kv.Value is float f ? f.ToString("R", System.Globalization.CultureInfo.InvariantCulture) : kv.Value.ToString();
                b.Append(t).Append('\t').Append(Escape(kv.Key)).Append('\t').Append(Escape(v)).Append('\n');
            }
            File.WriteAllText(FilePath, b.ToString(), new UTF8Encoding(false));
        }
    }

    public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork }

    public enum SystemLanguage { English, Korean, Chinese, ChineseSimplified, ChineseTraditional, Japanese }

    public static class Application
    {
        static string _persistentDataPath = Path.Combine(Directory.GetCurrentDirectory(), "save");

        public static string persistentDataPath
        {
            get { Directory.CreateDirectory(_persistentDataPath); return _persistentDataPath; }
            set => _persistentDataPath = value;
        }
        public static string dataPath { get; set; } = AppContext.BaseDirectory;
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
        /// <summary>
        /// This is a fixed value here. Unity returns the version set in the project.
        /// </summary>
        public static string version => "1.0";
        public static string identifier { get; set; } = "com.example.decogirl";
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        internal static bool Online => internetReachability != NetworkReachability.NotReachable;
        public static int targetFrameRate { get; set; }
        public static readonly List<string> OpenedUrls = new List<string>();

        /// <summary>
        /// The URL is only printed and recorded in OpenedUrls; no browser or handler is opened,
        /// unlike in Unity.
        /// </summary>
        public static void OpenURL(string url)
        {
            Runtime.Print("[url] " + url);
            OpenedUrls.Add(url);
        }

        public static void Quit()
        {
            Runtime.Print("[quit]");
            foreach (var go in Runtime.objects.ToArray()) go.SendMessage("OnApplicationQuit", null, SendMessageOptions.DontRequireReceiver);
            Runtime.Quit = true;
        }
    }
}
