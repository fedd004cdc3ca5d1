using UnityEngine;
using DG.Tweening;

/// <summary>
/// Attention hint: every delay seconds the object shrinks to scaleStartValue of its size and pops
/// back to full size. The fields are set after AddComponent, so the pulse starts in Start.
/// </summary>
public class DNAnimatorShowScaleHint : MonoBehaviour
{
    public float scaleStartValue;
    public float delay;

    private Vector3 fullScale;

    void Start()
    {
        fullScale = transform.localScale;
        Pulse();
    }

    void Pulse()
    {
        transform.DOScale(fullScale * scaleStartValue, 0.15f).SetDelay(delay).SetEase(Ease.Linear).OnComplete(() =>
        {
            transform.DOScale(fullScale, 0.35f).SetEase(Ease.OutBack).OnComplete(Pulse);
        });
    }
}
