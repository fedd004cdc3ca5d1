/*
 * Builds a scrollable grid of challenge buttons, three per row, below a block of three daily
 * challenge buttons, and lets the player drag or flick it vertically. Init lays out the buttons
 * and computes the scroll limits, then ShowChallenges slides the grid in. The touch handlers drag
 * it with a rubber-band effect past the limits, and UpdateLogic decays flick speed and clamps the
 * grid between layerTopY and layerBottomY. The static lastBallsY keeps the scroll position across
 * instances, so coming back from a challenge description restores it. Each frame also polls
 * whether daily challenges became available and unlocks them with a pulse.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class SelectChallengeState : DNSwipableGameState
{
	/// <summary>
	/// Buttons per row; rowsCount and the start row in ShowChallenges are found by dividing by
	/// this.
	/// </summary>
	private int colsCount = 3;

	public DNButtonUpDownIcon buttonBack;

	public GameObject balls;

	public Text coinsText;

	public Text challengesCounter;

	private int rowsCount;

	/// <summary>
	/// Flick speed along the grid's local y, in units per second. It is set on release, decayed in
	/// UpdateLogic and zeroed at the limits.
	/// </summary>
	private float speedY;

	/// <summary>
	/// Deceleration per second applied to speedY; a flick at the 3000 cap stops after 1.2 seconds.
	/// </summary>
	private float accelY = 2500f;

	/// <summary>
	/// Grid y captured on press; while dragging, the grid moves by the touch's offset from
	/// touchPoint.
	/// </summary>
	private float oldLayerY;

	private const float maxSpeed = 3000f;

	private const float minSpeed = 100f;

	private float iconsDistanceY = 200f;

	private float touchPoint;

	private bool scrolling;

	/// <summary>
	/// Lowest local y of the grid, with the list at its top; layerBottomY is the highest, reached
	/// at the end of the list.
	/// </summary>
	private float layerTopY = -40f;

	private float layerBottomY;

	private float topBorderY;

	public SpriteRenderer whiteTop;

	public SpriteRenderer whiteBottom;

	public GameObject dailyChallengesGO;

	public ChallengeButton[] dailyChallengeButtons;

	public TextMesh daylyChallengesHeader;

	public TextMesh daylyChallengesTimer;

	public GameObject rewardData;

	/// <summary>
	/// Daily availability as of Init; UpdateDaylyChallenges flips it once so the unlock pulse plays
	/// a single time.
	/// </summary>
	public bool daylyChallenesAvailebleOnStart;

	/// <summary>
	/// True while the slide-in tween runs; UpdateLogic skips the scroll physics until the tween
	/// ends or a touch stops it.
	/// </summary>
	private bool showing = true;

	public static ChallengeType challengeType;

	private static SelectChallengeState instance;

	private List<ChallengeButton> allButtons = new List<ChallengeButton>();

	private float daylyChallengesOffsetY = -330f;

	/// <summary>
	/// -10000 marks that no scroll position has been saved. Being static, a saved value outlives
	/// this state and is reused by the next ShowChallenges.
	/// </summary>
	private static float lastBallsY = -10000f;

	private bool hidding;

	/// <summary>
	/// True during the 0.25 s snap-back after a release past a limit, so UpdateLogic does not clamp
	/// the grid instantly while it tweens.
	/// </summary>
	private bool edgeTween;

	public static SelectChallengeState GetInstance()
	{
		return SelectChallengeState.instance;
	}

	public override void Init()
	{
		SelectChallengeState.instance = this;
		this.daylyChallengesOffsetY = -330f;
		this.dailyChallengesGO.gameObject.SetActive(true);
		this.coinsText.text = GameData.GetInstance().GetCoins().ToString();
		this.buttonBack.SetHandler(this.OnBackTouch);
		this.whiteBottom.transform.SetParent(this.transform);
		this.whiteBottom.transform.localScale = new Vector3(20f, 6f, 1f);
		this.whiteBottom.transform.localPosition = new Vector3(0f, -666.5f - DNConstants.H_DIFF + this.whiteBottom.bounds.size.y / 2f, -0.3f);
		this.whiteTop.transform.SetParent(this.transform);
		this.whiteTop.transform.localScale = new Vector3(20f, 5f, 1f);
		this.whiteTop.transform.localPosition = new Vector3(0f, 666.5f + DNConstants.H_DIFF - this.whiteTop.bounds.size.y / 2f, -0.3f);
		if (GameData.GetInstance().IsNightMode())
		{
			this.whiteBottom.color = DNConstants.NIGHT_COLOR;
			this.whiteTop.color = DNConstants.NIGHT_COLOR;
		}
		// World y of the top band's lower edge; the first grid row and the daily block are laid
		// out from it.
		this.topBorderY = this.whiteTop.transform.position.y - this.whiteTop.bounds.size.y / 2f;
		float buttonX = -300f;
		// The normal grid starts 80 below the top band, shifted down by the -330 offset to leave
		// room for the daily block placed at topBorderY - 140.
		float buttonY = this.topBorderY - 80f + this.daylyChallengesOffsetY;
		int challengesCount = new Challenges().all.Length;
		this.challengesCounter.text = GameData.GetInstance().GetChallengesCompleted() + "/" + challengesCount;
		int index = 0;
		// The outer bound allows one row more than needed; once every button exists, the inner
		// check sets i to 1000 and breaks, ending both loops.
		for (int i = 0; i < challengesCount / this.colsCount + 1; i++)
		{
			for (int j = 0; j < this.colsCount; j++)
			{
				if (index >= challengesCount)
				{
					i = 1000;
					break;
				}
				ChallengeButton button = DNUtils.CreateResource("challenge_button").GetComponent<ChallengeButton>();
				button.SetNumber(index, false);
				button.transform.SetParent(this.balls.transform);
				button.transform.localPosition = new Vector3(buttonX, buttonY, 0f);
				button.RunShowWithAlphaAnim(0f);
				// tmp copies the index for each button, so each handler keeps its own number
				// instead of the shared counter's final value.
				int tmp = index;
				button.SetHandler(delegate()
				{
					this.OnChallengeTouch(tmp);
				});
				this.AddGuiObject(button);
				// Uses the normal type here; UpdateButtonsToSpecial below overrides it with the
				// static challengeType.
				button.SetCompletedStatus(GameData.GetInstance().IsChallengeCompleted(index, ChallengeType.normal));
				this.allButtons.Add(button);
				index++;
				buttonX += 300f;
			}
			buttonX = -300f;
			buttonY -= this.iconsDistanceY;
			// After every fourth row (twelve buttons at three per row) an extra gap of 0.35 rows
			// separates groups; with a 200 step that is 70 units.
			if (index % 12 == 0)
			{
				buttonY -= this.iconsDistanceY * 0.35f;
			}
		}
		this.UpdateButtonsToSpecial();
		// Rounds up, so 10 challenges give 4 rows.
		this.rowsCount = challengesCount / this.colsCount;
		if (challengesCount % this.colsCount != 0)
		{
			this.rowsCount++;
		}
		// Scroll limit is the grid height plus the group gaps, averaged as 0.35/4 of a row per
		// row, minus the visible height between the bands, plus 330 for the daily block. For
		// example, 8 rows give 1600 + 140 - window + 330.
		this.layerBottomY = (this.rowsCount * this.iconsDistanceY + this.rowsCount * this.iconsDistanceY * 0.35f / 4f - (this.whiteTop.bounds.min.y - this.whiteBottom.bounds.max.y) - this.daylyChallengesOffsetY);
		this.daylyChallengesHeader.text = DNStringManager.GetInstance().GetString("DAYLI_CHALLENGES");
		float headerWidth = this.daylyChallengesHeader.GetComponent<Renderer>().bounds.size.x;
		// Keeps the header at most 850 wide; a width of 1000 is scaled by 0.85.
		if (headerWidth > 850f)
		{
			this.daylyChallengesHeader.transform.localScale = Vector3.one * (850f / headerWidth);
		}
		this.dailyChallengesGO.transform.localPosition = new Vector3(0f, this.topBorderY - 140f);
		// Expects dailyChallengeButtons to hold at least three entries; each button starts locked
		// unless daily challenges are available now.
		for (int k = 0; k < 3; k++)
		{
			ChallengeButton challengeButton = this.dailyChallengeButtons[k];
			challengeButton.SetNumber(k, true);
			challengeButton.RunShowWithAlphaAnim(0f);
			int tmp = k;
			challengeButton.SetHandler(delegate()
			{
				this.OnDaylyChallengeTouch(tmp);
			});
			this.AddGuiObject(challengeButton);
			challengeButton.SetCompletedStatus(GameData.GetInstance().IsDaylyChallengeCompleted(k));
			index++;
			challengeButton.SetLocked(!GameData.GetInstance().IsDaylyChallengesAvailable());
		}
		this.daylyChallengesTimer.text = GameData.GetInstance().GetTimeBeforeDaylyChallenges();
		this.daylyChallenesAvailebleOnStart = GameData.GetInstance().IsDaylyChallengesAvailable();
		// When daily challenges are already available, the timer is hidden and the buttons unlock
		// with no pulse.
		if (this.daylyChallenesAvailebleOnStart)
		{
			this.daylyChallengesTimer.gameObject.SetActive(false);
			this.rewardData.gameObject.SetActive(true);
			for (int l = 0; l < 3; l++)
			{
				this.dailyChallengeButtons[l].SetLocked(false);
			}
		}
		else
		{
			this.rewardData.gameObject.SetActive(false);
		}
		this.ShowChallenges();
	}

	/// <summary>
	/// Picks the grid's target y: the saved lastBallsY if there is one, otherwise a scroll down to
	/// the row of the first uncompleted challenge. Challenge 7 gives row 2, so -40 + 400 + 35 + 100
	/// = 495; row 0 gives -40.
	/// </summary>
	private void ShowChallenges()
	{
		float targetY;
		if (SelectChallengeState.lastBallsY == -10000f)
		{
			int row = GameData.GetInstance().GetFirstUncompletedChallenge() / this.colsCount;
			targetY = this.layerTopY + row * this.iconsDistanceY + row * this.iconsDistanceY * 0.35f / 4f + 100f;
			if (row == 0)
			{
				targetY -= 100f;
			}
		}
		else
		{
			targetY = SelectChallengeState.lastBallsY;
		}
		// The grid starts 400 below its target and slides up in 0.35 seconds; flicks and edge
		// clamps wait until the slide ends or a touch stops it.
		this.balls.transform.position = new Vector3(this.balls.transform.position.x, targetY - 400f, this.balls.transform.position.z);
		this.balls.transform.DOLocalMoveY(targetY, 0.35f, false).OnComplete(delegate()
		{
			this.showing = false;
		});
	}

	/// <summary>
	/// Finishes the slide-in and GUI show tweens at once; completing with callbacks runs the
	/// OnComplete that clears showing.
	/// </summary>
	public void ComnpleteTweens()
	{
		this.balls.transform.DOComplete(true);
		this.CompleteAllShowGuiTweens();
	}

	/// <summary>
	/// Saves the scroll position and sets hidding so UpdateLogic stops scrolling, then moves the
	/// grid 500 down over 0.4 s.
	/// </summary>
	private void HideBalls()
	{
		lastBallsY = balls.transform.localPosition.y;
		this.hidding = true;
		this.balls.transform.DOMoveY(this.balls.transform.position.y - 500f, 0.4f, false);
	}

	/// <summary>
	/// Opens the description with the current static challengeType, and saves the scroll position
	/// for when this screen shows again.
	/// </summary>
	private void OnChallengeTouch(int id)
	{
		(DNStateManager.GetInstance().PushState("prefabs/states/challengedescriptionstate") as ChallengeDescriptionState).SetData(id, false, SelectChallengeState.challengeType);
		lastBallsY = balls.transform.localPosition.y;
	}

	/// <summary>
	/// Daily challenges always open with the normal type and the daily flag set.
	/// </summary>
	private void OnDaylyChallengeTouch(int id)
	{
		(DNStateManager.GetInstance().PushState("prefabs/states/challengedescriptionstate") as ChallengeDescriptionState).SetData(id, true, ChallengeType.normal);
		lastBallsY = balls.transform.localPosition.y;
	}

	private void OnBackTouch()
	{
		DNStateManager.GetInstance().PushState<LoseToMainMenuTransitionState>();
	}

	/// <summary>
	/// Polled every frame: refreshes the countdown while daily challenges are locked, and the first
	/// frame they become available calls OnChallengesAvailable once.
	/// </summary>
	private void UpdateDaylyChallenges()
	{
		if (!GameData.GetInstance().IsDaylyChallengesAvailable())
		{
			this.daylyChallengesTimer.text = GameData.GetInstance().GetTimeBeforeDaylyChallenges();
		}
		if (!this.daylyChallenesAvailebleOnStart && GameData.GetInstance().IsDaylyChallengesAvailable())
		{
			this.daylyChallenesAvailebleOnStart = true;
			this.OnChallengesAvailable();
		}
	}

	public override void UpdateLogic(float dt)
	{
		base.UpdateLogic(dt);
		this.UpdateDaylyChallenges();
		// The daily check above runs even during the slide-in and hide; scroll physics does not.
		if (this.showing || this.hidding)
		{
			return;
		}
		if (!this.scrolling)
		{
			// Speed decays toward zero, e.g. 3000 - 2500 × 0.1 = 2750 after a 0.1 s frame.
			if (this.speedY != 0f)
			{
				float oldSpeed = this.speedY;
				if (this.speedY > 0f)
				{
					this.speedY -= dt * this.accelY;
				}
				else
				{
					this.speedY += dt * this.accelY;
				}
				// A sign flip means the decay overshot, e.g. 50 - 2500 × 0.03 = -25, so the speed
				// stops at zero instead of reversing.
				if (this.speedY * oldSpeed < 0f)
				{
					this.speedY = 0f;
				}
			}
			this.balls.transform.localPosition = new Vector3(this.balls.transform.localPosition.x, this.speedY * dt + this.balls.transform.localPosition.y, this.balls.transform.localPosition.z);
			// Unless a snap-back is running, the grid is held inside the limits and a flick that
			// reaches one stops dead.
			if (this.balls.transform.localPosition.y < this.layerTopY && !this.edgeTween)
			{
				this.balls.transform.localPosition = new Vector3(this.balls.transform.localPosition.x, this.layerTopY, this.balls.transform.localPosition.z);
				this.speedY = 0f;
			}
			if (this.balls.transform.localPosition.y > this.layerBottomY && !this.edgeTween)
			{
				this.balls.transform.localPosition = new Vector3(this.balls.transform.localPosition.x, this.layerBottomY, this.balls.transform.localPosition.z);
				this.speedY = 0f;
			}
		}
	}

	public override void OnMouseMove(Vector2 pos)
	{
		base.OnMouseMove(pos);
		if (this.scrolling)
		{
			// Follows the finger one to one; past a limit only 30% of the overshoot applies, so a
			// top of -40 and a raw -140 give -70.
			float layerY = this.oldLayerY + pos.y - this.touchPoint;
			if (layerY < this.layerTopY)
			{
				layerY = this.layerTopY + (layerY - this.layerTopY) * 0.3f;
			}
			if (layerY > this.layerBottomY)
			{
				layerY = this.layerBottomY + (layerY - this.layerBottomY) * 0.3f;
			}
			this.balls.transform.localPosition = new Vector3(this.balls.transform.localPosition.x, layerY, this.balls.transform.localPosition.z);
			lastBallsY = balls.transform.localPosition.y;
		}
	}

	public override bool OnMouseUp(Vector2 pos)
	{
		if (this.scrolling)
		{
			// Release speed is the base class's swipe speed × 1.5, capped at ±3000; below a
			// magnitude of 100 it gives no flick.
			this.speedY = this.CalcSpeed().y * 1.5f;
		}
		this.scrolling = false;
		if (this.speedY > maxSpeed)
		{
			this.speedY = maxSpeed;
		}
		if (this.speedY < -maxSpeed)
		{
			this.speedY = -maxSpeed;
		}
		if (Mathf.Abs(this.speedY) < minSpeed)
		{
			this.speedY = 0f;
		}
		// When released beyond a limit, the flick is dropped and the grid tweens back over 0.25 s,
		// with edgeTween set so the per-frame clamp does not jump it.
		if (this.balls.transform.localPosition.y < this.layerTopY)
		{
			this.edgeTween = true;
			this.speedY = 0f;
			this.balls.transform.DOKill(false);
			this.balls.transform.DOLocalMoveY(this.layerTopY, 0.25f, false).OnComplete(delegate()
			{
				this.edgeTween = false;
			});
		}
		if (this.balls.transform.localPosition.y > this.layerBottomY)
		{
			this.edgeTween = true;
			this.speedY = 0f;
			this.balls.transform.DOKill(false);
			this.balls.transform.DOLocalMoveY(this.layerBottomY, 0.25f, false).OnComplete(delegate()
			{
				this.edgeTween = false;
			});
		}
		return base.OnMouseUp(pos);
	}

	public override bool OnMouseDown(Vector2 pos)
	{
		bool result = base.OnMouseDown(pos);
		// Cleared here because the DOKill below removes the snap-back tween without running the
		// OnComplete that would clear it.
		this.edgeTween = false;
		// A new touch stops any running slide or snap-back, so the drag starts from the current
		// position; a stopped slide-in ends the showing phase.
		this.balls.transform.DOKill(false);
		this.showing = false;
		this.scrolling = true;
		this.oldLayerY = this.balls.transform.localPosition.y;
		this.touchPoint = pos.y;
		return result;
	}

	public override void OnAndroidBackTouch()
	{
		this.OnBackTouch();
	}

	/// <summary>
	/// Each daily button unlocks, then grows to 1.1 and shrinks to 0.8 in 0.2 s steps, each button
	/// 0.25 s after the previous one.
	/// </summary>
	private void OnChallengesAvailable()
	{
		this.daylyChallengesTimer.gameObject.SetActive(false);
		this.rewardData.gameObject.SetActive(true);
		for (int i = 0; i < 3; i++)
		{
			this.dailyChallengeButtons[i].SetLocked(false);
			this.dailyChallengeButtons[i].transform.DOScale(1.1f, 0.2f).SetDelay(0f + i * 0.25f);
			this.dailyChallengeButtons[i].transform.DOScale(0.8f, 0.2f).SetDelay(0.2f + i * 0.25f);
		}
	}

	/// <summary>
	/// Reapplies the completed status for the static challengeType and refreshes each button's
	/// number; a button's list index equals its challenge index.
	/// </summary>
	private void UpdateButtonsToSpecial()
	{
		for (int i = 0; i < this.allButtons.Count; i++)
		{
			this.allButtons[i].SetCompletedStatus(GameData.GetInstance().IsChallengeCompleted(i, SelectChallengeState.challengeType));
			this.allButtons[i].SetNumber(i, false);
		}
	}
}
