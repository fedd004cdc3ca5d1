// Stands in for DOTween's ShortcutExtensions43: the SpriteRenderer tweens.
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions43
    {
        public static Tweener DOColor(this SpriteRenderer target, Color endValue, float duration)
        {
            return Tweener.ColorTo(target, () => target.color, c => target.color = c, endValue, duration);
        }

        public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration)
        {
            return Tweener.FadeTo(target, () => target.color, c => target.color = c, endValue, duration);
        }
    }
}
