// Stand-in for HOTween v1 (Holoville): tweens that drive a named field or property frame by frame.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Holoville.HOTween
{
    public enum EaseType { Linear }

    public class TweenDelegate
    {
        public delegate void TweenCallback();
        public delegate void TweenCallbackWParms(TweenEvent e);
    }

    public class TweenEvent { }

    public class TweenParms
    {
        internal readonly List<KeyValuePair<string, object>> props = new List<KeyValuePair<string, object>>();
        internal float timeScale = 1f;
        internal TweenDelegate.TweenCallback onUpdate, onComplete;
        internal TweenDelegate.TweenCallbackWParms onCompleteWParms;

        public TweenParms Prop(string propName, object endVal)
        {
            props.Add(new KeyValuePair<string, object>(propName, endVal));
            return this;
        }

        /// Linear is the only ease the game asks for.
        public TweenParms Ease(EaseType easeType) { return this; }

        public TweenParms TimeScale(float scale) { timeScale = scale; return this; }

        public TweenParms OnUpdate(TweenDelegate.TweenCallback f) { onUpdate = f; return this; }

        public TweenParms OnComplete(TweenDelegate.TweenCallback f) { onComplete = f; return this; }

        public TweenParms OnComplete(TweenDelegate.TweenCallbackWParms f) { onCompleteWParms = f; return this; }
    }

    public abstract class ABSTweenComponent
    {
        public float timeScale { get; set; }
        internal bool killed;

        /// Stops the tween where it is; no callback is called.
        public void Kill() { killed = true; }
    }

    public class Tweener : ABSTweenComponent
    {
        private class Part
        {
            public FieldInfo field;
            public PropertyInfo property;
            public object from, to;
        }

        private const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        private readonly object target;
        private readonly float duration;
        private readonly TweenParms parms;
        private readonly List<Part> parts = new List<Part>();
        private float elapsed;

        internal Tweener(object target, float duration, TweenParms parms)
        {
            this.target = target;
            this.duration = duration;
            this.parms = parms;
            timeScale = parms.timeScale;
            foreach (KeyValuePair<string, object> prop in parms.props)
            {
                Part part = new Part();
                for (Type t = target.GetType(); t != null && part.field == null && part.property == null; t = t.BaseType)
                {
                    part.property = t.GetProperty(prop.Key, Flags | BindingFlags.DeclaredOnly);
                    if (part.property == null)
                        part.field = t.GetField(prop.Key, Flags | BindingFlags.DeclaredOnly);
                }
                if (part.field == null && part.property == null)
                {
                    // As HOTween does: a missing member is reported and skipped.
                    Debug.LogWarning("HOTween: " + target.GetType().Name + " has no member " + prop.Key);
                    continue;
                }
                Type type = part.field != null ? part.field.FieldType : part.property.PropertyType;
                part.from = part.field != null ? part.field.GetValue(target) : part.property.GetValue(target, null);
                part.to = prop.Value is IConvertible ? Convert.ChangeType(prop.Value, type) : prop.Value;
                parts.Add(part);
            }
        }

        /// A tween on a destroyed Unity object is over.
        internal bool TargetGone
        {
            get { return target is UnityEngine.Object o && o == null; }
        }

        /// Advances by dt seconds; true once complete.
        internal bool Tick(float dt)
        {
            elapsed += dt * timeScale;
            bool done = elapsed >= duration;
            float k = done ? 1f : elapsed / duration;
            foreach (Part part in parts)
            {
                object v = Interpolate(part.from, part.to, k);
                if (part.field != null)
                    part.field.SetValue(target, v);
                else
                    part.property.SetValue(target, v, null);
            }
            if (parms.onUpdate != null)
                parms.onUpdate();
            if (done)
            {
                if (parms.onComplete != null)
                    parms.onComplete();
                if (parms.onCompleteWParms != null)
                    parms.onCompleteWParms(new TweenEvent());
            }
            return done;
        }

        private static object Interpolate(object a, object b, float k)
        {
            if (a is float)
                return (float)a + ((float)b - (float)a) * k;
            if (a is int)
                return (int)Math.Round((int)a + ((int)b - (int)a) * k);
            if (a is Vector3)
                return (Vector3)a + ((Vector3)b - (Vector3)a) * k;
            if (a is Color)
            {
                Color c = (Color)a, d = (Color)b;
                return new Color(c.r + (d.r - c.r) * k, c.g + (d.g - c.g) * k, c.b + (d.b - c.b) * k, c.a + (d.a - c.a) * k);
            }
            if (a is Quaternion)
                return Slerp((Quaternion)a, (Quaternion)b, k);
            // Types other than float, int, Vector3, Color and Quaternion keep their start value
            // and jump to the end value on completion, whereas HOTween tweens types such as
            // Vector2 and Rect smoothly through its plug-ins.
            return k < 1f ? a : b;
        }

        private static Quaternion Slerp(Quaternion p, Quaternion q, float k)
        {
            float dot = p.x * q.x + p.y * q.y + p.z * q.z + p.w * q.w;
            float sign = dot < 0f ? -1f : 1f;
            dot *= sign;
            float wp = 1f - k, wq = k * sign;
            if (dot < 0.9995f)
            {
                float angle = (float)Math.Acos(dot), sin = (float)Math.Sin(angle);
                wp = (float)Math.Sin(wp * angle) / sin;
                wq = (float)Math.Sin(k * angle) / sin * sign;
            }
            Quaternion r = new Quaternion(p.x * wp + q.x * wq, p.y * wp + q.y * wq, p.z * wp + q.z * wq, p.w * wp + q.w * wq);
            float n = (float)Math.Sqrt(r.x * r.x + r.y * r.y + r.z * r.z + r.w * r.w);
            return new Quaternion(r.x / n, r.y / n, r.z / n, r.w / n);
        }
    }

    /// The hidden driver: one kept-alive object whose Update advances every tween by game time.
    public class HOTween : MonoBehaviour
    {
        private static HOTween driver;
        private static readonly List<Tweener> tweens = new List<Tweener>();

        public static Tweener To(object target, float duration, TweenParms parms)
        {
            if (driver == null)
            {
                // A new driver means the old one (and the scene its tweens drove) is gone.
                tweens.Clear();
                GameObject go = new GameObject("HOTween");
                DontDestroyOnLoad(go);
                driver = go.AddComponent<HOTween>();
            }
            Tweener tweener = new Tweener(target, duration, parms);
            tweens.Add(tweener);
            return tweener;
        }

        private void Update()
        {
            foreach (Tweener t in tweens.ToArray())
            {
                if (t.killed || t.TargetGone || t.Tick(Time.deltaTime))
                    tweens.Remove(t);
            }
        }
    }
}
