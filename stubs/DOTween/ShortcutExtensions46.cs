// Stands in for DOTween's ShortcutExtensions46 (the game names this class): the UI Text tweens.
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions46
    {
        public static Tweener DOColor(this Text target, Color endValue, float duration)
        {
            return Tweener.ColorTo(target, () => target.color, c => target.color = c, endValue, duration);
        }

        public static Tweener DOFade(this Text target, float endValue, float duration)
        {
            return Tweener.FadeTo(target, () => target.color, c => target.color = c, endValue, duration);
        }
    }
}
