// Stand-in for Unity's WWW, WWWForm, AssetBundle and Caching: local files at once, web requests over HttpClient.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public sealed class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        public void AddField(string fieldName, string value) => fields.Add(new KeyValuePair<string, string>(fieldName, value));
    }

    public sealed class WWW : IDisposable
    {
        internal static readonly List<WWW> pending = new List<WWW>();
        static readonly Dictionary<string, HttpClient> clients = new Dictionary<string, HttpClient>();

        Task<(byte[] body, string error)> task;
        int made, stage;
        byte[] body;

        public string url { get; }
        public bool isDone { get; private set; }
        public float progress { get; private set; }
        public string error { get; private set; }
        public byte[] bytes => body ?? new byte[0];
        public string text => Runtime.Text(body);
        AssetBundle bundle;
        /// <summary>
        /// The downloaded text is read as one asset name per line, while Unity decodes the
        /// downloaded bytes as a built AssetBundle.
        /// </summary>
        public AssetBundle assetBundle => error == null && isDone ? bundle ??= new AssetBundle(text) : null;

        public WWW(string url) : this(url, null) { }
        public WWW(string url, WWWForm form)
        {
            this.url = url;
            if (url.StartsWith("jar:file://"))
            {
                try { body = File.ReadAllBytes(url.Substring(11).Replace("!/", "/")); }
                catch (Exception e) { error = e.Message; }
                Done();
            }
            else if (!Application.Online) { error = "offline"; Done(); }
            else
            {
                made = Runtime.frame;
                task = Send(url.Contains("://") ? url : "http://" + url, form);
                pending.Add(this);
            }
        }

        /// <summary>
        /// The version is ignored and nothing is cached, so every call downloads again, while Unity
        /// keeps the bundle in its cache for each version.
        /// </summary>
        public static WWW LoadFromCacheOrDownload(string url, int version) => new WWW(url);
        public static string EscapeURL(string s) => WebUtility.UrlEncode(s);
        /// <summary>
        /// The request itself keeps running, while Unity's Dispose also aborts the download.
        /// </summary>
        public void Dispose() => pending.Remove(this);

        void Done() { isDone = true; if (error == null) progress = 1; }

        static async Task<(byte[], string)> Send(string url, WWWForm form)
        {
            try
            {
                var proxy = Environment.GetEnvironmentVariable(url.StartsWith("https:") ? "HTTPS_PROXY" : "HTTP_PROXY") ?? "";
                HttpClient client;
                lock (clients)
                    if (!clients.TryGetValue(proxy, out client))
                    {
                        var h = new SocketsHttpHandler { UseProxy = proxy != "", Proxy = proxy != "" ? new WebProxy(proxy) : null };
                        h.SslOptions.RemoteCertificateValidationCallback = (a, b, c, d) => true;
                        clients[proxy] = client = new HttpClient(h) { Timeout = TimeSpan.FromSeconds(30) };
                    }
                using (var r = form == null ? await client.GetAsync(url) : await client.PostAsync(url, new FormUrlEncodedContent(form.fields)))
                {
                    var b = await r.Content.ReadAsByteArrayAsync();
                    return (b, r.IsSuccessStatusCode ? null : (int)r.StatusCode + " " + r.ReasonPhrase);
                }
            }
            catch (Exception e)
            {
                while (e.InnerException != null) e = e.InnerException;
                return (null, e.Message);
            }
        }

        internal static void WaitPending()
        {
            var tasks = pending.ConvertAll(w => (Task)w.task).ToArray();
            if (tasks.Length > 0) Task.WaitAll(tasks, TimeSpan.FromSeconds(30));
        }

        internal static void Advance()
        {
            foreach (var w in pending.ToArray())
            {
                if (!w.task.IsCompleted || w.made >= Runtime.frame) continue;
                (w.body, w.error) = w.task.Result;
                if (w.error == null && w.stage++ == 0) { w.progress = 1; continue; }
                w.Done();
                pending.Remove(w);
            }
        }
    }

    public sealed class AssetBundle : Object
    {
        readonly HashSet<string> names = new HashSet<string>();
        internal AssetBundle(string list)
        {
            foreach (var l in list.Split('\n')) if (l.Trim() != "") names.Add(l.Trim());
        }
        public Object LoadAsset(string name, Type type)
        {
            if (!names.Contains(name) || !type.IsAssignableFrom(typeof(Sprite))) return null;
            return new Sprite(new Texture2D(1, 1), new Rect(0, 0, 1, 1)) { name = name };
        }
        /// <summary>
        /// Frees nothing, while Unity releases the bundle and, given true, also destroys the assets
        /// loaded from it.
        /// </summary>
        public void Unload(bool unloadAllLoadedObjects) { }
    }

    public static class Caching
    {
        public static bool ready => true;
    }
}
