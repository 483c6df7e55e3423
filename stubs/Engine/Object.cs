// Stand-in for Unity's Object: names, destroyed-as-null, Instantiate (prefab handles), deferred Destroy, finding objects.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public virtual string name { get; set; }

        static bool Alive(Object o) => (object)o != null && !o.destroyed;
        public static implicit operator bool(Object o) => Alive(o);
        public static bool operator ==(Object a, Object b) => !Alive(a) || !Alive(b) ? !Alive(a) && !Alive(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => ReferenceEquals(this, o);
        public override int GetHashCode() => base.GetHashCode();

        public static T Instantiate<T>(T original) where T : Object => Instantiate(original as GameObject, null) as T;
        public static GameObject Instantiate(GameObject original, Transform parent)
        {
            // Only objects carrying a build delegate can be cloned, and any other object throws.
            // Unity copies any object and its whole hierarchy.
            if (original?.build == null) throw new NotSupportedException("Instantiate works on prefab handles only: " + original?.name);
            Runtime.building++;
            try
            {
                var go = original.build();
                go.name = original.name + "(Clone)";
                if (parent != null) go.transform.SetParent(parent);
                return go;
            }
            finally { Runtime.EndBuild(); }
        }

        public static void Destroy(Object obj)
        {
            if (obj && !Runtime.destroys.Contains(obj)) Runtime.destroys.Add(obj);
        }

        public static Object FindObjectOfType(Type type)
        {
            foreach (var o in Find(type)) return o;
            return null;
        }
        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var l = new List<T>();
            foreach (var o in Find(typeof(T))) l.Add((T)o);
            return l.ToArray();
        }
        static IEnumerable<Object> Find(Type type)
        {
            foreach (var go in Runtime.objects.ToArray())
                if (go && go.activeInHierarchy)
                {
                    if (type.IsInstanceOfType(go)) yield return go;
                    foreach (var c in go.components.ToArray()) if (c && type.IsInstanceOfType(c)) yield return c;
                }
        }

        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            if (go == null) return;
            go.transform.root.gameObject.sd = SceneManagement.SceneManager.dontDestroy;
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)Activator.CreateInstance(typeof(T), true);
    }

    public class TextAsset : Object
    {
        public TextAsset(byte[] bytes) { this.bytes = bytes; }
        public byte[] bytes { get; }
        public string text => Runtime.Text(bytes);
    }
}
