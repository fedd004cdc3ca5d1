/*
 * Fit shrinks the Text evenly when its preferred width exceeds maxWidth; a text that already fits
 * keeps its current scale.
 */
using UnityEngine;
using UnityEngine.UI;

public class DNTextFitter : MonoBehaviour
{
    public float maxWidth = 1000;
    public void Fit()
    {
        Text text = GetComponent<Text>();
        if (text.preferredWidth > maxWidth)
        {
            // A preferred width of 1250 with maxWidth 1000 gives a scale of 0.8.
            float scale = maxWidth / text.preferredWidth;
            text.transform.localScale = new Vector3(scale, scale);
        }
    }
}
