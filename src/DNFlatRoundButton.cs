/*
 * Round button: a press within radius of the object's world position plays the click sound and
 * runs the callback at once.
 */
using UnityEngine;

public class DNFlatRoundButton : DNButtonBase
{
    protected bool selected = false;

    public float radius;
    
    public override bool OnMouseDown(Vector2 pos)
    {
        if (HitTestSmart(pos))
        {
            DNSoundManager.GetInstance().PlaySound("click", 1);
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
        // The position converts to Vector2, so z is dropped. A press exactly at radius still
        // counts.
        return Vector2.Distance(pos, gameObject.transform.position) <= radius;
    }
}
