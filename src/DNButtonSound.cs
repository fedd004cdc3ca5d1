/*
 * Sound on/off button drawn with four sprites, of which UpdateStates enables exactly one based on
 * the sound flag in GameData and the pressed state. A press inside the zone marks the button
 * pressed. A release inside plays the click, calls the handler and then flips the sound manager's
 * setting, while a release outside only clears the pressed state. Select and ToggleSound both end
 * by redrawing through UpdateStates.
 */
using UnityEngine;
using DG.Tweening;

public class DNButtonSound : DNButtonBase
{
    public SpriteRenderer onUp;
    public SpriteRenderer onDown;
    public SpriteRenderer offUp;
    public SpriteRenderer offDown;

    /// <summary>
    /// True between a press inside the zone and the next release; OnMouseUp does nothing for a
    /// release that had no such press.
    /// </summary>
    protected bool selected = false;

    public override void Init()
    {
        UpdateStates();
        Select(false);
    }

    private void UpdateStates()
    {
        onUp.enabled = false;
        onDown.enabled = false;
        offUp.enabled = false;
        offDown.enabled = false;

        // Reads GameData while ToggleSound writes through DNSoundManager, so the redraw shows the
        // new setting only if the manager's change is reflected in GameData.
        if (GameData.GetInstance().IsSoundOn())
        {
            if (selected)
            {
                onDown.enabled = true;
            }
            else
            {
                onUp.enabled = true;
            }
        }
        else
        {
            if (selected)
            {
                offDown.enabled = true;
            }
            else
            {
                offUp.enabled = true;
            }
        }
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
            // The click and the handler run only when a handler is set. Both happen before
            // ToggleSound, so the handler sees the setting as it was at the press.
            if (callback != null)
            {
                DNSoundManager.GetInstance().PlaySound("click", 1f);

                callback();
            }
            ToggleSound();
            Select(false);
            return true;
        }
        else if (selected)
        {
            // A release outside the zone cancels the press and reports false.
            Select(false);
            return false;
        }
        return false;
    }

    private void ToggleSound()
    {
        DNSoundManager.GetInstance().SetSoundEnabled(!DNSoundManager.GetInstance().IsSoundEnabled());
        UpdateStates();
    }

    private void Select(bool selected)
    {
        this.selected = selected;
        UpdateStates();
    }

    protected override bool HitTestSmart(Vector2 pos)
    {
        // Always measures onUp's bounds, so the zone is the same size whichever of the four
        // sprites is showing.
        float w = onUp.bounds.size.x * hitZoneScaleX * 0.5f;
        float h = onUp.bounds.size.y * hitZoneScaleY * 0.5f;

        return pos.x > transform.position.x - w && pos.x < transform.position.x + w && pos.y > transform.position.y - h && pos.y < transform.position.y + h;
    }

    public override void RunShowWithAlphaAnim(float delay = 0)
    {
        // All four sprites are reset and faded in, including disabled ones, so whichever one
        // UpdateStates enables later is already opaque.
        onUp.color = new Color(1, 1, 1, 0);
        onUp.DOFade(1f, 0.3f).SetDelay(delay);

        onDown.color = new Color(1, 1, 1, 0);
        onDown.DOFade(1f, 0.3f).SetDelay(delay);

        offUp.color = new Color(1, 1, 1, 0);
        offUp.DOFade(1f, 0.3f).SetDelay(delay);

        offDown.color = new Color(1, 1, 1, 0);
        offDown.DOFade(1f, 0.3f).SetDelay(delay);
    }

    public override void RunHideWithAlphaAnim(float delay = 0)
    {
        // The fade-out lasts 0.2, shorter than the 0.3 fade-in.
        onUp.DOFade(0f, 0.2f).SetDelay(delay);
        onDown.DOFade(0f, 0.2f).SetDelay(delay);
        offUp.DOFade(0f, 0.2f).SetDelay(delay);
        offDown.DOFade(0f, 0.2f).SetDelay(delay);
    }
}
