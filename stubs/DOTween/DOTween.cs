// Stands in for DOTween's static entry points: Init makes the hidden engine object, To tweens a
// float through a getter and setter (it has no target, so no DOKill reaches it).
namespace DG.Tweening
{
    public static class DOTween
    {
        public static void Init()
        {
            TweenManager.Init();
        }

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return Tweener.FloatTo(null, getter, setter, endValue, duration);
        }
    }
}
