/*
 * Base for pointer-driven GUI objects: the input handlers return false, meaning not handled, and
 * SetHandler and the show and hide animations do nothing until overridden.
 */
using UnityEngine;

public class DNGuiObject : DNGameObject
{
    /// <summary>
    /// Read by most of the button hit tests to refuse input while false.
    /// </summary>
    public bool inputEnabled = true;

    public virtual bool OnMouseDown(Vector2 pos)
    {
        return false;
    }
    public virtual bool OnMouseUp(Vector2 pos)
    {
        return false;
    }
    public virtual bool OnMouseMove(Vector2 pos)
    {
        return false;
    }
    public virtual void SetHandler(System.Action handler)
    {
    }

    public virtual void RunShowWithAlphaAnim(float delay = 0)
    {
        
    }

    public virtual void RunHideWithAlphaAnim(float delay = 0)
    {
        
    }
}
