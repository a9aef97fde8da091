// Stand-in for the Unity engine: Object (null semantics, Destroy, Instantiate), Component and Behaviour.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    // Base of engine objects; a destroyed object equals null and converts to false.
    public class Object
    {
        internal bool destroyed;
        private string objName = "";
        private static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

        public virtual string name { get => objName; set => objName = value; }

        private static bool Alive(Object o) => o is not null && !o.destroyed;
        public static bool operator ==(Object a, Object b) => Alive(a) ? ReferenceEquals(a, b) : !Alive(b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => Alive(o);
        public override bool Equals(object o) => o is Object x ? this == x : o == null && destroyed;
        public override int GetHashCode() => base.GetHashCode();
        public override string ToString() => name + " (" + GetType().Name + ")";

        // Destroys at once: OnDisable/OnDestroy run, a GameObject takes its children along.
        public static void Destroy(Object obj) { if (Alive(obj)) obj.Kill(true); }
        /// <summary>
        /// Destroy reaches this at once. Unity defers destruction until after the current Update
        /// loop, so within the same frame a destroyed object already equals null here but still
        /// compares as live in Unity.
        /// </summary>
        internal virtual void Kill(bool notify) => destroyed = true;

        // Keeps the object's root through Application.LoadLevel.
        public static void DontDestroyOnLoad(Object obj)
        {
            GameObject go = obj as GameObject ?? (obj as Component)?.gameObject;
            if (go is not null) go.transform.root.gameObject.keep = true;
        }

        public static Object Instantiate(Object original) => Clone(original, false, default(Vector3), default(Quaternion));
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Clone(original, true, position, rotation);

        // The first component of type T on an active scene object.
        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
        public static Object FindObjectOfType(Type type)
        {
            foreach (GameObject go in EngineHost.objects)
            {
                if (go.destroyed || !go.InScene || !go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) return go;
                foreach (Component c in go.components) if (type.IsInstanceOfType(c)) return c;
            }
            return null;
        }

        // Copies a GameObject tree (or an asset), fields as they are but events; references into the original point into the copy.
        private static Object Clone(Object original, bool place, Vector3 position, Quaternion rotation)
        {
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source is null)
            {
                Object copy = original is Material m ? new Material(m) : (Object)original.MemberwiseClone();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject root = CopyTree(source, null, map);
            root.name = source.name + "(Clone)";
            if (place) { root.transform.localPosition = position; root.transform.localRotation = rotation; }
            foreach (Object o in map.Values) if (o is Component c && !(c is Transform)) Remap(c, map);
            if (root.active) root.Activate();
            return map[original];
        }

        private static GameObject CopyTree(GameObject s, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject g = new GameObject(s.name) { active = s.active };
            map[s] = g;
            map[s.transform] = g.transform;
            g.transform.CopyLocal(s.transform);
            if (parent is not null) { g.transform.p = parent; parent.children.Add(g.transform); }
            foreach (Component c in s.components)
            {
                if (c is Transform) continue;
                // MemberwiseClone copies every field, private and non-serialized ones included,
                // and Remap copies arrays and lists shallowly, so plain class objects inside them
                // are shared with the original. Unity's Instantiate copies only serialized data:
                // the clone gets its own copies of serializable class values, and other fields
                // start at their initial values.
                Component k = (Component)c.MemberwiseClone();
                map[c] = k;
                g.Attach(k);
            }
            foreach (Transform child in s.transform.children) CopyTree(child.gameObject, g.transform, map);
            return g;
        }

        private static void Remap(Component c, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo f in Fields(c.GetType()))
            {
                object v = f.GetValue(c);
                if (v is Object o) { if (map.TryGetValue(o, out Object n)) f.SetValue(c, n); }
                else if (v is Delegate) f.SetValue(c, null); // events are not copied, as in Unity
                else if (v is Array a) { a = (Array)a.Clone(); for (int i = 0; i < a.Length; i++) if (a.GetValue(i) is Object e && map.TryGetValue(e, out Object n)) a.SetValue(n, i); f.SetValue(c, a); }
                else if (v is IList l && v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>))
                {
                    l = (IList)Activator.CreateInstance(v.GetType(), v);
                    for (int i = 0; i < l.Count; i++) if (l[i] is Object e && map.TryGetValue(e, out Object n)) l[i] = n;
                    f.SetValue(c, l);
                }
            }
        }

        // Instance fields declared below the engine's component bases.
        private static FieldInfo[] Fields(Type t)
        {
            if (fieldCache.TryGetValue(t, out FieldInfo[] fs)) return fs;
            List<FieldInfo> list = new List<FieldInfo>();
            for (Type x = t; x != typeof(MonoBehaviour) && x != typeof(Behaviour) && x != typeof(Component); x = x.BaseType)
                list.AddRange(x.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly));
            return fieldCache[t] = list.ToArray();
        }
    }

    // A part of a GameObject.
    public class Component : Object
    {
        internal GameObject go;

        public GameObject gameObject => go;
        public Transform transform => go.transform;
        public override string name { get => go.name; set => go.name = value; }
        public Camera camera => GetComponent<Camera>();
        public Renderer renderer => GetComponent<Renderer>();
        public Collider collider => GetComponent<Collider>();
        public Animation animation => GetComponent<Animation>();

        public T GetComponent<T>() where T : Component => go.GetComponent<T>();
        public T GetComponentInChildren<T>() where T : Component => go.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) where T : Component => go.GetComponentsInChildren<T>(includeInactive);

        internal override void Kill(bool notify)
        {
            // Destroying a Transform is silently ignored here. Unity refuses it and logs an error
            // that says to destroy the GameObject instead.
            if (this is Transform) return;
            destroyed = true;
            if (!go.dying) go.components.Remove(this);
        }
    }

    // A component that can be switched on and off.
    public class Behaviour : Component
    {
        private bool on = true;

        public bool enabled { get => on; set { if (on != value) { on = value; Toggled(value); } } }
        internal virtual void Toggled(bool value) { }
    }
}
