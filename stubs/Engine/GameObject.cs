// Stand-in for Unity's GameObject, Component, Behaviour and Transform: hierarchy, activation, components, SendMessage.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public enum SendMessageOptions { DontRequireReceiver }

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

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            if (activeInHierarchy)
                foreach (var c in components.ToArray())
                    if (c is MonoBehaviour m && c) Runtime.Deliver(m, methodName, value);
        }
    }

    public class Component : Object
    {
        internal bool awoken, on, held, dying;
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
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
        public Transform Find(string n) => children.Find(c => c.name == n);

        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; }

        public void SetParent(Transform p)
        {
            if (p == _parent) return;
            if (_parent != null) _parent.children.Remove(this);
            else if (p != null) gameObject.sd = null;
            if (p == null) gameObject.sd = root.gameObject.sd;
            _parent = p;
            p?.children.Add(this);
            Runtime.SyncTree(gameObject);
        }
    }
}
