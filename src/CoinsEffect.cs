using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

/// <summary>
/// "+N" stars label; the caller moves it for a second while it fades out and destroys itself.
/// </summary>
public class CoinsEffect : MonoBehaviour
{
    public Text text;

    public void SetText(int coins)
    {
        text.text = "+" + coins;
    }

    void Start()
    {
        text.DOFade(0.0f, 0.3f).SetDelay(0.7f).OnComplete(() => { Destroy(gameObject); });
    }
}
