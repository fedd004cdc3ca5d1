/*
 * Shows the AR game-over screen. InitData passes the score to GameData, which reports whether it
 * is a new best. It then fills in the labels and shows or hides the rewarded-video button. Taps
 * that the base class does not handle restart AR play. The leave button exits AR mode the same way
 * the surface-finding screen does.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


public class ArLoseState : DNGameState
{
    public DNGuiObject buttonLeaveAR;
    public DNGuiObject buttonAds;
    public DNGuiObject buttonTop;

    public Text bestScoreLabel;

    public Text scoreLabel;

    public SpriteRenderer bestScoreRibbon;
    public GameObject bestScorePanel;

    public Text rewardValueText;


    public DNGuiObject doubleRewardButton;

    int rewardedValue;
    public override void Init()
    {
        base.Init();

        buttonLeaveAR.SetHandler(OnLeaveARTouch);
        buttonTop.SetHandler(OnLeaderboardTouch);
        buttonAds.SetHandler(OnNoAdsTouch);
    }

    void OnLeaderboardTouch()
    {
		AchievementsManager.GetInstance().ShowLeaderboardsUI();
		StatisticsManager.GetInstance().Report("leaderboards ar touch");

	}
	/// <summary>
	/// A tap that the base class reports as unhandled starts another AR round, and the base result
	/// is returned unchanged.
	/// </summary>
	public override bool OnMouseDown(Vector2 pos)
	{
        bool handled = base.OnMouseDown(pos);
        if (!handled)
        {
            DNStateManager.GetInstance().ChangeState(States.AR_PLAY_STATE);
        }
        return handled;
	}

	void OnLeaveARTouch()
	{
		try
		{
			ArManager.GetInstance().LeaveARMode();

			// we are in AR mode
			// let's leave it
			DNStateManager.GetInstance().ChangeState(States.PLAY_STATE);
			DNStateManager.GetInstance().PushState(States.MAIN_MENU_STATE);

		}
		catch (System.Exception error)
		{
			Debug.Log(error);

		}
	}

	/// <summary>
	/// The video offer is shown only for 5 coins or more; rewardedValue keeps the amount that
	/// videoCallBack adds later.
	/// </summary>
	public void InitData(int score, int coins_made = 15)
    {

        if (coins_made >= 5)
        {
            Debug.LogError("这里判断是否展示视频按钮ArLoseState==" + name);
            rewardedValue = coins_made;
            doubleRewardButton.gameObject.SetActive(true);
            doubleRewardButton.SetHandler(OnDoubleRewardTouch);
            rewardValueText.text = "+" + coins_made;
        }

        else
        {
            doubleRewardButton.gameObject.SetActive(false);
        }

        // OnEndGameAR is called before the best score is read, so the best label already includes
        // this run.
        bool is_new_best_score = GameData.GetInstance().OnEndGameAR(score);
        scoreLabel.text = score.ToString();
        bestScoreLabel.text = GameData.GetInstance().GetBestScoreAR().ToString();
        if (is_new_best_score)
        {
            bestScoreRibbon.gameObject.SetActive(true);
            bestScoreLabel.gameObject.SetActive(false);
        }
        else
		{
			bestScoreRibbon.gameObject.SetActive(false);
            bestScoreLabel.gameObject.SetActive(true);

            // The panel is moved to fit short best scores. A best of 7 has one digit and sits at x
            // = 60, while a best of 42 has two digits and sits at x = 35. Longer scores keep the
            // panel's current position.
            switch(GameData.GetInstance().GetBestScoreAR().ToString().Length)
            {
                case 1:
                    bestScorePanel.transform.localPosition = new Vector3(60, 0);
                    break;
                case 2:
                    bestScorePanel.transform.localPosition = new Vector3(35f, 0);
                    break;
               
            }
		}


		scoreLabel.GetComponent<Text>().text = score.ToString();
        
    }

	void OnDoubleRewardTouch()
	{
		

		    Debug.Log("双倍视频" + transform.name);
    AdSDK.showdVideo(transform.name);
		
	}

	void videoCallBack()
	{
		GameData.GetInstance().AddCoins(rewardedValue);
		// The coins are added even when another state is on top. The button is hidden and the coin
		// counter animated only while this state is topmost.
		if (DNStateManager.GetInstance().GetTopState() != this)
		{
			return;
		}
		doubleRewardButton.gameObject.SetActive(false);
		if (PlayState.GetInstance())
		{
			// The counter animates from the total before the reward to the total after it. For
			// example, 100 coins plus a reward of 15 animates from 100 to 115.
			PlayState.GetInstance().AnimateCoinsTo(GameData.GetInstance().GetCoins() - rewardedValue, GameData.GetInstance().GetCoins());
		}
	}

	void OnNoAdsTouch()
	{
		// The purchase is only started once the purchase delegate reports it has initialized.
		if (MyPurchaseDelegate.IsInitiliazed())
		{
			VoodooSauce.Purchase("com.garlarix.perfecttower.removeads");
		}
	}

    public override void OnFocus()
    {
        ArManager.GetInstance().SuspendVuforia();
    }

    public override void OnLostFocus()
    {
        ArManager.GetInstance().PauseVuforia();
    }

}
