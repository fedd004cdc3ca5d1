using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Character list: free characters in a three-column grid, then a dotted line, then paid characters
/// that cost 100 stars each.
/// </summary>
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

	private float iconsDistanceY = 310f;

	private float touchPoint;

	private bool scrolling;

	private float layerTopY = -40f;

	private float layerBottomY;

	private float topBorderY;

	public SpriteRenderer whiteTop;

	public SpriteRenderer whiteBottom;

	public Text coins;

	private float paidOffset;

	private static SelectCharacterState instance;

	public SpriteRenderer dottedLine;

	public DNGuiObject buttonStarsShop;

	private bool showing = true;

	private List<CharacterButton> allButtons = new List<CharacterButton>();

	private bool hidding;

	private static float lastBallsY = -10000f;

	private bool edgeTween;

	private bool priceBlinking;

	public SelectCharacterState()
	{
	}

	public static SelectCharacterState GetInstance()
	{
		return SelectCharacterState.instance;
	}

	public override void Init()
	{
		SelectCharacterState.instance = this;
		foreach (Transform transform in base.transform.GetComponentsInChildren<Transform>())
		{
			Debug.Log("角色=" + transform.name);
		}
		this.coins.text = GameData.GetInstance().GetCoins().ToString();
		this.buttonBack.SetHandler(new Action(this.OnBackTouch));
		this.buttonStarsShop.gameObject.SetActive(false);
		this.whiteBottom.transform.SetParent(base.transform);
		this.whiteBottom.transform.localScale = new Vector3(20f, 6f, 1f);
		this.whiteBottom.transform.localPosition = new Vector3(0f, -666.5f - DNConstants.H_DIFF + this.whiteBottom.bounds.size.y / 2f, -0.3f);
		this.whiteTop.transform.SetParent(base.transform);
		this.whiteTop.transform.localScale = new Vector3(20f, 6f, 1f);
		this.whiteTop.transform.localPosition = new Vector3(0f, 666.5f + DNConstants.H_DIFF - this.whiteTop.bounds.size.y / 2f, -0.3f);
		if (GameData.GetInstance().IsNightMode())
		{
			this.whiteBottom.color = DNConstants.NIGHT_COLOR;
			this.whiteTop.color = DNConstants.NIGHT_COLOR;
		}
		this.topBorderY = this.whiteTop.transform.position.y - this.whiteTop.bounds.size.y / 2f;
		float num = -310f;
		float num2 = this.topBorderY - 140f;
		int num3 = Shapes.GetInstantce().specialShapes.Count;
		int count = Shapes.GetInstantce().specialShapesPaid.Count;
		// Counts exclude one free character, which is taken away from both the unlocked total and
		// the overall total.
		this.challengesCounter.text = string.Concat(new object[]
		{
			GameData.GetInstance().GetCharactersUnlocked() - 1 + GameData.GetInstance().GetPaidCharactersUnlocked(),
			"/",
			num3 - 1 + count
		});
		int num4 = 0;
		for (int i = 0; i < num3 / this.colsCount + 1; i++)
		{
			for (int j = 0; j < this.colsCount; j++)
			{
				if (num4 >= num3)
				{
					i = 1000;
					break;
				}
				CharacterButton component = DNUtils.CreateResource("character_button").GetComponent<CharacterButton>();
				component.transform.SetParent(this.balls.transform);
				component.transform.localPosition = new Vector3(num, num2, 0f);
				component.SetNumber(num4, false);
				int tmp = num4;
				component.SetHandler(delegate()
				{
					this.OnCharacterTouch(tmp, false);
				});
				this.AddGuiObject(component);
				num4++;
				this.allButtons.Add(component);
				num += 310f;
			}
			num = -310f;
			num2 -= this.iconsDistanceY;
		}
		// num2 is one row step below the last free row; the paid grid starts 200 lower, and the
		// divider goes midway between the last free row and the first paid one.
		this.dottedLine.transform.localPosition = new Vector3(0f, num2 - 100f + this.iconsDistanceY / 2f);
		int num5 = 0;
		num2 -= 200f;
		for (int k = 0; k < count / this.colsCount + 1; k++)
		{
			for (int l = 0; l < this.colsCount; l++)
			{
				if (num5 >= count)
				{
					k = 1000;
					break;
				}
				CharacterButton component2 = DNUtils.CreateResource("character_button").GetComponent<CharacterButton>();
				component2.transform.SetParent(this.balls.transform);
				component2.transform.localPosition = new Vector3(num, num2, 0f);
				component2.SetNumber(num5, true);
				int tmp = num5;
				component2.SetHandler(delegate()
				{
					this.OnCharacterTouch(tmp, true);
				});
				this.AddGuiObject(component2);
				num5++;
				this.allButtons.Add(component2);
				num += 310f;
			}
			num = -310f;
			num2 -= this.iconsDistanceY;
		}
		int num6 = count / this.colsCount;
		if (count % this.colsCount != 0)
		{
			num6++;
		}
		// Height of the paid section: a 200 gap plus one row of 310 per paid row, rounded up. It
		// is added to the scroll limit.
		this.paidOffset = 200f + (float)num6 * this.iconsDistanceY;
		this.rowsCount = num3 / this.colsCount;
		if (num3 % this.colsCount != 0)
		{
			this.rowsCount++;
		}
		this.layerBottomY = ((float)this.rowsCount * this.iconsDistanceY - (this.whiteTop.bounds.min.y - this.whiteBottom.bounds.max.y) + this.paidOffset);
		this.ShowCharacters();
		GameData.GetInstance().CheckNewCharacterUnlocked();
		// Runs one frame with zero time so the stars shop button and the clamps are applied before
		// the first real frame.
		this.UpdateLogic(0f);
	}

	private void ShowCharacters()
	{
		float num;
		if (SelectCharacterState.lastBallsY == -10000f)
		{
			num = this.layerTopY;
		}
		else
		{
			num = SelectCharacterState.lastBallsY;
		}
		this.balls.transform.position = new Vector3(this.balls.transform.position.x, num - 400f, this.balls.transform.position.z);
		this.balls.transform.DOLocalMoveY(num, 0.35f, false).OnComplete(delegate()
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
		SelectCharacterState.lastBallsY = this.balls.transform.localPosition.y;
		// Paid characters unlock with 100 stars when the player has enough. Free characters that
		// are still locked open their description screen instead.
		if (paid)
		{
			if (GameData.GetInstance().IsCharacterUnlocked(id, paid))
			{
				this.SelectCharacter(id, paid);
				StatisticsManager.GetInstance().Report("manual select character", (long)id);
			}
			else if (GameData.GetInstance().GetCoins() >= 100)
			{
				DNSoundManager.GetInstance().PlaySound("buy_upgrade", 1f);
				// Stars are taken and the label refreshed before the unlock, so the shown balance
				// matches the stored one.
				GameData.GetInstance().AddCoins(-100);
				this.coins.text = GameData.GetInstance().GetCoins().ToString();
				GameData.GetInstance().UnlockNewCharacter(id, paid);
				this.SelectCharacter(id, paid);
			}
			else
			{
				this.ToastText("星星数量不足");
			}
		}
		else if (GameData.GetInstance().IsCharacterUnlocked(id, paid))
		{
			this.SelectCharacter(id, paid);
			StatisticsManager.GetInstance().Report("manual select character", (long)id);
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
		// Keeps the stars shop button 40 units to the left of the coin text, whatever the text's
		// width.
		this.buttonStarsShop.transform.localPosition = new Vector3(this.coins.transform.parent.transform.localPosition.x + this.coins.transform.localPosition.x - this.coins.preferredWidth - 40f, this.buttonStarsShop.transform.localPosition.y, this.buttonStarsShop.transform.localPosition.z);
		if (this.showing || this.hidding)
		{
			return;
		}
		if (!this.scrolling)
		{
			if (this.speedY != 0f)
			{
				float num = this.speedY;
				if (this.speedY > 0f)
				{
					this.speedY -= dt * this.accelY;
				}
				else
				{
					this.speedY += dt * this.accelY;
				}
				if (this.speedY * num < 0f)
				{
					this.speedY = 0f;
				}
			}
			this.balls.transform.localPosition = new Vector3(this.balls.transform.localPosition.x, this.speedY * dt + this.balls.transform.localPosition.y, this.balls.transform.localPosition.z);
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
			float num = this.oldLayerY + pos.y - this.touchPoint;
			if (num < this.layerTopY)
			{
				num = this.layerTopY + (num - this.layerTopY) * 0.3f;
			}
			if (num > this.layerBottomY)
			{
				num = this.layerBottomY + (num - this.layerBottomY) * 0.3f;
			}
			this.balls.transform.localPosition = new Vector3(this.balls.transform.localPosition.x, num, this.balls.transform.localPosition.z);
			SelectCharacterState.lastBallsY = this.balls.transform.localPosition.y;
		}
	}

	public override bool OnMouseUp(Vector2 pos)
	{
		if (this.scrolling)
		{
			this.speedY = this.CalcSpeed().y * 1.5f;
		}
		this.scrolling = false;
		if (this.speedY > 3000f)
		{
			this.speedY = 3000f;
		}
		if (this.speedY < -3000f)
		{
			this.speedY = -3000f;
		}
		if (Mathf.Abs(this.speedY) < 100f)
		{
			this.speedY = 0f;
		}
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

	private void SelectCharacter(int id, bool paid)
	{
		GameData.GetInstance().SetCurrentCharacter(id, paid);
		// Every button refreshes, so the previous selection's highlight is cleared.
		foreach (CharacterButton characterButton in this.allButtons)
		{
			characterButton.UpdateSelection();
		}
	}

	public void BlinkCoins()
	{
		// Ignores calls while a blink is running, so the colour and scale read at the start are
		// never taken from the middle of a blink.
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
		DNStateManager.GetInstance().PushState<MainMenuToStarsShopTransitionState>().FromShop();
	}

	private void ToastText(string str)
	{
		AndroidJavaObject currentActivity = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
		AndroidJavaClass toast = new AndroidJavaClass("android.widget.Toast");
		AndroidJavaObject context = currentActivity.Call<AndroidJavaObject>("getApplicationContext", new object[0]);
		// A Toast has to be created on the Android UI thread, so the call goes through
		// runOnUiThread.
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
