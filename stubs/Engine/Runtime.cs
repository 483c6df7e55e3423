// Stand-in for Unity's player loop: virtual game time, frames, messages by reflection, scheduled callbacks, Debug, Input.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Runtime
    {
        const float FrameTime = 1f / 30;
        public static TextWriter Out = Console.Out;
        public static bool Quit;
        public static event Action OnReset;

        internal static int frame, building;
        internal static double time;
        internal static bool inFrame, inEndOfFrame;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Component> held = new List<Component>();
        internal static readonly List<MonoBehaviour> starts = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Object> destroys = new List<Object>();
        internal static readonly List<Animation> animations = new List<Animation>();
        static readonly List<(int frame, Action action)> later = new List<(int, Action)>();

        public static void Print(string line) => Out.WriteLine(line);

        public static void Later(Action action) => later.Add((frame, action));

        public static void Run(float seconds)
        {
            double end = time + seconds - 1e-6;
            do Frame(); while (time < end);
        }

        public static void Frame()
        {
            WWW.WaitPending();
            frame++;
            // Game time advances by exactly 1/30 s per frame whatever the wall clock does. Unity
            // measures real elapsed time.
            time = frame * (double)FrameTime;
            inFrame = true;
            Input.down = Input.pressed;
            Input.pressed = new HashSet<KeyCode>();
            WWW.Advance();
            try
            {
                while (starts.Count > 0)
                {
                    var m = starts[0];
                    starts.RemoveAt(0);
                    m.queued = false;
                    if (!m.on || m.started || !m) continue;
                    m.started = true;
                    if (Message(m, "Start") is System.Collections.IEnumerator e) m.StartCoroutine(e);
                }
                foreach (var go in objects.ToArray())
                    foreach (var c in go.components.ToArray())
                        if (c is MonoBehaviour m && m.started && m.on && m) Message(m, "Update");
                StepCoroutines(false);
                foreach (var l in later.ToArray())
                    if (l.frame < frame) { later.Remove(l); Guard(l.action); }
                foreach (var a in animations.ToArray()) a.Tick();
                inEndOfFrame = true;
                StepCoroutines(true);
                while (destroys.Count > 0)
                {
                    var o = destroys[0];
                    destroys.RemoveAt(0);
                    DestroyNow(o);
                }
            }
            finally
            {
                inFrame = inEndOfFrame = false;
                Input.down.Clear();
            }
        }

        static void StepCoroutines(bool endOfFrame)
        {
            foreach (var c in coroutines.ToArray()) if (c.Ready(endOfFrame)) c.Step();
        }

        public static void Reset()
        {
            // Teardown may make singletons again (an OnDisable asking for one): destroy those too.
            for (int pass = 0; pass < 3 && objects.Count > 0; pass++)
                foreach (var go in objects.ToArray()) if (go.transform.parent == null) DestroyNow(go);
            objects.Clear(); held.Clear(); starts.Clear(); coroutines.Clear(); destroys.Clear(); animations.Clear(); later.Clear();
            building = frame = 0;
            time = 0;
            inFrame = inEndOfFrame = Quit = false;
            SceneManager.Clear();
            Resources.assets.Clear();
            PlayerPrefs.Clear();
            Input.pressed.Clear();
            Input.down.Clear();
            Application.OpenedUrls.Clear();
            WWW.pending.Clear();
            OnReset?.Invoke();
        }

        internal static void EndBuild()
        {
            if (--building > 0) return;
            var list = held.ToArray();
            held.Clear();
            foreach (var c in list) c.held = false;
            foreach (var c in list) Sync(c);
        }

        internal static void Sync(Component c)
        {
            if (c.held || c.dying || !c || c.gameObject.dying) return;
            bool act = c.gameObject.activeInHierarchy;
            if (act && !c.awoken)
            {
                c.awoken = true;
                Message(c, "Awake");
                if (c.dying || !c) return;
                act = c.gameObject.activeInHierarchy;
            }
            bool want = act && c.awoken && (!(c is Behaviour b) || b.enabledSelf);
            if (want && !c.on)
            {
                c.on = true;
                if (c is MonoBehaviour m && !m.started && !m.queued) { m.queued = true; starts.Add(m); }
                Message(c, "OnEnable");
            }
            else if (!want && c.on)
            {
                c.on = false;
                Message(c, "OnDisable");
            }
            if (!act && c is MonoBehaviour mb) mb.StopAllCoroutines();
        }

        internal static void SyncTree(GameObject go)
        {
            foreach (var c in go.components.ToArray()) Sync(c);
            foreach (var t in go.transform.children.ToArray()) SyncTree(t.gameObject);
        }

        static void Tree(GameObject go, List<GameObject> all)
        {
            all.Add(go);
            foreach (var t in go.transform.children) Tree(t.gameObject, all);
        }

        internal static void DestroyNow(Object o)
        {
            if (!o) return;
            if (o is GameObject g)
            {
                var all = new List<GameObject>();
                Tree(g, all);
                foreach (var x in all) x.dying = true;
                foreach (var x in all) foreach (var c in x.components.ToArray()) End(c);
                foreach (var x in all)
                {
                    x.destroyed = true;
                    foreach (var c in x.components) c.destroyed = true;
                    objects.Remove(x);
                }
                g.transform.parent?.children.Remove(g.transform);
            }
            else if (o is Component c)
            {
                // Destroying a Transform is silently skipped here. Unity also refuses, but it logs
                // an error.
                if (c is Transform) return;
                End(c);
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
            else o.destroyed = true;
        }

        static void End(Component c)
        {
            c.dying = true;
            if (c.on) { c.on = false; Message(c, "OnDisable"); }
            if (c is MonoBehaviour m) m.StopAllCoroutines();
            if (c.awoken) Message(c, "OnDestroy");
        }

        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        static readonly Dictionary<(Type, string), List<MethodInfo>> receivers = new Dictionary<(Type, string), List<MethodInfo>>();
        const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static MethodInfo Method(Type type, string name, int args)
        {
            if (methods.TryGetValue((type, name, args), out var m)) return m;
            for (var t = type; t != null && m == null; t = t.BaseType)
                foreach (var x in t.GetMethods(All))
                    if (x.Name == name && x.GetParameters().Length == args) { m = x; break; }
            return methods[(type, name, args)] = m;
        }

        internal static object Message(Object target, string name, params object[] args)
        {
            if (!(target is MonoBehaviour)) return null;
            var m = Method(target.GetType(), name, args.Length);
            object r = null;
            if (m != null) Guard(() => r = m.Invoke(target, args));
            return r;
        }

        internal static void Deliver(MonoBehaviour target, string name, object value)
        {
            var type = target.GetType();
            if (!receivers.TryGetValue((type, name), out var list))
            {
                list = new List<MethodInfo>();
                for (var t = type; t != null; t = t.BaseType)
                    foreach (var x in t.GetMethods(All))
                        if (x.Name == name && x.GetParameters().Length <= 1 && !list.Exists(y => y.GetBaseDefinition() == x.GetBaseDefinition()))
                            list.Add(x);
                receivers[(type, name)] = list;
            }
            var one = list.Find(x => x.GetParameters().Length == 1 && value != null && x.GetParameters()[0].ParameterType.IsInstanceOfType(value));
            var m = one ?? list.Find(x => x.GetParameters().Length == 0);
            if (m != null) Guard(() => m.Invoke(target, m == one ? new[] { value } : null));
        }

        internal static void Guard(Action a)
        {
            try { a(); }
            catch (Exception e) { LogException(e); }
        }

        internal static void LogException(Exception e)
        {
            while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
            var at = e.StackTrace?.Split('\n')[0].Trim();
            // Only the first line of the stack trace is printed. Unity's console keeps the full
            // trace.
            Print("[error] " + e.GetType().Name + ": " + e.Message + (at != null ? " " + at : ""));
        }

        internal static string Text(byte[] b)
        {
            using (var r = new StreamReader(new MemoryStream(b ?? new byte[0]), true)) return r.ReadToEnd();
        }
    }

    public static class Debug
    {
        /// <summary>
        /// Messages go to Runtime.Out with a prefix instead of Unity's console.
        /// </summary>
        public static void Log(object message) => Runtime.Print("[log] " + message);
        public static void LogError(object message) => Runtime.Print("[error] " + message);
    }

    public enum KeyCode { Escape }

    public static class Input
    {
        internal static HashSet<KeyCode> pressed = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();
        public static bool multiTouchEnabled { get; set; }
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        /// <summary>
        /// Keys come only from Press calls. A pressed key takes effect at the next Frame and counts
        /// as down for that single frame. Unity reads the real input device instead.
        /// </summary>
        public static void Press(KeyCode key) => pressed.Add(key);
    }
}
