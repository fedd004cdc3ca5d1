/*
 * Implements pointer-driven sprite buttons on DNButtonBase that receive press, move and release
 * calls with world positions rather than using Unity's event system. Most of them arm on a press
 * inside a box around transform.position, show a pressed look while armed, and on a release inside
 * the box run the callback; a release outside only disarms. Each box extends half a renderer's
 * world size times hitZoneScaleX or hitZoneScaleY on either side of the centre. Show and hide
 * fades are DOTween alpha tweens on each renderer. Init should run before any input, since it sets
 * the first sprite state and fetches the renderer or label that later calls use.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

/// <summary>
/// Swaps an up and a down sprite while pressed, and cancels the press when the pointer drags too
/// far away.
/// </summary>
public class DNButtonUpDownContainer : DNButtonBase
{
    public SpriteRenderer stateUp;
    public SpriteRenderer stateDown;
    public GameObject icon;

    /// <summary>
    /// True between an accepted press and the next release or cancel; a release only fires the
    /// callback while this is set.
    /// </summary>
    protected bool selected = false;

    /// <summary>
    /// Where the accepted press landed, kept so OnMouseMove can measure how far the pointer has
    /// dragged.
    /// </summary>
    private Vector2 mouseDownPos;
    

    public override void Init()
    {
        if (icon)
        {
            // Changes only the icon's local z to -0.01 and keeps the x and y set in the scene.
            icon.transform.localPosition = new Vector3(icon.transform.localPosition.x, icon.transform.localPosition.y, -0.01f);
        }
        
        // Starts in the up state, so only stateUp is drawn before the first press.
        Select(false);
    }

    public override bool OnMouseDown(Vector2 pos)
    {
        // Takes the press, and returns true, only when it lands inside the hit box.
        if (HitTestSmart(pos))
        {
            mouseDownPos = pos;
            Select(true);
            return true;
        }
        return false;
    }

    public override bool OnMouseMove(Vector2 pos)
    {
        // Dragging more than 50 world units from the press point disarms the button, so a later
        // release does nothing. Pressed at (0,0) and moved to (40,40), the distance is about 56.6
        // and the press is cancelled.
        if (selected && Vector2.Distance(pos, mouseDownPos) > 50f)
        {
            Select(false);
        }
        return base.OnMouseMove(pos);
    }

    public override bool OnMouseUp(Vector2 pos)
    {
        // Fires only for a press that began on this button and ends inside the box. The click
        // sound plays only when a callback is set.
        if (selected && HitTestSmart(pos))
        {
            if (callback != null)
            {
                DNSoundManager.GetInstance().PlaySound("click", 1);
                callback();
            }
            Select(false);
            return true;
        }
        // A release outside the box restores the up sprite and reports the event as unhandled.
        if (selected)
        {
            Select(false);
        }
        return false;
    }

    /// <summary>
    /// The parameter hides the field of the same name, so the field is written through this.
    /// </summary>
    private void Select(bool selected)
    {
        this.selected = selected;
        
        if (selected)
        {
            stateDown.enabled = true;
            stateUp.enabled = false;
        }
        else
        {
            stateDown.enabled = false;
            stateUp.enabled = true;
        }
    }

    protected override bool HitTestSmart(Vector2 pos)
    {
        // Disabled input, or an inactive component or object, means no press or release can hit
        // the button.
        if (!inputEnabled || !isActiveAndEnabled)
        {
            return false;
        }
        // The box is centred on transform.position, not on the centre of the bounds. With stateUp
        // 200 units wide and hitZoneScaleX 1.2, the half-width is 120, so x must lie strictly
        // between centre-120 and centre+120.
        float hitZoneSizeX = (stateUp.bounds.size.x * hitZoneScaleX) / 2f;
        float hitZoneSizeY = (stateUp.bounds.size.y * hitZoneScaleY) / 2f;
        return pos.x > transform.position.x - hitZoneSizeX && pos.x < transform.position.x + hitZoneSizeX
                                                          && pos.y > transform.position.y - hitZoneSizeY && pos.y < transform.position.y + hitZoneSizeY;
    }
}
/// <summary>
/// Same press and release cycle as the container but without drag cancelling, plus alpha helpers
/// for fading, hiding and dimming all its renderers.
/// </summary>
public class DNButtonUpDownIcon : DNButtonBase
{
    public SpriteRenderer stateUp;
    public SpriteRenderer stateDown;
    public SpriteRenderer icon;

    protected bool selected = false;

    /// <summary>
    /// Sets alpha to 0 at once on every renderer and keeps their RGB; no tween is started.
    /// </summary>
    public void SetZeroAlpha()
    {
        stateUp.color = new Color(stateUp.color.r, stateUp.color.g, stateUp.color.b, 0);
        stateDown.color = new Color(stateDown.color.r, stateDown.color.g, stateDown.color.b, 0);
        if (icon)
        {
            icon.color = new Color(icon.color.r, icon.color.g, icon.color.b, 0);
        }
    }
   
    public override void Init()
    {
        if (icon)
        {
            icon.transform.localPosition = new Vector3(icon.transform.localPosition.x, icon.transform.localPosition.y, -0.01f);
        }
        
        Select(false);
    }

    /// <summary>
    /// No press position is stored here, because moving the pointer never cancels this button.
    /// </summary>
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
                DNSoundManager.GetInstance().PlaySound("click", 1);
                callback();
            }
            Select(false);
            return true;
        }
        if (selected)
        {
            Select(false);
        }
        return false;
    }

    private void Select(bool selected)
    {
        this.selected = selected;
        
        if (selected)
        {
            stateDown.enabled = true;
            stateUp.enabled = false;
        }
        else
        {
            stateDown.enabled = false;
            stateUp.enabled = true;
        }
    }

    protected override bool HitTestSmart(Vector2 pos)
    {
        if (!inputEnabled || !isActiveAndEnabled)
        {
            return false;
        }

        // Multiplying by 0.5 gives the same half-size as dividing by 2 in the container's test.
        float hitZoneSizeX = stateUp.bounds.size.x * hitZoneScaleX * 0.5f;
        float hitZoneSizeY = stateUp.bounds.size.y * hitZoneScaleY * 0.5f;
        return pos.x > transform.position.x - hitZoneSizeX && pos.x < transform.position.x + hitZoneSizeX
                                                          && pos.y > transform.position.y - hitZoneSizeY && pos.y < transform.position.y + hitZoneSizeY;
    }

    /// <summary>
    /// Alpha is forced to 0 first, so the fade always starts from transparent, even if a fade was
    /// already running. Both state sprites fade, so whichever one Select enables later has the
    /// right alpha.
    /// </summary>
    public override void RunShowWithAlphaAnim(float delay = 0)
    {
        stateUp.color = new Color(stateUp.color.r, stateUp.color.g, stateUp.color.b, 0);
        stateUp.DOFade(1, 0.3f).SetDelay(delay).SetEase(Ease.Linear);
        stateDown.color = new Color(stateDown.color.r, stateDown.color.g, stateDown.color.b, 0);
        stateDown.DOFade(1, 0.3f).SetDelay(delay).SetEase(Ease.Linear);
        if (icon)
        {
            icon.color = new Color(icon.color.r, icon.color.g, icon.color.b, 0);
            icon.DOFade(1, 0.3f).SetDelay(delay).SetEase(Ease.Linear);
        }
    }

    /// <summary>
    /// DOComplete jumps any running fade to its end first, so an unfinished show fade cannot later
    /// overwrite the 0.3 dim. Only the look changes; input still depends on inputEnabled.
    /// </summary>
    public void LockButton()
    {
        stateUp.DOComplete();
        stateDown.DOComplete();
        if (icon)
        {
            icon.DOComplete();
        }
        stateUp.color = new Color(stateUp.color.r, stateUp.color.g, stateUp.color.b, 0.3f);
        stateDown.color = new Color(stateDown.color.r, stateDown.color.g, stateDown.color.b, 0.3f);
        if (icon)
        {
            icon.color = new Color(icon.color.r, icon.color.g, icon.color.b, 0.3f);
        }
    }

    /// <summary>
    /// DOKill stops running tweens without finishing them, so the 0.2 s fade out starts from the
    /// current alpha.
    /// </summary>
    public override void RunHideWithAlphaAnim(float delay = 0)
    {
        stateUp.DOKill();
        stateUp.DOFade(0, 0.2f).SetDelay(delay);
        stateDown.DOKill();
        stateDown.DOFade(0, 0.2f).SetDelay(delay);
        if (icon)
        {
            icon.DOKill();
            icon.DOFade(0, 0.2f).SetDelay(delay);
        }
    }
}
/// <summary>
/// Up and down sprites with a Text label on the icon object; the label fades together with the
/// sprites.
/// </summary>
public class DNButtonUpDownText : DNButtonBase
{
    public SpriteRenderer stateUp;
    public SpriteRenderer stateDown;
    public GameObject icon;

    private Text label;
    
    protected bool selected = false;
    

    public override void Init()
    {
        // The icon object must carry a Text component, because both alpha animations use the
        // label.
        label = icon.GetComponent<Text>();
        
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
                DNSoundManager.GetInstance().PlaySound("click", 1);
                callback();
            }
            Select(false);
            return true;
        }
        if (selected)
        {
            Select(false);
        }
        return false;
    }

    private void Select(bool selected)
    {
        this.selected = selected;
        
        if (selected)
        {
            stateDown.enabled = true;
            stateUp.enabled = false;
        }
        else
        {
            stateDown.enabled = false;
            stateUp.enabled = true;
        }
    }

    protected override bool HitTestSmart(Vector2 pos)
    {
        if (!inputEnabled || !isActiveAndEnabled)
        {
            return false;
        }

        // The renderer bounds are in world units, the sprite's scale included.
        float hitZoneSizeX = stateUp.bounds.size.x * hitZoneScaleX * 0.5f;
        float hitZoneSizeY = stateUp.bounds.size.y * hitZoneScaleY * 0.5f;
        return pos.x > transform.position.x - hitZoneSizeX && pos.x < transform.position.x + hitZoneSizeX
                                                          && pos.y > transform.position.y - hitZoneSizeY && pos.y < transform.position.y + hitZoneSizeY;
    }

    /// <summary>
    /// Fades both sprites and the label from 0 to 1 over 0.3 s, with the default ease.
    /// </summary>
    public override void RunShowWithAlphaAnim(float delay = 0)
    {
        stateUp.color = new Color(stateUp.color.r, stateUp.color.g, stateUp.color.b, 0);
        stateUp.DOFade(1, 0.3f).SetDelay(delay);
        stateDown.color = new Color(stateDown.color.r, stateDown.color.g, stateDown.color.b, 0);
        stateDown.DOFade(1, 0.3f).SetDelay(delay);

        label.color = new Color(label.color.r, label.color.g, label.color.b, 0);
        label.DOFade(1, 0.3f).SetDelay(delay);
    }

    /// <summary>
    /// Hiding waits an extra 0.1 s and fades from the current alpha. With delay 0.5, the fade runs
    /// from 0.6 s to 0.9 s.
    /// </summary>
    public override void RunHideWithAlphaAnim(float delay = 0)
    {
        stateUp.DOFade(0, 0.3f).SetDelay(delay + 0.1f);
        stateDown.DOFade(0, 0.3f).SetDelay(delay + 0.1f);

        label.DOFade(0, 0.3f).SetDelay(delay + 0.1f);
    }
}
/// <summary>
/// Shows the pressed state by tinting its own SpriteRenderer instead of swapping sprites.
/// </summary>
public class DNButtonUpDownColoredSprite : DNButtonBase
{
    private SpriteRenderer icon;
    protected bool selected = false;

    /// <summary>
    /// The sprite colour multiplies the texture, so the default 0.8 grey darkens the sprite by 20
    /// percent while pressed.
    /// </summary>
    public Color selectedColor = new Color(0.8f, 0.8f, 0.8f);
    public Color notSelectedColor = Color.white;

    public override void Init()
    {
        // The renderer on this same object is used for both the tint and the hit box.
        icon = GetComponent<SpriteRenderer>();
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
                DNSoundManager.GetInstance().PlaySound("click", 1);
                callback();
            }
            Select(false);
            return true;
        }
        if (selected)
        {
            Select(false);
        }
        return false;
    }

    private void Select(bool selected)
    {
        this.selected = selected;
        
        if (selected)
        {
            icon.color = selectedColor;
        }
        else
        {
            icon.color = notSelectedColor;
        }
    }

    protected override bool HitTestSmart(Vector2 pos)
    {
        if (!inputEnabled || !isActiveAndEnabled)
        {
            return false;
        }

        // The box is sized from the same renderer that is tinted.
        float hitZoneSizeX = icon.bounds.size.x * hitZoneScaleX * 0.5f;
        float hitZoneSizeY = icon.bounds.size.y * hitZoneScaleY * 0.5f;
        return pos.x > transform.position.x - hitZoneSizeX && pos.x < transform.position.x + hitZoneSizeX
                                                           && pos.y > transform.position.y - hitZoneSizeY && pos.y < transform.position.y + hitZoneSizeY;
    }

    /// <summary>
    /// Fades in from alpha 0 to 1 over 0.3 s, linear, after the delay.
    /// </summary>
    public override void RunShowWithAlphaAnim(float delay = 0)
    {
        icon.color = new Color(icon.color.r, icon.color.g, icon.color.b, 0);
        icon.DOFade(1, 0.3f).SetDelay(delay).SetEase(Ease.Linear);
        icon.color = new Color(icon.color.r, icon.color.g, icon.color.b, 0);
        icon.DOFade(1, 0.3f).SetDelay(delay).SetEase(Ease.Linear);
    }

    /// <summary>
    /// Fades out over 0.2 s, starting at once, from the current alpha.
    /// </summary>
    public override void RunHideWithAlphaAnim(float delay = 0)
    {
        icon.DOFade(0, 0.2f);
    }
}
/// <summary>
/// Toggles the global vibration setting in GameData. Four sprites cover on or off crossed with up
/// or down, and UpdateStates shows one of them.
/// </summary>
public class DNButtonVibration : DNButtonBase
{
    public SpriteRenderer onUp;
    public SpriteRenderer onDown;
    public SpriteRenderer offUp;
    public SpriteRenderer offDown;

    protected bool selected = false;

    public override void Init()
    {
        // The first draw follows the stored setting, so the button opens showing on or off
        // correctly.
        UpdateStates();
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
        // A release inside the box always toggles the setting; the click sound plays only if a
        // callback is set.
        if (selected && HitTestSmart(pos))
        {
            if (callback != null)
            {
                DNSoundManager.GetInstance().PlaySound("click", 1);
            }
            // ToggleVibration runs the callback once the setting has flipped.
            ToggleVibration();
            Select(false);
            return true;
        }
        if (selected)
        {
            Select(false);
        }
        return false;
    }

    /// <summary>
    /// Flips the stored setting and redraws. It vibrates the device only when vibration has just
    /// been turned on, then runs the callback, which can read the new value.
    /// </summary>
    private void ToggleVibration()
    {
        GameData.GetInstance().SetVibrationEnabled(!GameData.GetInstance().IsVibrationEnabled());
        UpdateStates();
        if (GameData.GetInstance().IsVibrationEnabled())
        {
            Handheld.Vibrate();
        }
        if (callback != null)
        {
            callback();
        }
    }

    private void Select(bool selected)
    {
        this.selected = selected;
        UpdateStates();
    }

    /// <summary>
    /// All four renderers are turned off first, so the two flags decide the single one to show.
    /// Enabled and pressed shows onDown; disabled and not pressed shows offUp.
    /// </summary>
    private void UpdateStates()
    {
        onUp.enabled = false;
        onDown.enabled = false;
        offUp.enabled = false;
        offDown.enabled = false;

        if (GameData.GetInstance().IsVibrationEnabled())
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
    
    protected override bool HitTestSmart(Vector2 pos)
    {
        // The box is sized from onUp even while another of the four sprites is the one shown.
        float hitZoneSizeX = onUp.bounds.size.x * hitZoneScaleX * 0.5f;
        float hitZoneSizeY = onUp.bounds.size.y * hitZoneScaleY * 0.5f;
        return pos.x > transform.position.x - hitZoneSizeX && pos.x < transform.position.x + hitZoneSizeX
                                                          && pos.y > transform.position.y - hitZoneSizeY && pos.y < transform.position.y + hitZoneSizeY;
    }

    /// <summary>
    /// Each sprite is reset to white at alpha 0 and then faded to full over 0.3 s, so any earlier
    /// tint is lost.
    /// </summary>
    public override void RunShowWithAlphaAnim(float delay = 0)
    {
        onUp.color = new Color(1, 1, 1, 0);
        onUp.DOFade(1, 0.3f).SetDelay(delay);
        onDown.color = new Color(1, 1, 1, 0);
        onDown.DOFade(1, 0.3f).SetDelay(delay);
        offUp.color = new Color(1, 1, 1, 0);
        offUp.DOFade(1, 0.3f).SetDelay(delay);
        offDown.color = new Color(1, 1, 1, 0);
        offDown.DOFade(1, 0.3f).SetDelay(delay);
    }

    public override void RunHideWithAlphaAnim(float delay = 0)
    {
        onUp.DOFade(0, 0.2f).SetDelay(delay);
        onDown.DOFade(0, 0.2f).SetDelay(delay);
        offUp.DOFade(0, 0.2f).SetDelay(delay);
        offDown.DOFade(0, 0.2f).SetDelay(delay);
    }
}
/// <summary>
/// A toggle that changes on the press itself; it has no armed state and no sound.
/// </summary>
public class DNCheckBox : DNButtonBase
{
    public SpriteRenderer checkedPic;
    /// <summary>
    /// Set in the scene to choose the starting state, which Init applies through SetChecked.
    /// </summary>
    public bool isChecked;

    public override void Init()
    {
        base.Init();
        
        SetChecked(isChecked);
    }

    /// <summary>
    /// Shows the check mark by activating its GameObject. It does not run the callback, so code can
    /// set the state without side effects.
    /// </summary>
    public void SetChecked(bool value)
    {
        isChecked = value;
        if (isChecked)
        {
            checkedPic.gameObject.SetActive(true);
        }
        else
        {
            checkedPic.gameObject.SetActive(false);
        }
    }
    
    public override bool OnMouseDown(Vector2 pos)
    {
        if (HitTestSmart(pos))
        {
            // The state flips before the callback runs, so the callback sees the new isChecked.
            isChecked = !isChecked;
            SetChecked(isChecked);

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
        // The hit box is sized from the check sprite itself, so it keeps its size while the
        // unchecked sprite is inactive.
        float hitZoneSizeX = checkedPic.sprite.bounds.size.x * checkedPic.transform.lossyScale.x * hitZoneScaleX / 2f;
        // The local sprite size times lossyScale gives the world size. A sprite 1 unit tall with
        // lossyScale.y 100 and hitZoneScaleY 1 gives a half-height of 50.
        float hitZoneSizeY = checkedPic.sprite.bounds.size.y * checkedPic.transform.lossyScale.y * hitZoneScaleY / 2f;
        return pos.x > transform.position.x - hitZoneSizeX && pos.x < transform.position.x + hitZoneSizeX
                                                          && pos.y > transform.position.y - hitZoneSizeY && pos.y < transform.position.y + hitZoneSizeY;
    }
}
/// <summary>
/// Tints its own material grey while pressed and white otherwise, and runs the callback on a
/// release inside the box, with no sound.
/// </summary>
public class DNFadeButton : DNButtonBase
{
    protected bool selected = false;
    protected SpriteRenderer picture;

    public string textID;

    protected Text label;

    public override void Init()
    {
        // Init only fetches the renderer; the button keeps its scene colour until the first press.
        picture = GetComponent<SpriteRenderer>();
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
        // selected is read before Select clears it. Every release restores white, hit or not, but
        // only a release after an accepted press and inside the box fires.
        bool wasSelected = selected;
        Select(false);
        if (wasSelected && HitTestSmart(pos))
        {
            if (callback != null)
            {
                callback();
            }
            return true;
        }
        return false;
    }

    private void Select(bool selected)
    {
        this.selected = selected;
        
        if (selected)
        {
            // Renderer.material gives this renderer its own material copy, so the grey tint does
            // not reach other objects that share the material.
            picture.material.color = Color.gray;
        }
        else
        {
            picture.material.color = Color.white;
        }
    }

    protected override bool HitTestSmart(Vector2 pos)
    {
        // The world bounds already hold the scale; half of them lies on each side of the centre.
        float hitZoneSizeX = picture.bounds.size.x * hitZoneScaleX / 2f;
        float hitZoneSizeY = picture.bounds.size.y * hitZoneScaleY / 2f;
        return pos.x > transform.position.x - hitZoneSizeX && pos.x < transform.position.x + hitZoneSizeX
                                                       && pos.y > transform.position.y - hitZoneSizeY && pos.y < transform.position.y + hitZoneSizeY;
    }
}
