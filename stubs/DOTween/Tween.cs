// Stands in for DOTween's tween types. A tween waits out its delay, then reads its start value,
// moves its property along its ease each update (OnUpdate every step) and fires OnComplete once.
using System;
using UnityEngine;
using Object = UnityEngine.Object;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public delegate T DOGetter<out T>();

    public delegate void DOSetter<in T>(T pNewValue);

    public abstract class Tween
    {
        internal readonly Object target;
        internal float delay;
        internal Ease ease = Ease.OutQuad;
        internal TweenCallback onComplete;
        internal TweenCallback onUpdate;
        internal bool killed;
        private readonly float duration;
        private readonly Func<Action<float>> begin;
        private Action<float> apply;
        private float waited;
        private float elapsed;

        /// <summary>begin reads the start value and returns the setter for an eased progress.</summary>
        internal Tween(Object target, float duration, Func<Action<float>> begin)
        {
            this.target = target;
            this.duration = duration;
            this.begin = begin;
            TweenManager.Add(this);
        }

        /// <summary>Advances dt seconds; infinity jumps to the end, as DOComplete does.</summary>
        internal void Step(float dt)
        {
            if (killed)
            {
                return;
            }
            if ((object)target != null && target == null)
            {
                TweenManager.Remove(this);
                return;
            }
            if (apply == null)
            {
                waited += dt;
                if (waited <= delay)
                {
                    return;
                }
                dt = Math.Min(dt, waited - delay);
                apply = begin();
            }
            elapsed += dt;
            float p = duration > 0 ? Math.Min(elapsed / duration, 1f) : 1f;
            apply(EaseCurve.Evaluate(ease, p));
            Fire(onUpdate);
            if (p >= 1 && !killed)
            {
                TweenManager.Remove(this);
                Fire(onComplete);
            }
        }

        private static void Fire(TweenCallback callback)
        {
            try
            {
                callback?.Invoke();
            }
            catch (Exception e)
            {
                // Safe mode, as in DOTween: a callback's exception is logged and the tweens carry on.
                Debug.LogWarning("DOTween callback: " + e);
                if (Debug.throwOnException)
                {
                    throw;
                }
            }
        }
    }

    public sealed class Tweener : Tween
    {
        internal Tweener(Object target, float duration, Func<Action<float>> begin) : base(target, duration, begin)
        {
        }

        internal static Tweener FloatTo(Object target, DOGetter<float> get, DOSetter<float> set, float end, float duration)
        {
            return new Tweener(target, duration, () => { float a = get(); return p => set(a + (end - a) * p); });
        }

        internal static Tweener VectorTo(Object target, DOGetter<Vector3> get, DOSetter<Vector3> set, Vector3 end, float duration)
        {
            return new Tweener(target, duration, () => { Vector3 a = get(); return p => set(a + (end - a) * p); });
        }

        internal static Tweener ColorTo(Object target, DOGetter<Color> get, DOSetter<Color> set, Color end, float duration)
        {
            return new Tweener(target, duration, () => { Color a = get(); return p => set(a + (end - a) * p); });
        }

        /// <summary>Tweens only the alpha of a colour.</summary>
        internal static Tweener FadeTo(Object target, DOGetter<Color> get, DOSetter<Color> set, float end, float duration)
        {
            return FloatTo(target, () => get().a, a => { Color c = get(); c.a = a; set(c); }, end, duration);
        }
    }

    public sealed class Sequence : Tween
    {
        internal Sequence(Object target, float duration, Func<Action<float>> begin) : base(target, duration, begin)
        {
        }
    }
}
