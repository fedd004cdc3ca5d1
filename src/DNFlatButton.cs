/*
 * Fires the callback right away on a press inside a box sized from picture's world bounds, with no
 * pressed look, no sound and no release handling. Init replaces the scene-assigned picture with
 * the object's own SpriteRenderer.
 */
using UnityEngine;
using UnityEngine.UI;

public class DNFlatButton : DNButtonBase
{
    protected bool selected = false;
    public SpriteRenderer picture;

    public override void Init()
    {
        picture = GetComponent<SpriteRenderer>();
    }

    public override bool OnMouseDown(Vector2 pos)
    {
        if (HitTestSmart(pos))
        {
            if (callback != null)
            {
                callback();
            }
            return true;
        }
        return false;
    }

    protected override bool HitTestSmart(Vector2 pos)
    {
        // Only inputEnabled is checked here; the active state of the object is not.
        if (!inputEnabled)
        {
            return false;
        }
        float hitZoneSizeX = (picture.bounds.size.x * hitZoneScaleX) / 2f;
        float hitZoneSizeY = (picture.bounds.size.y * hitZoneScaleY) / 2f;
        return pos.x > transform.position.x - hitZoneSizeX && pos.x < transform.position.x + hitZoneSizeX
                                                          && pos.y > transform.position.y - hitZoneSizeY && pos.y < transform.position.y + hitZoneSizeY;
    }
}
