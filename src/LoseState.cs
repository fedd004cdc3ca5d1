/*
 * Shows the end-of-run results screen. InitData must run first: it fills the score labels, records
 * the score, and decides whether to offer a double-reward video button. Any tap that no GUI object
 * handles, and the Android back key, push the transition back to the main menu. The video callback
 * credits the reward and animates the coin counter when this screen is on top.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class LoseState : DNGameState
{
	public Text bestScoreLabel;
	public Text scoreLabel;
	public SpriteRenderer bestScoreRibbon;
	public static LoseState g_instance;
	public GameObject bestScorePanel;

	public DNGuiObject buttonShare;
	public DNGuiObject buttonLeaderboard;
	public DNGuiObject buttonNoAds;
	public GameObject tapToRestartLabel;
	public GameObject shader;
	public Text rewardValueText;
	public DNGuiObject doubleRewardButton;
	int rewardedValue;


	public static LoseState GetInstance()
	{
		return g_instance;
	}

	/// <summary>
	/// Also sets the static instance, so GetInstance returns null until this has run.
	/// </summary>
	public void InitData(int score,int coins_made=15)
	{
		g_instance = this;
		// The reward button appears only for runs that earned at least 5 coins; it shows
		// "+coins_made".
		if (coins_made >= 5)
		{
			
			Debug.LogError("这里先判断是否展示视频按钮=LoseState"+transform.name);
			rewardedValue = coins_made;
			doubleRewardButton.gameObject.SetActive(true);
			Transform[] children = doubleRewardButton.GetComponentsInChildren<Transform>();
			foreach (Transform item in children)
			{
				Debug.Log("视频按钮="+item.name);
				if (item.name == "text_double")
				{
				
					item.GetComponent<Text>().text = "翻倍";

				}
			}

			doubleRewardButton.SetHandler(OnDoubleRewardTouch);
			rewardValueText.text = "+"+coins_made;
		}
		else
		{
			doubleRewardButton.gameObject.SetActive(false);
		}
		
			
			
		// OnEndGame records the score and returns whether it beat the previous best, so the best
		// label read next is already updated.
		bool newBest = GameData.GetInstance().OnEndGame(score);
		scoreLabel.text = score.ToString();
		bestScoreLabel.text = GameData.GetInstance().GetBestScore().ToString();

		if (newBest)
		{
			bestScoreRibbon.gameObject.SetActive(true);
			bestScoreLabel.gameObject.SetActive(false);
		}
		else
		{
			bestScoreRibbon.gameObject.SetActive(false);
			bestScoreLabel.gameObject.SetActive(true);
			int length = GameData.GetInstance().GetBestScore().ToString().Length;
			// One-digit bests shift the panel to x=60 and two-digit bests to x=35; longer ones
			// keep the scene position.
			if (length == 1)
			{
				bestScorePanel.transform.localPosition = new Vector3(60f, 0);
			}
			else if (length == 2)
			{
				bestScorePanel.transform.localPosition = new Vector3(35f, 0);
			}
		}

		scoreLabel.GetComponent<Text>().text = score.ToString();
		buttonLeaderboard.SetHandler(OnLeaderboardTouch);		
		buttonLeaderboard.gameObject.SetActive(false);
		buttonNoAds.gameObject.SetActive(false);
		buttonShare.gameObject.SetActive(false);
		if (VoodooSauce.IsPremium())
		{
			buttonNoAds.gameObject.SetActive(false);
			// Premium users get the two buttons shifted 91 units right.
			buttonLeaderboard.transform.Translate(91, 0, 0);
			buttonShare.transform.Translate(91, 0, 0);
		}

		GameData.GetInstance().CheckNewCharacterUnlocked();
	}


	void OnRestartTouch()
	{
		DNStateManager.GetInstance().PushState<LoseToMainMenuTransitionState>();
	}

	public override void OnAndroidBackTouch()
	{
		OnRestartTouch();
	}

	public override bool OnMouseDown(Vector2 pos)
	{
		bool handled = base.OnMouseDown(pos);

		if (!handled)
		{
			OnRestartTouch();
		}
		return handled;
	}

	void OnLeaderboardTouch()
	{
		AchievementsManager.GetInstance().ShowLeaderboardsUI();
		StatisticsManager.GetInstance().Report("leaderboards touch");
	}

	/// <summary>
	/// The buttons, restart label and shader are hidden before the screenshot so they are not
	/// captured, then shown again. No-ads reappears only for non-premium users.
	/// </summary>
	void OnShareTouch()
	{
		StatisticsManager.GetInstance().Report("share touch");
		NativeShare.GetInstance().PrepareScreenshotTexture();
		buttonShare.gameObject.SetActive(false);
		buttonLeaderboard.gameObject.SetActive(false);
		buttonNoAds.gameObject.SetActive(false);
		tapToRestartLabel.SetActive(false);
		shader.SetActive(false);
		NativeShare.GetInstance().DoScreenshot(new List<Camera>());

		NativeShare.GetInstance().ShareScreenshotWithText(DNStringManager.GetInstance().GetString("SHARE_NEW_BEST_MESSAGE").Replace("%", scoreLabel.text) + "\nhttps://itunes.apple.com/app/idYOUR_APP_STORE_ID\nhttps://play.google.com/store/apps/details?id=com.garmezastudio.perfecttower");
		buttonShare.gameObject.SetActive(true);
		buttonNoAds.gameObject.SetActive(!VoodooSauce.IsPremium());
		tapToRestartLabel.SetActive(true);
		shader.SetActive(true);

	}

	void OnNoAdsTouch()
	{
		if (MyPurchaseDelegate.IsInitiliazed())
		{
			VoodooSauce.Purchase("com.garmezastudio.perfecttower.removeads");
		}
	}

	void OnDoubleRewardTouch()
	{
		Debug.LogError("双倍视频="+"+"+transform.name);
		AdSDK.showdVideo(transform.name);
	}

	void videoCallBack()
	{
		// Coins are credited even if another state is on top; only the UI update is skipped. With
		// 100 coins after adding 15, the counter animates from 85 to 100.
		GameData.GetInstance().AddCoins(rewardedValue);
		if(DNStateManager.GetInstance().GetTopState() != this)
		{
			return;
		}
		doubleRewardButton.gameObject.SetActive(false);
		if (PlayState.GetInstance())
		{
			PlayState.GetInstance().AnimateCoinsTo(GameData.GetInstance().GetCoins() - rewardedValue, GameData.GetInstance().GetCoins());
		}
	}
}
