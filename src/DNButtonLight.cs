/*
 * Day/night toggle button that shows one of two icons according to the night-mode flag in
 * GameData. Init picks the icon to show. A press inside the current icon's box flips the flag,
 * swaps which icon is enabled, plays the click sound and calls the handler. curIcon tracks the
 * visible icon and is used for hit testing and fades.
 */
using UnityEngine;
using DG.Tweening;

public class DNButtonLight : DNButtonBase
{
    public SpriteRenderer iconNightMode;
    public SpriteRenderer iconDayMode;

    private SpriteRenderer curIcon;

    public override void Init()
    {
        // Shifts each icon 0.01 toward negative z from where it currently sits, so repeated Init
        // calls add up.
        iconNightMode.transform.localPosition += new Vector3(0, 0, -0.01f);
        iconDayMode.transform.localPosition += new Vector3(0, 0, -0.01f);

        if (!GameData.GetInstance().IsNightMode())
        {
            iconDayMode.enabled = true;
            iconNightMode.enabled = false;

            curIcon = iconDayMode;
        }
        else
        {
            curIcon = iconNightMode;

            iconDayMode.enabled = false;
            iconNightMode.enabled = true;
        }
    }

    /// <summary>
    /// Acts on press with no release step, returning true only when the press lands inside the
    /// icon's box.
    /// </summary>
    public override bool OnMouseDown(Vector2 pos)
    {
        if (HitTestSmart(pos))
        {
            ToggleNightMode();
            DNSoundManager.GetInstance().PlaySound("click", 1f);
            return true;
        }
        return false;
    }

    private void ToggleNightMode()
    {
        GameData.GetInstance().SetNightMode(!GameData.GetInstance().IsNightMode());

        // Flips both renderers instead of reading the new flag, so they match GameData only while
        // exactly one is enabled, which Init sets up.
        iconDayMode.enabled = !iconDayMode.enabled;
        iconNightMode.enabled = !iconNightMode.enabled;

        curIcon = !iconDayMode.enabled ? iconNightMode : iconDayMode;

        // The handler runs after the flag and icons change, so it sees the new mode.
        if (callback != null)
        {
            callback();
        }
    }

    /// <summary>
    /// The hit box is centred on the button's transform, with half-extents from the current icon.
    /// bounds is already in world units, scale included.
    /// </summary>
    protected override bool HitTestSmart(Vector2 pos)
    {
        if (!base.HitTestSmart(pos))
        {
            return false;
        }
        // Example: a 2 by 1 icon with hitZoneScaleX 1.5 gives w 1.5 and h 0.5; the strict
        // comparisons exclude the edges.
        float w = curIcon.bounds.size.x * hitZoneScaleX * 0.5f;
        float h = curIcon.bounds.size.y * hitZoneScaleY * 0.5f;

        return pos.x > transform.position.x - w && pos.x < transform.position.x + w && pos.y > transform.position.y - h && pos.y < transform.position.y + h;
    }

    public override void RunShowWithAlphaAnim(float delay = 0)
    {
        // Only the visible icon is faded; the hidden one keeps whatever alpha it had.
        curIcon.color = new Color(1, 1, 1, 0);
        curIcon.DOFade(1f, 0.3f).SetDelay(delay);
    }

    public override void RunHideWithAlphaAnim(float delay = 0)
    {
        // The fade-out starts 0.1 later than the requested delay.
        curIcon.DOFade(0f, 0.3f).SetDelay(delay + 0.1f);
    }
}
