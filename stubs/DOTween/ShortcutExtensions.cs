// Stands in for DOTween's ShortcutExtensions: the DO* tweens on Transform, Camera and Material, and
// DOKill / DOComplete, which reach the tweens of exactly the object they are called on.
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>
    /// DOTween tweens on Transform, Camera and Material, plus DOKill and DOComplete by target. This
    /// RotateMode lacks DOTween's FastBeyond360, which sits second there, so WorldAxisAdd and
    /// LocalAxisAdd are numbered one lower than in DOTween.
    /// </summary>
    public enum RotateMode
    {
        Fast,
        WorldAxisAdd,
        LocalAxisAdd
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOOrthoSize(this Camera target, float endValue, float duration)
        {
            return Tweener.FloatTo(target, () => target.orthographicSize, x => target.orthographicSize = x, endValue, duration);
        }

        public static Tweener DOFade(this Material target, float endValue, float duration)
        {
            return Tweener.FadeTo(target, () => target.color, c => target.color = c, endValue, duration);
        }

        /// <summary>
        /// The snapping argument is ignored here and in the other move tweens. DOTween rounds the
        /// tweened values to whole numbers when it is true.
        /// </summary>
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return Tweener.VectorTo(target, () => target.position, v => target.position = v, endValue, duration);
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Tweener.FloatTo(target, () => target.position.y, y => { Vector3 v = target.position; v.y = y; target.position = v; }, endValue, duration);
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return Tweener.VectorTo(target, () => target.localPosition, v => target.localPosition = v, endValue, duration);
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Tweener.FloatTo(target, () => target.localPosition.x, x => { Vector3 v = target.localPosition; v.x = x; target.localPosition = v; }, endValue, duration);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Tweener.FloatTo(target, () => target.localPosition.y, y => { Vector3 v = target.localPosition; v.y = y; target.localPosition = v; }, endValue, duration);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return Tweener.VectorTo(target, () => target.localScale, v => target.localScale = v, endValue, duration);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tweener DOScaleX(this Transform target, float endValue, float duration)
        {
            return Tweener.FloatTo(target, () => target.localScale.x, x => { Vector3 v = target.localScale; v.x = x; target.localScale = v; }, endValue, duration);
        }

        public static Tweener DOScaleY(this Transform target, float endValue, float duration)
        {
            return Tweener.FloatTo(target, () => target.localScale.y, y => { Vector3 v = target.localScale; v.y = y; target.localScale = v; }, endValue, duration);
        }

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return Rotate(target, () => target.rotation, q => target.rotation = q, endValue, duration, mode);
        }

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return Rotate(target, () => target.localRotation, q => target.localRotation = q, endValue, duration, mode);
        }

        /// <summary>Fast turns to the Euler angles the shortest way; the Add modes turn by them about the local or world axes.</summary>
        private static Tweener Rotate(Transform target, DOGetter<Quaternion> get, DOSetter<Quaternion> set, Vector3 endValue, float duration, RotateMode mode)
        {
            return new Tweener(target, duration, () =>
            {
                Quaternion a = get();
                Vector3 from = a.eulerAngles;
                Vector3 change = mode != RotateMode.Fast ? endValue
                    : new Vector3(Shortest(endValue.x - from.x), Shortest(endValue.y - from.y), Shortest(endValue.z - from.z));
                return p => set(mode == RotateMode.Fast ? Quaternion.Euler(from + change * p)
                    : mode == RotateMode.LocalAxisAdd ? a * Quaternion.Euler(change * p) : Quaternion.Euler(change * p) * a);
            });
        }

        private static float Shortest(float angle)
        {
            angle %= 360;
            return angle > 180 ? angle - 360 : angle < -180 ? angle + 360 : angle;
        }

        /// <summary>X and Z move straight; Y hops numJumps times (OutQuad up and back) on its way to the end.</summary>
        public static Sequence DOLocalJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration, bool snapping = false)
        {
            return new Sequence(target, duration, () =>
            {
                Vector3 a = target.localPosition;
                return p =>
                {
                    float hop = p * numJumps % 1;
                    Vector3 v = a + (endValue - a) * p;
                    v.y = a.y + (endValue.y - a.y) * EaseCurve.Evaluate(Ease.OutQuad, p)
                        + jumpPower * EaseCurve.Evaluate(Ease.OutQuad, 1 - Mathf.Abs(2 * hop - 1));
                    target.localPosition = v;
                };
            });
        }

        public static int DOKill(this Component target, bool complete = false)
        {
            return TweenManager.Kill(target, complete);
        }

        public static int DOKill(this Material target, bool complete = false)
        {
            return TweenManager.Kill(target, complete);
        }

        /// <summary>Runs each of the target's tweens, started or still delayed, to its end, firing its callbacks.</summary>
        public static int DOComplete(this Component target, bool withCallbacks = false)
        {
            return TweenManager.Complete(target);
        }
    }
}
