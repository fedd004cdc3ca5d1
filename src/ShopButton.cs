/*
 * A shop button that selects itself when pressed inside a hit box taken from its icon. It fires
 * the callback when released still inside and within 30 units of the press point. Show and hide
 * fade the icon, the coin icon, the price label and the icon's child sprites.
 */
using UnityEngine;

using DG.Tweening;
using UnityEngine.UI;

public class ShopButton : DNButtonBase
{
    public SpriteRenderer icon;
    public int ballId;
    public GameObject selectRect;

    public SpriteRenderer coinIcon;
    public Text priceLabel;

    protected bool selected;
    private Vector2 mouseDownPos = Vector2.zero;

    public override void Init()
    {
        Select(false);
    }

    public override bool OnMouseDown(Vector2 pos)
    {
        if (HitTestSmart(pos))
        {
            mouseDownPos = pos;
            Select(true);
            return true;
        }
        return false;
    }

    public override bool OnMouseUp(Vector2 pos)
    {
        // Any release clears the selection; the callback only fires if the pointer is still over
        // the button, so a drag of 30 units or more cancels the press.
        if (selected)
        {
            if (HitTestSmart(pos))
            {
                if (Vector2.Distance(pos, mouseDownPos) < 30)
                {
                    if (callback != null)
                    {
                        callback();
                    }
                    Select(false);
                    return true;
                }
            }
            Select(false);
        }
        return false;
    }

    private void Select(bool selected)
    {
        this.selected = selected;
    }

    protected override bool HitTestSmart(Vector2 pos)
    {
        // Disabled input or an inactive button never registers a hit.
        if (!inputEnabled || !isActiveAndEnabled)
        {
            return false;
        }
        // Half-extents of the hit box around the button's position, from the icon's world bounds
        // scaled by the hit-zone factors.
        float rectX = icon.bounds.size.x * hitZoneScaleX * 0.5f;//additional 0.5f as a half of size
        float rectY = icon.bounds.size.y * hitZoneScaleY * 0.5f;
        if (pos.x > transform.position.x - rectX && pos.x < transform.position.x + rectX &&
            pos.y > transform.position.y - rectY && pos.y < transform.position.y + rectY)
        {
            return true;
        }
        return false;
    }

    public override void RunShowWithAlphaAnim(float delay = 0)
    {
        if (icon)
        {
            // Only the icon is reset to transparent first; the coin icon, label and children fade
            // up from whatever alpha they already have, 0.1 s later.
            icon.color = new Color(1, 1, 1, 0);
            icon.DOFade(1, 0.3f).SetDelay(delay);
            coinIcon.DOFade(1, 0.3f).SetDelay(delay + 0.1f);
            priceLabel.DOFade(1, 0.3f).SetDelay(delay + 0.1f);
            for (int i = 0; i < icon.transform.childCount; i++)
            {
                icon.transform.GetChild(i).GetComponent<SpriteRenderer>().DOFade(1, 0.3f).SetDelay(delay + 0.1f);
            }
        }
    }

    public override void RunHideWithAlphaAnim(float delay = 0)
    {
        if (icon)
        {
            icon.DOFade(0, 0.3f).SetDelay(delay + 0.1f);
            coinIcon.DOFade(0, 0.3f).SetDelay(delay + 0.1f);
            priceLabel.DOFade(0, 0.3f).SetDelay(delay + 0.1f);
            for (int i = 0; i < icon.transform.childCount; i++)
            {
                icon.transform.GetChild(i).GetComponent<SpriteRenderer>().DOFade(0, 0.3f).SetDelay(delay + 0.1f);
            }
        }
    }
}
