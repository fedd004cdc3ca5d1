/*
 * Fills its Text with the current-language string for textID when run as a show tween, and scales
 * the Text down uniformly when it is too wide.
 */
using UnityEngine;
using UnityEngine.UI;

public class DNLocalizator : DNShowGuiTweenBase
{
    public string textID;
    public float maxWidth = 10000;

    public override void Run()
    {
        Text text_object = GetComponent<Text>();

        if (text_object)
        {
            text_object.text = DNStringManager.GetInstance().GetString(textID);
            // For a preferred width of 500 and maxWidth 400, the scale becomes 0.8 on x and y,
            // while z becomes 0.
            if (text_object.preferredWidth > maxWidth)
            {
                float mult = maxWidth / text_object.preferredWidth;
                text_object.transform.localScale = new Vector3(mult, mult);
            }
        }
        else
        {
            Debug.LogError("object has no text component");
        }
    }
}
