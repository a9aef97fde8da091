using System;
using System.Collections.Generic;
using UnityEngine;

namespace ObreDor
{
    public enum Ease
    {
        Linear,
        OutExpo
    }

    /// <summary>
    /// Runs value tweens frame by frame in real time, so windows animate while the game is paused.
    /// Each tween passes its target and a value between from and to to its callbacks.
    /// </summary>
    public class Tweener : MonoBehaviour
    {
        private readonly List<Tween> tweens = new List<Tween>();

        public Tween<T> addTween<T>(T target, float time, float from, float to)
        {
            Tween<T> tween = new Tween<T>(target, time, from, to);
            tweens.Add(tween);
            return tween;
        }

        /// <summary>Stops the tweens tagged with tag, raising their onCancel.</summary>
        public void removeTweens(object tag)
        {
            foreach (Tween tween in tweens.FindAll(t => Equals(t.tagObject, tag)))
            {
                tweens.Remove(tween);
                tween.Cancel();
            }
        }

        private void Update()
        {
            // A copy, since callbacks may add or remove tweens; one removed meanwhile is skipped.
            foreach (Tween tween in tweens.ToArray())
            {
                if (tweens.Contains(tween) && tween.Advance(Time.unscaledDeltaTime))
                    tweens.Remove(tween);
            }
        }
    }

    /// <summary>A running tween as the Tweener keeps it.</summary>
    public abstract class Tween
    {
        internal object tagObject;

        /// <summary>Moves time on; true once the tween has ended.</summary>
        internal abstract bool Advance(float deltaTime);

        internal abstract void Cancel();
    }

    public class Tween<T> : Tween
    {
        private readonly T target;
        private readonly float time, from, to;
        private float elapsed;
        private Ease easeType = Ease.Linear;
        private Action<T, float> updateAction;
        private Action<T> completeAction, cancelAction;

        internal Tween(T target, float time, float from, float to)
        {
            this.target = target;
            this.time = time;
            this.from = from;
            this.to = to;
        }

        public Tween<T> ease(Ease value)
        {
            easeType = value;
            return this;
        }

        public Tween<T> onUpdate(Action<T, float> action)
        {
            updateAction = action;
            return this;
        }

        public Tween<T> onComplete(Action<T> action)
        {
            completeAction = action;
            return this;
        }

        public Tween<T> onCancel(Action<T> action)
        {
            cancelAction = action;
            return this;
        }

        public Tween<T> tag(object value)
        {
            tagObject = value;
            return this;
        }

        internal override bool Advance(float deltaTime)
        {
            elapsed += deltaTime;
            float progress = time > 0 ? Mathf.Clamp01(elapsed / time) : 1;
            // OutExpo covers most of the way early and slows towards the end.
            float eased = easeType == Ease.OutExpo && progress < 1 ? 1 - (float) Math.Pow(2, -10 * progress) : progress;
            updateAction.CallCallback(target, from + (to - from) * eased);
            if (progress < 1)
                return false;
            completeAction.CallCallback(target);
            return true;
        }

        internal override void Cancel()
        {
            cancelAction.CallCallback(target);
        }
    }
}
