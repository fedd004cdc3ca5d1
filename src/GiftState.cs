/*
 * Runs a gift reward popup. A gift box fades in and bounces down. A tap on it starts a jelly
 * wobble, and once that is gone the box bursts into fifteen coins. When the last coin lands, a
 * "+value" label rises, the coins are credited, and the state pops itself two seconds later. The
 * state field steps from 0 to SHOWED (drop tween done), then OPEN (tap), then FINISHED (all coins
 * landed), and UpdateLogic polls it each frame.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class GiftState : DNGameState
{
	SpriteRenderer shadow;
	SpriteRenderer box;
	GameObject plusLabel;
	/// <summary>
	/// Starts at 0, so taps are ignored until the drop tween's OnComplete sets STATE_SHOWED.
	/// </summary>
	int state;
	int STATE_SHOWED = 1;
	int STATE_OPEN = 2;
	int STATE_FINISHED = 3;

	Jellier jellier = null;

	int freeCoinsValue = 0;

	float STATE_Z;

	bool oneTime = false;
	/// <summary>
	/// Guards the FINISHED branch so coins are credited and the pop timer queued just once.
	/// </summary>
	bool hidding = false;

	int counter = 0;

	/// <summary>
	/// Needs Init to have run first, because plusLabel is created there.
	/// </summary>
	public void SetCoinsValue(int value)
	{
		freeCoinsValue = value;
		plusLabel.transform.GetChild(0).GetComponent<Text>().text = "+" + freeCoinsValue;
	}

	public override void Init()
	{
		// Z offsets below are subtracted from the top state's Z so this state draws in front of
		// it.
		STATE_Z = DNStateManager.GetInstance().GetTopStateZ();
		shadow = DNUtils.CreateResource("white").GetComponent<SpriteRenderer>();
		shadow.transform.localScale = new Vector3(2.5f, 0.3125f);
		shadow.transform.position = new Vector3(0, -125f, -0.12f - STATE_Z);
		shadow.color = new Color(0, 0, 0, 0.2f);
		
		box = DNUtils.CreateResource("gift_box").GetComponent<SpriteRenderer>();
		box.transform.localScale = Vector3.one * 1.5f;
		box.transform.position = new Vector3(0, DNConstants.SCREEN_HEIGHT / 2f, -0.15f - STATE_Z);
		box.color = new Color(1, 1, 1, 0);
		box.DOFade(1, 1.1f).SetDelay(0.3f);
		box.transform.DOMoveY(40, 1.1f).SetDelay(0.3f).SetEase(Ease.OutBounce).OnComplete (delegate() {
			state = STATE_SHOWED;
		});

		plusLabel = DNUtils.CreateResource("plus_label");
		plusLabel.transform.SetParent(transform);
		plusLabel.transform.localPosition = new Vector3(0, 0, -0.3f - STATE_Z);
		HidePlusLabel();
	}

	/// <summary>
	/// Child 0 is the Text and child 1 the star sprite; both start fully transparent.
	/// </summary>
	void HidePlusLabel()
	{
		Text text = plusLabel.transform.GetChild(0).GetComponent<Text>();
		text.color = new Color(text.color.r, text.color.g, text.color.b, 0);
		plusLabel.transform.GetChild(1).gameObject.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0);
	}

	void ShowPlusLabel()
	{
		Text text = plusLabel.transform.GetChild(0).GetComponent<Text>();
		SpriteRenderer star = plusLabel.transform.GetChild(1).gameObject.GetComponent<SpriteRenderer>();
		plusLabel.transform.DOScale(1.3f, 0.4f).SetEase(Ease.OutBack);
		text.DOFade(1, 0.4f).SetEase(Ease.OutBack);
		star.DOFade(1, 0.4f).SetEase(Ease.OutBack);

		// The rise and fade-out start after the 0.4 s pop-in and overlap its end.
		plusLabel.transform.DOMoveY(250, 2.8f).SetDelay(0.6f).SetEase(Ease.Linear);
		text.DOFade(0, 2.5f).SetDelay(0.9f).SetEase(Ease.OutBack);
		star.DOFade(0, 2.5f).SetDelay(0.9f).SetEase(Ease.OutBack);
	}

	public override void UpdateLogic (float dt)
	{
		base.UpdateLogic (dt);
		if (state == STATE_FINISHED && hidding == false)
		{
			GameData.GetInstance().AddCoins(freeCoinsValue);
			hidding = true;
			RunHideGuiTweens();
			AddGameObject(new DNTimer(DNStateManager.GetInstance().PopState, 2f, 1));
		}
		// Runs once, after the tap has made a Jellier and that reference compares equal to null
		// again (Unity's null check).
		if (jellier == null && state == STATE_OPEN && oneTime == false)
		{
			jellier = null;
			oneTime = true;
			ShowGems();
			box.DOFade(0, 0.8f).SetEase(Ease.InOutBack);
			box.transform.DOScale(1.9f, 0.8f).SetEase(Ease.InOutBack);
		}

		if (shadow && box)
		{
			// y is the box height as a fraction of half the screen. At y=0.1 with alpha 1 and
			// scale 1.5, shadow alpha is 0.2*(1-0.1)=0.18 and width is 1.5*0.7*3.1≈3.26. From
			// y≥1/3 the width is zero.
			float y = box.transform.position.y / (DNConstants.SCREEN_HEIGHT / 2f);
			shadow.color = new Color(0, 0, 0, 0.2f * (box.color.a - y));
			shadow.transform.localScale = new Vector3(box.transform.localScale.x * (1f - Mathf.Min(y * 3f, 1f)) * 3.1f, shadow.transform.localScale.y);
		}
		
	}

	void ShowGems()
	{
        List<string> soundsNames = new List<string>();
        soundsNames.Add("correct_1");
        soundsNames.Add("correct_4");
        soundsNames.Add("correct_5");
        soundsNames.Add("correct_7");
        soundsNames.Add("correct_8");
        DNUtils.PlaySounds(soundsNames, 0.15f, 1f);
        for (int i = 0; i < 15; i++)
		{
			GameObject coin = DNUtils.CreateResource("coin_menu");
			coin.transform.position = new Vector3(box.transform.position.x, box.transform.position.y, 8.5f - STATE_Z);
			// The count reaches 15 inside this loop, before any move tween (delay ≥0.1 s) can call
			// ShowGemsEnded.
			coins.Add(coin);
			float time = UnityEngine.Random.Range(0.1f, 0.5f);
			coin.transform.DOMove(new Vector3(box.transform.position.x + UnityEngine.Random.Range(-350f, 350f), box.transform.position.y + UnityEngine.Random.Range(-500f, 500f), 8.5f - STATE_Z), 0.4f).SetDelay(time).OnComplete(ShowGemsEnded);
			coin.GetComponent<SpriteRenderer>().DOFade(0, 0.3f).SetDelay(time + 1.5f);
			coin.transform.DOScale(0, 0.3f).SetDelay(time + 1.5f);
		}
	}

	List<GameObject> coins = new List<GameObject>();

	void ShowGemsEnded()
	{
		counter++;
		// Only the last coin to land triggers the label, so its timing follows the longest random
		// delay.
		if (counter == coins.Count)
		{
			plusLabel.transform.localScale = Vector3.one * 0.3f;
			liveTime = 0f;
			ShowPlusLabel();
			state = STATE_FINISHED;
		}
	}

	public override bool OnMouseDown(Vector2 pos)
	{
		base.OnMouseDown(pos);
		if (state == STATE_SHOWED)
		{
			state = STATE_OPEN;
			jellier = box.gameObject.AddComponent<Jellier>();
			jellier.Init(box, 15, 0.3f);
			AddGameObject(jellier);
		};
		// Always reports the tap as unhandled.
		return false;
	}
}
