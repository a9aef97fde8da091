// Stand-in for the Unity engine: GameObject and Transform.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    // A scene object: a Transform and components. Prefabs (EngineHost.NewPrefab) are assets outside the scene.
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true, isAsset, keep, dying;

        public Transform transform { get; }
        public bool activeSelf => active;

        public bool activeInHierarchy
        {
            get { for (Transform t = transform; t is not null; t = t.p) if (!t.gameObject.active) return false; return true; }
        }

        // True unless the object is destroyed or lies under a prefab.
        internal bool InScene => !destroyed && !transform.root.gameObject.isAsset;

        public GameObject(string name)
        {
            this.name = name;
            Attach(transform = new Transform());
            EngineHost.objects.Add(this);
        }

        internal void Attach(Component c)
        {
            c.go = this;
            c.destroyed = false;
            components.Add(c);
            if (c is MonoBehaviour m) m.Register();
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            if (c is MonoBehaviour m && activeInHierarchy && InScene) m.Wake();
            return c;
        }

        public T GetComponent<T>() where T : Component => (T)GetComponent(typeof(T));

        public Component GetComponent(Type type)
        {
            foreach (Component c in components) if (type.IsInstanceOfType(c)) return c;
            return null;
        }

        public T GetComponentInChildren<T>() where T : Component
        {
            T[] all = GetComponentsInChildren<T>();
            return all.Length > 0 ? all[0] : null;
        }

        // Components of this object and its descendants; inactive objects only if asked.
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) where T : Component
        {
            List<T> list = new List<T>();
            Collect(list, includeInactive);
            return list.ToArray();
        }

        private void Collect<T>(List<T> list, bool includeInactive)
        {
            if (!active && !includeInactive) return;
            foreach (Component c in components) if (c is T t) list.Add(t);
            foreach (Transform child in transform.children) child.gameObject.Collect(list, includeInactive);
        }

        // Calls the named method (any visibility) on each script of an active object.
        public void SendMessage(string methodName, object value = null)
        {
            if (!activeInHierarchy) return;
            // A name that no script defines is passed over silently here. Unity's SendMessage,
            // with its default RequireReceiver option, logs an error when no component receives
            // the message.
            foreach (Component c in components.ToArray()) if (c is MonoBehaviour m && !m.destroyed) Messages.Send(m, methodName, value);
        }

        public void SetActive(bool value)
        {
            if (active == value) return;
            bool was = activeInHierarchy && InScene;
            active = value;
            if (was == (activeInHierarchy && InScene)) return;
            if (value) Activate(); else Deactivate();
        }

        // Awake (first time) and OnEnable on the scripts of this subtree.
        internal void Activate()
        {
            foreach (Component c in components.ToArray()) if (c is MonoBehaviour m && !m.destroyed && active) m.Wake();
            foreach (Transform child in transform.children.ToArray()) if (child.gameObject.active && active) child.gameObject.Activate();
        }

        // OnDisable on the scripts of this subtree; their coroutines stop.
        internal void Deactivate()
        {
            foreach (Component c in components.ToArray())
                if (c is MonoBehaviour m && m.awoken) { m.StopAllCoroutines(); if (m.enabled) Messages.Send(m, "OnDisable"); }
            foreach (Transform child in transform.children.ToArray()) if (child.gameObject.active) child.gameObject.Deactivate();
        }

        // Children first; each script gets OnDisable (if it was live) and OnDestroy (if it woke).
        internal override void Kill(bool notify)
        {
            if (destroyed) return;
            dying = true;
            foreach (Transform child in transform.children.ToArray()) child.gameObject.Kill(notify);
            foreach (Component c in components.ToArray()) c.Kill(notify);
            transform.destroyed = true;
            if (transform.p is not null) transform.p.children.Remove(transform);
            destroyed = true;
        }
    }

    // Position, rotation and scale in a parent/children hierarchy.
    public sealed class Transform : Component
    {
        internal Transform p;
        internal readonly List<Transform> children = new List<Transform>();
        private Vector3 lp, ls = Vector3.one;
        private Quaternion lr = Quaternion.identity;

        internal Transform() { }

        public Vector3 localPosition { get => lp; set => lp = value; }
        public Quaternion localRotation { get => lr; set => lr = value; }
        public Vector3 localScale { get => ls; set => ls = value; }
        public Vector3 position { get => p is null ? lp : p.Point(lp); set => lp = p is null ? value : p.InversePoint(value); }
        public Quaternion rotation { get => p is null ? lr : p.rotation * lr; set => lr = p is null ? value : Quaternion.Inverse(p.rotation) * value; }
        public Vector3 lossyScale => p is null ? ls : Vector3.Scale(p.lossyScale, ls);
        public Vector3 forward => rotation * Vector3.forward;
        public Transform root { get { Transform t = this; while (t.p is not null) t = t.p; return t; } }
        public int childCount => children.Count;

        // Setting the parent keeps the world position, rotation and scale, as Unity does.
        public Transform parent
        {
            get => p;
            set
            {
                Vector3 wp = position, wsc = lossyScale;
                Quaternion wr = rotation;
                p?.children.Remove(this);
                p = value;
                value?.children.Add(this);
                position = wp;
                rotation = wr;
                Vector3 s = p is null ? Vector3.one : p.lossyScale;
                ls = new Vector3(Div(wsc.x, s.x), Div(wsc.y, s.y), Div(wsc.z, s.z));
            }
        }

        /// <summary>
        /// An index outside 0 to childCount - 1 throws the list's ArgumentOutOfRangeException here.
        /// Unity throws a UnityException saying the transform child is out of bounds.
        /// </summary>
        public Transform GetChild(int index) => children[index];
        public void Rotate(Vector3 eulerAngles) => lr = lr * Quaternion.Euler(eulerAngles.x, eulerAngles.y, eulerAngles.z);

        internal void CopyLocal(Transform t) { lp = t.lp; lr = t.lr; ls = t.ls; }
        private Vector3 Point(Vector3 v) { v = lr * Vector3.Scale(ls, v) + lp; return p is null ? v : p.Point(v); }

        private Vector3 InversePoint(Vector3 v)
        {
            if (p is not null) v = p.InversePoint(v);
            v = Quaternion.Inverse(lr) * (v - lp);
            return new Vector3(Div(v.x, ls.x), Div(v.y, ls.y), Div(v.z, ls.z));
        }

        private static float Div(float a, float b) => b == 0 ? 0 : a / b;
    }
}
