// Stands in for DOTween's TweenManager: the live tweens in creation order, ticked by the hidden
// engine object, and found by their exact target for DOKill and DOComplete.
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace DG.Tweening
{
    internal static class TweenManager
    {
        private static readonly List<Tween> tweens = new List<Tween>();
        private static DOTweenComponent engine;

        internal static void Init()
        {
            DropStale();
            if ((object)engine == null)
            {
                engine = new GameObject("[DOTween]").AddComponent<DOTweenComponent>();
            }
        }

        /// <summary>When a scene reset has destroyed the engine object, the old scene's tweens go with it.</summary>
        private static void DropStale()
        {
            if ((object)engine != null && engine == null)
            {
                tweens.Clear();
                engine = null;
            }
        }

        internal static void Add(Tween t)
        {
            DropStale();
            tweens.Add(t);
        }

        internal static void Remove(Tween t)
        {
            t.killed = true;
            tweens.Remove(t);
        }

        /// <summary>Callbacks may add or kill tweens meanwhile; new ones first step next update.</summary>
        internal static void Update(float dt)
        {
            if (dt <= 0)
            {
                return;
            }
            foreach (Tween t in tweens.ToArray())
            {
                t.Step(dt);
            }
        }

        internal static int Complete(Object target)
        {
            List<Tween> found = tweens.FindAll(t => ReferenceEquals(t.target, target));
            foreach (Tween t in found)
            {
                t.Step(float.PositiveInfinity);
            }
            return found.Count;
        }

        internal static int Kill(Object target, bool complete)
        {
            if (complete)
            {
                Complete(target);
            }
            List<Tween> found = tweens.FindAll(t => ReferenceEquals(t.target, target));
            found.ForEach(Remove);
            return found.Count;
        }
    }
}
