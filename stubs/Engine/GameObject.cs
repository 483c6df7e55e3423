// Stand-in for Unity's GameObject, Component, Behaviour and Transform: hierarchy, activation, components, SendMessage.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal Func<GameObject> build;
        internal SceneData sd;
        internal bool dying;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, true) { }
        GameObject(string name, bool live)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            components.Add(transform);
            if (!live) { activeSelf = false; return; }
            sd = SceneManager.Current;
            Runtime.objects.Add(this);
        }

        public static GameObject Prefab(string name, Func<GameObject> build) => new GameObject(name, false) { build = build };

        public Transform transform { get; }
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public Scene scene => new Scene(transform.root.gameObject.sd);

        public void SetActive(bool value)
        {
            if (activeSelf == value || build != null) return;
            activeSelf = value;
            Runtime.SyncTree(this);
        }

        public T GetComponent<T>() { foreach (var c in components) if (c is T t && c) return t; return default; }
        public Component GetComponent(Type type) { foreach (var c in components) if (type.IsInstanceOfType(c) && c) return c; return null; }
        public T[] GetComponents<T>() { var l = new List<T>(); foreach (var c in components) if (c is T t && c) l.Add(t); return l.ToArray(); }
        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            var a = GetComponentsInChildren<T>(includeInactive);
            return a.Length > 0 ? a[0] : default;
        }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var l = new List<T>();
            Collect(this, l, includeInactive);
            return l.ToArray();
        }
        static void Collect<T>(GameObject go, List<T> l, bool inactive)
        {
            if (!inactive && !go.activeInHierarchy) return;
            l.AddRange(go.GetComponents<T>());
            foreach (var t in go.transform.children) Collect(t.gameObject, l, inactive);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            if (Runtime.building > 0) { c.held = true; Runtime.held.Add(c); }
            else Runtime.Sync(c);
            return c;
        }

        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool got = false;
            if (activeInHierarchy)
                foreach (var c in components.ToArray())
                    if (c is MonoBehaviour m && c) got |= Runtime.Deliver(m, methodName, value);
            if (!got && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        public static GameObject Find(string name)
        {
            foreach (var go in Runtime.objects) if (go.name == name && go && go.activeInHierarchy) return go;
            return null;
        }
    }

    public class Component : Object
    {
        internal bool awoken, on, held, dying;
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public Component GetComponent(Type type) => gameObject.GetComponent(type);
        public T GetComponentInChildren<T>(bool includeInactive = false) => gameObject.GetComponentInChildren<T>(includeInactive);
        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
            => gameObject.SendMessage(methodName, value, options);
    }

    public class Behaviour : Component
    {
        internal bool enabledSelf = true;
        public bool enabled
        {
            get => enabledSelf;
            set { if (enabledSelf == value) return; enabledSelf = value; Runtime.Sync(this); }
        }
    }

    public sealed class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform _parent;

        public Transform parent { get => _parent; set => SetParent(value); }
        public Transform root => _parent == null ? this : _parent.root;
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public Transform Find(string n)
        {
            var t = this;
            foreach (var part in n.Split('/'))
            {
                t = t.children.Find(c => c.name == part);
                if (t == null) return null;
            }
            return t;
        }

        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = Vector3.one;
        Vector3 worldScale => _parent == null ? localScale : Vector3.Scale(_parent.worldScale, localScale);
        public Vector3 position
        {
            get => _parent == null ? localPosition : _parent.position + Vector3.Scale(_parent.worldScale, localPosition);
            set
            {
                if (_parent == null) { localPosition = value; return; }
                Vector3 s = _parent.worldScale, d = value - _parent.position;
                localPosition = new Vector3(s.x == 0 ? 0 : d.x / s.x, s.y == 0 ? 0 : d.y / s.y, s.z == 0 ? 0 : d.z / s.z);
            }
        }

        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == _parent) return;
            var pos = position;
            if (_parent != null) _parent.children.Remove(this);
            else if (p != null) gameObject.sd = null;
            if (p == null) gameObject.sd = root.gameObject.sd;
            _parent = p;
            p?.children.Add(this);
            if (worldPositionStays) position = pos;
            Runtime.SyncTree(gameObject);
        }
    }
}
