/*
 * A challenge slot button that tints its icon by state and runs its callback on a tap. Pressing
 * darkens the tint to 80%. Dragging more than 30 units from the press point, or releasing outside,
 * cancels the press. Tints are chosen per group of twelve challenge numbers from two six-entry
 * palettes, and daily challenges stay white.
 */
using DG.Tweening;
using UnityEngine;

public class ChallengeButton : DNButtonBase
{
	public SpriteRenderer icon;
	public DNBitmapText numberLabel;
	public SpriteRenderer completeMark;

	protected bool selected;
	protected Color notCompletedColor;
	protected Color completedColor;
	private bool completed;
	private Vector2 mouseDownPos = Vector2.zero;

	private static uint[] notCompletedColors = new uint[]
	{
		9631196,
		10147327,
		10466544,
		16770733,
		16763811,
		16426919
	};
	private static uint[] completedColors = new uint[]
	{
		2745012,
		5552383,
		6456549,
		16764763,
		16751953,
		15495280
	};

	public SpriteRenderer lockIcon;

	public void SetNumber(int number, bool dayly)
	{
		if (!dayly)
		{
			// The palette index is number / 12, wrapped to the palette length. Number 30 gives 30
			// / 12 = 2, so entry 2; number 80 gives 6, which wraps to 0.
			completedColor = DNUtils.ToUnityColor(notCompletedColors[(number / 12) % notCompletedColors.Length]);
			notCompletedColor = DNUtils.ToUnityColor(completedColors[(number / 12) % completedColors.Length]);
		}
		else
		{
			completedColor = DNUtils.ToUnityColor(16777215U);
			notCompletedColor = DNUtils.ToUnityColor(16777215U);
		}
		// The label is one-based, so challenge number 0 shows as 1.
		numberLabel.SetText((number + 1).ToString());
		// Reapplies the unselected tint so the new colors show at once.
		Select(false);
	}

	public void SetLocked(bool locked)
	{
		// Disabling input makes HitTestSmart reject every press. The number label is hidden while
		// the lock icon shows.
		inputEnabled = !locked;
		lockIcon.enabled = locked;
		if (locked)
		{
			numberLabel.gameObject.SetActive(false);
		}
		else
		{
			numberLabel.gameObject.SetActive(true);
		}
	}

	public override void Init()
	{
		Select(false);
	}

	public void SetCompletedStatus(bool completed)
	{
		this.completed = completed;
		if (completed)
		{
			completeMark.gameObject.SetActive(true);
			// Resets the tint so the completed color appears unhighlighted.
			Select(false);
		}
		else
		{
			completeMark.gameObject.SetActive(false);
		}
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

	public override bool OnMouseMove(Vector2 pos)
	{
		// Moving more than 30 units from where the press began drops the highlight, which also
		// stops the later release from firing.
		if (selected && Vector2.Distance(pos, mouseDownPos) > 30f)
		{
			Select(false);
		}
		return false;
	}

	public override bool OnMouseUp(Vector2 pos)
	{
		// A tap fires only if the press began on this button, the release is inside the hit box
		// and the pointer moved less than 30 units. The click sound plays only when a callback is
		// set.
		if (selected && HitTestSmart(pos) && Vector2.Distance(pos, mouseDownPos) < 30f)
		{
			if (callback != null)
			{
				DNSoundManager.GetInstance().PlaySound("click", 1f);
				callback();
			}
			Select(false);
			return true;
		}
		// Any other release still clears the highlight but reports the event as not handled.
		if (selected)
		{
			Select(false);
		}
		return false;
	}

	private void Select(bool selected)
	{
		this.selected = selected;
		// The completed flag picks the base color, and selection darkens whichever color applies.
		if (completed)
		{
			if (selected)
			{
				icon.color = completedColor * 0.8f;
			}
			else
			{
				icon.color = completedColor;
			}
		}
		else if (selected)
		{
			icon.color = notCompletedColor * 0.8f;
		}
		else
		{
			icon.color = notCompletedColor;
		}
	}

	protected override bool HitTestSmart(Vector2 pos)
	{
		if (!inputEnabled || !isActiveAndEnabled)
		{
			return false;
		}
		// Half-extents of the hit box: world sprite bounds times hit zone scale, halved because
		// the box is centred on the button position.
		float rectX = icon.bounds.size.x * hitZoneScaleX * 0.5f;
		float rectY = icon.bounds.size.y * hitZoneScaleY * 0.5f;
		// The hit box is centred on the transform position. An icon 100 wide with hitZoneScaleX
		// 1.2 accepts x within 60 units on either side.
		return pos.x > transform.position.x - rectX && pos.x < transform.position.x + rectX && pos.y > transform.position.y - rectY && pos.y < transform.position.y + rectY;
	}

	public override void RunShowWithAlphaAnim(float delay = 0f)
	{
		if (icon)
		{
			// Starts both sprites from transparent while keeping their RGB, so the fade-in changes
			// only alpha.
			completeMark.color = new Color(completeMark.color.r, completeMark.color.g, completeMark.color.b, 0f);
			completeMark.DOFade(1f, 0.3f).SetDelay(delay).SetEase(Ease.InOutSine);
			icon.color = new Color(icon.color.r, icon.color.g, icon.color.b, 0f);
			icon.DOFade(1f, 0.3f).SetDelay(delay).SetEase(Ease.InOutSine);
		}
	}

	public override void RunHideWithAlphaAnim(float delay = 0f)
	{
		if (icon)
		{
			completeMark.DOFade(0f, 0.3f).SetDelay(delay + 0.1f);
			icon.DOFade(0f, 0.3f).SetDelay(delay + 0.1f);
			// Child sprites under the icon fade out with it, using the same extra 0.1 s delay.
			for (int i = 0; i < icon.transform.childCount; i++)
			{
				icon.transform.GetChild(i).GetComponent<SpriteRenderer>().DOFade(0f, 0.3f).SetDelay(delay + 0.1f);
			}
		}
	}
}
