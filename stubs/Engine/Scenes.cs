// Stand-in for Unity's SceneManager: scenes built by registered host code, loaded at once, unloaded with their objects.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    internal sealed class SceneData
    {
        public string name;
        public bool loaded;
    }

    public struct Scene
    {
        readonly SceneData d;
        internal Scene(SceneData d) { this.d = d; }
        public string name => d?.name;
        public bool isLoaded => d != null && d.loaded;
    }

    public static class SceneManager
    {
        static readonly Dictionary<string, Action> builds = new Dictionary<string, Action>();
        static readonly List<SceneData> loaded = new List<SceneData>();
        static SceneData building;
        internal static readonly SceneData dontDestroy = new SceneData { name = "DontDestroyOnLoad", loaded = true };

        internal static SceneData Current => building ?? (loaded.Count > 0 ? loaded[loaded.Count - 1] : null);

        internal static void Clear()
        {
            builds.Clear();
            loaded.Clear();
            building = null;
        }

        public static void Register(string name, Action build) => builds[name] = build;

        public static void LoadScene(string name, LoadSceneMode mode = LoadSceneMode.Single)
        {
            if (!builds.TryGetValue(name, out var build)) { Debug.LogError("Scene '" + name + "' couldn't be loaded"); return; }
            if (mode == LoadSceneMode.Single) foreach (var s in loaded.ToArray()) Unload(s);
            Runtime.Print("[scene] load " + name);
            var sd = new SceneData { name = name, loaded = true };
            loaded.Add(sd);
            var outer = building;
            building = sd;
            Runtime.building++;
            // The scene is built right away inside this call. Unity finishes a LoadScene only in
            // the next frame.
            try { build(); }
            finally
            {
                building = outer;
                Runtime.EndBuild();
            }
        }

        public static void UnloadSceneAsync(string name)
        {
            var s = loaded.FindLast(x => x.name == name);
            if (s == null) Debug.LogError("Scene to unload is invalid: " + name);
            else Unload(s);
        }

        /// <summary>
        /// Unloading happens at once and returns nothing to wait on. Unity's UnloadSceneAsync runs
        /// over later frames and returns an AsyncOperation.
        /// </summary>
        static void Unload(SceneData s)
        {
            Runtime.Print("[scene] unload " + s.name);
            loaded.Remove(s);
            foreach (var go in Runtime.objects.ToArray())
                if (go.transform.parent == null && go.sd == s) Runtime.DestroyNow(go);
            s.loaded = false;
        }

        public static Scene GetSceneByName(string name) => new Scene(loaded.FindLast(x => x.name == name));
    }
}
