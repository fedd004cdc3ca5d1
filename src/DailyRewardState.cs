using DG.Tweening;

using System;

using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the daily login reward for day number 0 to 4, which pays 20, 30, 50, 70 or 200 coins.
/// SetNumber does the whole grant: it marks the reward as taken, saves, and adds the coins. It must
/// run before the first update, because UpdateLogic pulses the chosen reward object. While the
/// popup is open, a countdown to the next reward runs and closes the popup once that time passes.
/// OnHide then animates the play state's coin counter from the old balance to the new one.
/// </summary>
public class DailyRewardState : DNGameState
{
    public DNGuiObject buttonOk;

    private bool showed;

    public SpriteRenderer[] checks;

    public GameObject[] rewards;

    public Text nextRewardHeader;

    public Text nextRewardTimer;

    private GameObject currentReward;

    /// <summary>
    /// Once true, stops the countdown and ensures OnNextReward is triggered only once.
    /// </summary>
    private bool nextReached;

    private int rewardNumber;

    /// <summary>
    /// Indexed by the day number. There are five entries, so SetNumber accepts only 0 to 4.
    /// </summary>
    private int[] rewardValues = new int[5] {
        20,
        30,
        50,
        70,
        200
    };

    public void SetNumber(int number)
    {
        rewardNumber = number;
        for (int index = 0; index < 5; ++index) {
            var sprite = checks[index];

            // For example, with number 2 the checks for days 0 and 1 are left as they are, day 2
            // is animated in, and days 3 and 4 are hidden.
            if (index >= number)
            {
                if (index > number)
                {
                    sprite.enabled = false;
                }
                else
                {
                    float delay = 1.8f;
                    float duration = 0.6f;

                    sprite.DOKill();

                    sprite.color = new Color(1, 1, 1, 0);
                    sprite.DOFade(1, duration).SetDelay(delay).SetEase(Ease.Linear);
                    // The scale target is read before the check is enlarged to three times its
                    // size, so after a 1.8-second delay it fades in while shrinking back to its
                    // normal size.
                    sprite.transform.DOScale(sprite.transform.localScale, duration).SetDelay(delay);
                    sprite.transform.localScale = sprite.transform.localScale * 3;
                }
            }

            rewards[index].transform.localScale = Vector3.one;
        }

        currentReward = rewards[number];

        GameData.GetInstance().OnGetDailyReward();
        GameData.GetInstance().Save();

        // The coins are added here, so OnHide counts up from the balance minus this reward.
        GameData.GetInstance().AddCoins(rewardValues[number]);
    }

    public override void UpdateLogic(float dt)
    {
        base.UpdateLogic(dt);

        currentReward.transform.localScale = Vector3.one * (1.0f + Mathf.Sin(liveTime * 9.0f) * 0.15f);

        UpdateTimer();
    }

    private void UpdateTimer()
    {
        if (!nextReached) {
            TimeSpan timeSpan = GameData.GetInstance().GetNextDailyRewardTime() - DateTime.Now;

            // Only the Hours, Minutes and Seconds parts of the span are shown.
            nextRewardTimer.text =
                GameData.To2DigitsString(timeSpan.Hours) + ":" +
                GameData.To2DigitsString(timeSpan.Minutes) + ":" +
                GameData.To2DigitsString(timeSpan.Seconds);  

            // Rechecked every frame, so the popup closes by itself once the next reward time has
            // passed.
            if (DateTime.Now > GameData.GetInstance().GetNextDailyRewardTime()) {
                OnNextReward();
            }
        }
    }

    private void OnNextReward()
    {
        nextRewardTimer.DOFade(0, 0.3f);
        nextRewardHeader.DOFade(0, 0.3f);
        nextReached = true;
        OnCloseTouch();
    }


    public override void Init()
    {
        AddGameObject(new DNTimer(delegate
        {
            showed = true;
        }, 0.75f));

        buttonOk.SetHandler(OnCloseTouch);
        // Walks every child transform. It rewrites the text of the children named header and
        // next_header with fixed strings, and deactivates day1.
        foreach (var item in transform.GetComponentsInChildren<Transform>())
        {
            Debug.Log("每日奖励=" + item.name);
            if (item.name == "header")
            {
                item.GetComponent<Text>().text = "每日奖励";
            }
            if (item.name == "day1")
            {
                item.gameObject.SetActive(false);
            }
            if (item.name == "next_header")
            {
                item.GetComponent<Text>().text = "下一次奖励";
            }
            
        }
        
    }

    private void OnCloseTouch()
    {
        if (showed) {
            showed = false;
            RunHideGuiTweens();

            AddGameObject(new DNTimer(delegate {
                OnHide();
            }, 0.3f));
        }
    }

    public override void OnAndroidBackTouch()
    {
        OnCloseTouch();
    }

    private void OnHide()
    {
        DNStateManager.GetInstance().PopState();

        // Uses the same day index as SetNumber, so the animation covers exactly the coins that
        // were granted.
        PlayState.GetInstance().AnimateCoinsTo(GameData.GetInstance().GetCoins() - rewardValues[rewardNumber], GameData.GetInstance().GetCoins());
        GameData.GetInstance().Save();
    }
}
