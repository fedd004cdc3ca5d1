/*
 * Text button that fires its handler on a release inside a fixed box after a press inside it, and
 * plays the click sound when a handler is set. The pressed state is only a flag. The selector
 * sprite is shown or hidden separately through SetSelectedMode.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class DNButtonText : DNButtonBase
{
    public Text label;
    public SpriteRenderer selector;

    protected bool selected = false;

    public override void Init()
    {
        Select(false);
    }

    public override bool OnMouseDown(Vector2 pos)
    {
        if (HitTestSmart(pos))
        {
            Select(true);
            return true;
        }
        return false;
    }

    public override bool OnMouseUp(Vector2 pos)
    {
        if (selected && HitTestSmart(pos))
        {
            if (callback != null)
            {
                DNSoundManager.GetInstance().PlaySound("click", 1f);

                callback();
            }
            Select(false);
            return true;
        }
        else if (selected)
        {
            Select(false);
            return false;
        }
        return false;
    }

    public void SetSelectedMode(bool selected_mode)
    {
        if (selected_mode)
        {
            selector.gameObject.SetActive(true);
        } else
        {
            selector.gameObject.SetActive(false);
        }
    }

    public void InitAllData()
    {
        // Sets the selector's x scale to 6.25 times this button's local x scale, keeps its y scale
        // and sets z to 1.
        selector.transform.localScale = new Vector3(6.25f * this.transform.localScale.x, selector.transform.localScale.y, 1);
    }

    private void Select(bool selected)
    {
        this.selected = selected;
    }

    protected override bool HitTestSmart(Vector2 pos)
    {
        // Also refuses input while this component or its GameObject is inactive.
        if (!inputEnabled || !isActiveAndEnabled)
            return false;

        // Fixed half-extents in world units, independent of label size and hitZoneScale. Example:
        // for a button at (0,0), a point at (150,40) hits and (150,60) misses.
        float w = 200;
        float h = 50;

        return pos.x > transform.position.x - w && pos.x < transform.position.x + w && pos.y > transform.position.y - h && pos.y < transform.position.y + h;
    }
}
