/*
 * Flip mirrors the sprite horizontally and moves the text label to the other side, so the text
 * itself is not mirrored.
 */
using UnityEngine;

public class FlagController : MonoBehaviour
{
    public DNBitmapText text;
    public SpriteRenderer sprite;
    
    public void Flip()
    {
        // The sprite x scale is set to -1, not negated, while the text x is negated, so a second
        // call moves the text back and leaves the sprite mirrored.
        sprite.transform.localScale = new Vector3(-1, 1, 1);
        text.transform.localPosition = new Vector3(-text.transform.localPosition.x, text.transform.localPosition.y,
            text.transform.localPosition.z);
    }
}
