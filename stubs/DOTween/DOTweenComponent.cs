// Stands in for DOTween's hidden DOTweenComponent: the engine object whose Update ticks the tweens.
using UnityEngine;

namespace DG.Tweening
{
    internal sealed class DOTweenComponent : MonoBehaviour
    {
        private void Update()
        {
            TweenManager.Update(Time.deltaTime);
        }
    }
}
