using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One cell of the character grid: the character's icon, a lock while it is locked, the price of a
/// locked paid one and a frame around the selected one. It sits in a scrolling list and is added
/// with AddGuiObject only (no Init), so SetNumber sets it up, and a tap counts only if the finger
/// moved under 30 units.
/// </summary>
public class CharacterButton : DNButtonBase
{
    public SpriteRenderer back;
    public SpriteRenderer icon;
    public SpriteRenderer lockIcon;
    public SpriteRenderer selectRect;
    public Text priceLabel;

    private int id;
    private bool paid;
    private bool selected;
    private Vector2 mouseDownPos = Vector2.zero;

    public void SetNumber(int id, bool paid)
    {
        this.id = id;
        this.paid = paid;
        icon.sprite = Shapes.GetInstantce().GetIconSpriteOfShape(id, paid);
        // The icon is scaled so its larger side fits 150 units, as the menu's character button
        // does with 80.
        icon.transform.localScale = Vector3.one * Mathf.Min(150f / icon.bounds.size.x, 150f / icon.bounds.size.y);
        priceLabel.text = "100";
        selected = false;
        UpdateSelection();
    }

    /// <summary>
    /// Also refreshes the lock and price, since a paid character is unlocked just before it is
    /// selected.
    /// </summary>
    public void UpdateSelection()
    {
        bool unlocked = GameData.GetInstance().IsCharacterUnlocked(id, paid);
        lockIcon.enabled = !unlocked;
        priceLabel.gameObject.SetActive(paid && !unlocked);
        selectRect.enabled = GameData.GetInstance().GetCurrentCharacterID() == id && GameData.GetInstance().IsPaidCharacter() == paid;
    }

    public override bool OnMouseDown(Vector2 pos)
    {
        if (HitTestSmart(pos))
        {
            mouseDownPos = pos;
            selected = true;
            return true;
        }
        return false;
    }

    public override bool OnMouseMove(Vector2 pos)
    {
        if (selected && Vector2.Distance(pos, mouseDownPos) > 30f)
        {
            selected = false;
        }
        return false;
    }

    public override bool OnMouseUp(Vector2 pos)
    {
        bool tap = selected && HitTestSmart(pos) && Vector2.Distance(pos, mouseDownPos) < 30f;
        selected = false;
        if (tap && callback != null)
        {
            DNSoundManager.GetInstance().PlaySound("click", 1f);
            callback();
        }
        return tap;
    }

    protected override bool HitTestSmart(Vector2 pos)
    {
        if (!inputEnabled || !isActiveAndEnabled)
        {
            return false;
        }
        // Half-extents of the cell background, widened by the hit-zone factors.
        float rectX = back.bounds.size.x * hitZoneScaleX * 0.5f;
        float rectY = back.bounds.size.y * hitZoneScaleY * 0.5f;
        return pos.x > transform.position.x - rectX && pos.x < transform.position.x + rectX &&
               pos.y > transform.position.y - rectY && pos.y < transform.position.y + rectY;
    }
}
