// Stands in for DOTween's Ease (the values the game uses) and its ease curves (Penner's equations,
// with DOTween's default overshoot).
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>
    /// Only these seven eases exist here. DOTween's Ease starts with Unset and holds many more, so
    /// the numbers differ: Linear is 0 here and 1 there.
    /// </summary>
    public enum Ease
    {
        Linear,
        InOutSine,
        OutQuad,
        InBack,
        OutBack,
        InOutBack,
        OutBounce
    }

    internal static class EaseCurve
    {
        private const float S = 1.70158f;
        private const float S2 = S * 1.525f;

        /// <summary>The eased progress for a linear progress t in [0, 1].</summary>
        internal static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.Linear:
                    return t;
                case Ease.InOutSine:
                    return -0.5f * (Mathf.Cos(Mathf.PI * t) - 1);
                case Ease.OutQuad:
                    return -t * (t - 2);
                case Ease.InBack:
                    return t * t * ((S + 1) * t - S);
                case Ease.OutBack:
                    t -= 1;
                    return t * t * ((S + 1) * t + S) + 1;
                case Ease.InOutBack:
                    t *= 2;
                    if (t < 1)
                    {
                        return 0.5f * t * t * ((S2 + 1) * t - S2);
                    }
                    t -= 2;
                    return 0.5f * (t * t * ((S2 + 1) * t + S2) + 2);
                default:
                    return Bounce(t);
            }
        }

        private static float Bounce(float t)
        {
            if (t < 1 / 2.75f)
            {
                return 7.5625f * t * t;
            }
            if (t < 2 / 2.75f)
            {
                t -= 1.5f / 2.75f;
                return 7.5625f * t * t + 0.75f;
            }
            if (t < 2.5f / 2.75f)
            {
                t -= 2.25f / 2.75f;
                return 7.5625f * t * t + 0.9375f;
            }
            t -= 2.625f / 2.75f;
            return 7.5625f * t * t + 0.984375f;
        }
    }
}
