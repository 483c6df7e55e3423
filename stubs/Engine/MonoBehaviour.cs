// Stand-in for Unity's MonoBehaviour and coroutines (yield null, WaitForSeconds, WaitForEndOfFrame, Coroutine, WWW).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool started, queued;

        public Coroutine StartCoroutine(IEnumerator routine) => Coroutine.Start(this, routine, null);
        /// <summary>
        /// Unity also has StartCoroutine(string, object), which passes one argument to the method;
        /// this stub has no such overload.
        /// </summary>
        public Coroutine StartCoroutine(string methodName)
        {
            var m = Runtime.Method(GetType(), methodName, 0);
            if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
            return Coroutine.Start(this, (IEnumerator)m.Invoke(this, null), methodName);
        }
        /// <summary>
        /// Only the string form of StopCoroutine is in this stub, unlike Unity, which also takes
        /// the IEnumerator or the Coroutine that StartCoroutine returned and stops just that one.
        /// </summary>
        public void StopCoroutine(string methodName) => Stop(c => c.name == methodName);
        public void StopAllCoroutines() => Stop(c => true);
        void Stop(Predicate<Coroutine> match)
        {
            foreach (var c in Runtime.coroutines.ToArray()) if (c.owner == this && match(c)) c.Stop();
        }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        IEnumerator routine;
        internal string name;
        internal bool done;
        readonly List<Coroutine> waiters = new List<Coroutine>();
        object wait;
        int frame;
        double due;

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string name)
        {
            if (routine == null) return null;
            if (!owner.gameObject.activeInHierarchy || owner.gameObject.dying)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = owner, routine = routine, name = name };
            Runtime.coroutines.Add(c);
            c.Step();
            return c;
        }

        internal bool Ready(bool endOfFrame)
        {
            if (done) return false;
            if (wait is WaitForEndOfFrame) return endOfFrame && Runtime.frame >= frame;
            if (endOfFrame) return false;
            switch (wait)
            {
                case WaitForSeconds w: return Runtime.frame > frame && Runtime.time >= due - 1e-6;
                case Coroutine k: return k.done;
                case WWW w: return w.isDone;
                default: return Runtime.frame > frame;
            }
        }

        internal void Step()
        {
            while (!done)
            {
                bool more;
                try { more = routine.MoveNext(); }
                catch (Exception e) { Runtime.LogException(e); Stop(); return; }
                if (done) return;
                if (!more) { Finish(); return; }
                var y = routine.Current;
                if (y is Coroutine k && k.done || y is WWW w && w.isDone) continue;
                wait = y;
                frame = Runtime.frame;
                if (y is WaitForSeconds s) due = Runtime.time + s.seconds;
                if (y is WaitForEndOfFrame && (!Runtime.inFrame || Runtime.inEndOfFrame)) frame++;
                if (y is Coroutine k2) k2.waiters.Add(this);
                return;
            }
        }

        void Finish()
        {
            Stop();
            foreach (var w in waiters) if (!w.done && w.wait == this) w.Step();
        }

        internal void Stop()
        {
            done = true;
            Runtime.coroutines.Remove(this);
        }
    }

    public class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame { }
}
