/*
 * Plays an "upgrade completed" banner once. On Start, the back and text fade in while the object
 * unfolds vertically from zero height. The localized text is shrunk if it is too wide, and after
 * 2.2 s both fade out and the object destroys itself.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class UpgradeCompletedEffectController : MonoBehaviour
{
    public Text text;
    public SpriteRenderer back;

    void Start()
    {
        back.color = new Color(back.color.r, back.color.g, back.color.b, 0.0f);
        back.DOFade(1.0f, 0.3f);
        text.color = new Color(text.color.r, text.color.g, text.color.b, 0.0f);
        text.DOFade(1.0f, 0.3f);

        transform.localScale = new Vector3(1.0f, 0.0f, 1.0f);
        transform.DOScaleY(1.0f, 0.4f);

        text.text = DNStringManager.GetInstance().GetString("UPGRADE_COMPLETED");
        // Text wider than 800 is scaled uniformly to fit: a preferred width of 1000 gives a scale
        // of 0.8.
        if (text.preferredWidth > 800.0f)
        {
            text.transform.localScale = Vector3.one * 800.0f / text.preferredWidth;
        }

        text.DOFade(0.0f, 0.3f).SetDelay(2.2f);
        // Destruction is tied to the back's fade completing, about 2.5 s after Start.
        back.DOFade(0.0f, 0.3f).SetDelay(2.2f).OnComplete(() => { Destroy(gameObject); });
    }
}
