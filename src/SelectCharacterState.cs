/*
 * Shows selectable characters as a scrollable grid, three per row, with free characters first,
 * then a dotted divider and the paid ones. Init lays out both grids and the scroll limits, and
 * ShowCharacters slides the grid in. The same drag, rubber-band, flick and snap-back logic as the
 * challenge screen keeps the grid between layerTopY and layerBottomY. Tapping a button selects an
 * unlocked character, buys a locked paid one for 100 coins, or opens the description of a locked
 * free one. The static lastBallsY keeps the scroll position across instances.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class SelectCharacterState : DNSwipableGameState
{
	private int colsCount = 3;

	public DNButtonUpDownIcon buttonBack;

	public GameObject balls;

	public Text challengesCounter;

	private int rowsCount;

	private float speedY;

	private float accelY = 2500f;

	private float oldLayerY;

	private const float maxSpeed = 3000f;

	private const float minSpeed = 100f;

	/// <summary>
	/// Vertical distance between rows; columns use the same 310 spacing written as literals.
	/// </summary>
	private float iconsDistanceY = 310f;

	private float touchPoint;

	private bool scrolling;

	private float layerTopY = -40f;

	private float layerBottomY;

	private float topBorderY;

	public SpriteRenderer whiteTop;

	public SpriteRenderer whiteBottom;

	public Text coins;

	/// <summary>
	/// Height the paid section adds below the free rows: a 200 gap plus its rows, e.g. 6 paid
	/// characters give 2 rows and 200 + 620 = 820.
	/// </summary>
	private float paidOffset;

	private static SelectCharacterState instance;

	public SpriteRenderer dottedLine;

	public DNGuiObject buttonStarsShop;

	private bool showing = true;

	private List<CharacterButton> allButtons = new List<CharacterButton>();

	private bool hidding;

	/// <summary>
	/// -10000 marks that no scroll position has been saved; being static, a saved value is reused
	/// by the next ShowCharacters.
	/// </summary>
	private static float lastBallsY = -10000f;

	/// <summary>
	/// True during the 0.25 s snap-back, so UpdateLogic does not clamp the grid while it tweens.
	/// </summary>
	private bool edgeTween;

	/// <summary>
	/// Guards BlinkCoins so a new blink does not start until the running one finishes.
	/// </summary>
	private bool priceBlinking;

	public static SelectCharacterState GetInstance()
	{
		return SelectCharacterState.instance;
	}

	public override void Init()
	{
		SelectCharacterState.instance = this;
		// Logs the name of every transform under this state, its own included, on each Init.
		foreach (Transform child in this.transform.GetComponentsInChildren<Transform>())
		{
			Debug.Log("角色=" + child.name);
		}
		this.coins.text = GameData.GetInstance().GetCoins().ToString();
		this.buttonBack.SetHandler(this.OnBackTouch);
		// The shop button stays hidden, but UpdateLogic still positions it next to the coin label.
		this.buttonStarsShop.gameObject.SetActive(false);
		this.whiteBottom.transform.SetParent(this.transform);
		this.whiteBottom.transform.localScale = new Vector3(20f, 6f, 1f);
		this.whiteBottom.transform.localPosition = new Vector3(0f, -666.5f - DNConstants.H_DIFF + this.whiteBottom.bounds.size.y / 2f, -0.3f);
		this.whiteTop.transform.SetParent(this.transform);
		this.whiteTop.transform.localScale = new Vector3(20f, 6f, 1f);
		this.whiteTop.transform.localPosition = new Vector3(0f, 666.5f + DNConstants.H_DIFF - this.whiteTop.bounds.size.y / 2f, -0.3f);
		if (GameData.GetInstance().IsNightMode())
		{
			this.whiteBottom.color = DNConstants.NIGHT_COLOR;
			this.whiteTop.color = DNConstants.NIGHT_COLOR;
		}
		this.topBorderY = this.whiteTop.transform.position.y - this.whiteTop.bounds.size.y / 2f;
		float buttonX = -310f;
		float buttonY = this.topBorderY - 140f;
		int freeCount = Shapes.GetInstantce().specialShapes.Count;
		int paidCount = Shapes.GetInstantce().specialShapesPaid.Count;
		// One free character is left out of both counts; 4 of 10 free and 2 of 6 paid unlocked
		// read "5/15".
		this.challengesCounter.text = (GameData.GetInstance().GetCharactersUnlocked() - 1 + GameData.GetInstance().GetPaidCharactersUnlocked()) + "/" + (freeCount - 1 + paidCount);
		int freeIndex = 0;
		// Same loop bound and early exit as the paid loop: one row too many is allowed, and i =
		// 1000 ends both loops.
		for (int i = 0; i < freeCount / this.colsCount + 1; i++)
		{
			for (int j = 0; j < this.colsCount; j++)
			{
				if (freeIndex >= freeCount)
				{
					i = 1000;
					break;
				}
				CharacterButton button = DNUtils.CreateResource("character_button").GetComponent<CharacterButton>();
				button.transform.SetParent(this.balls.transform);
				button.transform.localPosition = new Vector3(buttonX, buttonY, 0f);
				button.SetNumber(freeIndex, false);
				// Per-button copy, so each handler keeps its own index.
				int tmp = freeIndex;
				button.SetHandler(delegate()
				{
					this.OnCharacterTouch(tmp, false);
				});
				this.AddGuiObject(button);
				freeIndex++;
				this.allButtons.Add(button);
				buttonX += 310f;
			}
			buttonX = -310f;
			buttonY -= this.iconsDistanceY;
		}
		// buttonY is one row step below the last free row; the paid grid starts 200 lower, and the
		// divider goes midway between the last free row and the first paid one.
		this.dottedLine.transform.localPosition = new Vector3(0f, buttonY - 100f + this.iconsDistanceY / 2f);
		int paidIndex = 0;
		// Paid indices restart at 0; free and paid buttons share numbers and are told apart by the
		// paid flag.
		buttonY -= 200f;
		for (int k = 0; k < paidCount / this.colsCount + 1; k++)
		{
			for (int l = 0; l < this.colsCount; l++)
			{
				if (paidIndex >= paidCount)
				{
					k = 1000;
					break;
				}
				CharacterButton button = DNUtils.CreateResource("character_button").GetComponent<CharacterButton>();
				button.transform.SetParent(this.balls.transform);
				button.transform.localPosition = new Vector3(buttonX, buttonY, 0f);
				button.SetNumber(paidIndex, true);
				int tmp = paidIndex;
				button.SetHandler(delegate()
				{
					this.OnCharacterTouch(tmp, true);
				});
				this.AddGuiObject(button);
				paidIndex++;
				this.allButtons.Add(button);
				buttonX += 310f;
			}
			buttonX = -310f;
			buttonY -= this.iconsDistanceY;
		}
		int paidRows = paidCount / this.colsCount;
		if (paidCount % this.colsCount != 0)
		{
			paidRows++;
		}
		this.paidOffset = 200f + paidRows * this.iconsDistanceY;
		this.rowsCount = freeCount / this.colsCount;
		if (freeCount % this.colsCount != 0)
		{
			this.rowsCount++;
		}
		// Free rows' height minus the visible height between the bands, plus the paid section. For
		// example, 10 free characters give 4 rows, so 1240 - window + 820.
		this.layerBottomY = (this.rowsCount * this.iconsDistanceY - (this.whiteTop.bounds.min.y - this.whiteBottom.bounds.max.y) + this.paidOffset);
		this.ShowCharacters();
		GameData.GetInstance().CheckNewCharacterUnlocked();
		// With dt 0 and showing still true, this moves nothing but places the stars shop button
		// straight away.
		this.UpdateLogic(0f);
	}

	/// <summary>
	/// Without a saved position the grid starts at its top limit; either way it slides up 400 units
	/// over 0.35 s, and a touch ends the showing phase early.
	/// </summary>
	private void ShowCharacters()
	{
		float targetY;
		if (SelectCharacterState.lastBallsY == -10000f)
		{
			targetY = this.layerTopY;
		}
		else
		{
			targetY = SelectCharacterState.lastBallsY;
		}
		this.balls.transform.position = new Vector3(this.balls.transform.position.x, targetY - 400f, this.balls.transform.position.z);
		this.balls.transform.DOLocalMoveY(targetY, 0.35f, false).OnComplete(delegate()
		{
			this.showing = false;
		});
		this.UpdateLogic(0f);
	}

	public void ComnpleteTweens()
	{
		this.balls.transform.DOComplete(true);
		this.CompleteAllShowGuiTweens();
	}

	private void HideBalls()
	{
		SelectCharacterState.lastBallsY = this.balls.transform.localPosition.y;
		this.hidding = true;
		this.balls.transform.DOMoveY(this.balls.transform.position.y - 500f, 0.4f, false);
	}

	private void OnCharacterTouch(int id, bool paid)
	{
		// Saved first, so the scroll position returns after any state this tap pushes.
		SelectCharacterState.lastBallsY = this.balls.transform.localPosition.y;
		if (paid)
		{
			if (GameData.GetInstance().IsCharacterUnlocked(id, paid))
			{
				this.SelectCharacter(id, paid);
				StatisticsManager.GetInstance().Report("manual select character", id);
			}
			else if (GameData.GetInstance().GetCoins() >= 100)
			{
				DNSoundManager.GetInstance().PlaySound("buy_upgrade", 1f);
				GameData.GetInstance().AddCoins(-100);
				this.coins.text = GameData.GetInstance().GetCoins().ToString();
				GameData.GetInstance().UnlockNewCharacter(id, paid);
				this.SelectCharacter(id, paid);
			}
			else
			{
				// Too few coins: shows a short Android toast with this message.
				this.ToastText("星星数量不足");
			}
		}
		else if (GameData.GetInstance().IsCharacterUnlocked(id, paid))
		{
			this.SelectCharacter(id, paid);
			StatisticsManager.GetInstance().Report("manual select character", id);
		}
		else
		{
			(DNStateManager.GetInstance().PushState("prefabs/states/characterdescriptionstate") as CharacterDescriptionState).SetNumber(id);
		}
	}

	private void OnBackTouch()
	{
		DNStateManager.GetInstance().PushState<LoseToMainMenuTransitionState>();
	}

	public override void UpdateLogic(float dt)
	{
		base.UpdateLogic(dt);
		// Runs before the showing check, so every frame the shop button sits 40 units left of the
		// coin text's preferred width and follows the label as the number grows.
		this.buttonStarsShop.transform.localPosition = new Vector3(this.coins.transform.parent.transform.localPosition.x + this.coins.transform.localPosition.x - this.coins.preferredWidth - 40f, this.buttonStarsShop.transform.localPosition.y, this.buttonStarsShop.transform.localPosition.z);
		if (this.showing || this.hidding)
		{
			return;
		}
		if (!this.scrolling)
		{
			// Speed decay with a sign-flip stop, as on the challenge screen; a 3000 flick stops
			// after 1.2 s.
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
				if (this.speedY * oldSpeed < 0f)
				{
					this.speedY = 0f;
				}
			}
			this.balls.transform.localPosition = new Vector3(this.balls.transform.localPosition.x, this.speedY * dt + this.balls.transform.localPosition.y, this.balls.transform.localPosition.z);
			// Outside a snap-back, the grid is held inside the limits and a flick that reaches one
			// stops.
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
			// One-to-one drag, with only 30% of any overshoot past a limit applied.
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
			SelectCharacterState.lastBallsY = this.balls.transform.localPosition.y;
		}
	}

	public override bool OnMouseUp(Vector2 pos)
	{
		if (this.scrolling)
		{
			// Swipe speed × 1.5, capped at ±3000; below 100 it gives no flick.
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
		// Released past a limit: the flick is dropped and the grid tweens back over 0.25 s.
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
		// Cleared because DOKill removes a running snap-back without its OnComplete.
		this.edgeTween = false;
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
	/// Stores the choice in GameData, then every free and paid button refreshes its selection look.
	/// </summary>
	private void SelectCharacter(int id, bool paid)
	{
		GameData.GetInstance().SetCurrentCharacter(id, paid);
		foreach (CharacterButton characterButton in this.allButtons)
		{
			characterButton.UpdateSelection();
		}
	}

	/// <summary>
	/// Finishes any earlier coin tweens first, then flashes the label red and scales it to 1.5 for
	/// 0.15 s and back over another 0.15 s. The return tweens take the color and scale read before
	/// the first tweens run, so the label ends as it started.
	/// </summary>
	public void BlinkCoins()
	{
		if (!this.priceBlinking)
		{
			this.priceBlinking = true;
			this.coins.DOComplete(false);
			this.coins.transform.DOComplete(false);
			this.coins.DOColor(Color.red, 0.15f);
			this.coins.DOColor(this.coins.color, 0.15f).SetDelay(0.15f);
			this.coins.transform.DOScale(this.coins.transform.localScale * 1.5f, 0.15f);
			this.coins.transform.DOScale(this.coins.transform.localScale, 0.15f).SetDelay(0.15f).OnComplete(delegate()
			{
				this.priceBlinking = false;
			});
		}
	}

	private void OnStarsShopTouch()
	{
		DNSoundManager.GetInstance().PlaySound("click", 1f);
		// Plays the click sound, then calls FromShop on the transition state that PushState
		// returns.
		DNStateManager.GetInstance().PushState<MainMenuToStarsShopTransitionState>().FromShop();
	}

	/// <summary>
	/// Shows an Android toast through the Java bridge, using the current activity's application
	/// context and the short duration. The call is posted to the UI thread with runOnUiThread,
	/// because Android shows toasts from that thread.
	/// </summary>
	private void ToastText(string str)
	{
		AndroidJavaObject currentActivity = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
		AndroidJavaClass toast = new AndroidJavaClass("android.widget.Toast");
		AndroidJavaObject context = currentActivity.Call<AndroidJavaObject>("getApplicationContext", new object[0]);
		currentActivity.Call("runOnUiThread", new object[]
		{
			new AndroidJavaRunnable(delegate()
			{
				toast.CallStatic<AndroidJavaObject>("makeText", new object[]
				{
					context,
					str,
					toast.GetStatic<int>("LENGTH_SHORT")
				}).Call("show", new object[0]);
			})
		});
	}
}
