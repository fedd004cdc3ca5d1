/*
 * Grants the daily-challenge reward as soon as the popup starts. Rainbow, drop and rotate boosters
 * are each raised by a random 1 or 2. The popup shows the gain and the new totals, and plays three
 * sounds in sequence. Closing is ignored for the first 0.75 seconds. After that, it hides the GUI,
 * pops the state and checks for newly unlocked characters.
 */
using UnityEngine;
using UnityEngine.UI;

public class DailyChallengeRewardState : DNGameState
{
    public Text boosterRainbow;

    public Text boosterDrop;

    public Text boosterRotate;

    public Text boosterRainbowReward;

    public Text boosterDropReward;

    public Text boosterRotateReward;

    public DNGuiObject buttonClose;

    public DNGuiObject buttonOk;

    private bool showed;

    public override void Init()
    {
        AddGameObject(new DNTimer(delegate
        {
            showed = true;
        }, 0.75f));

        buttonClose.SetHandler(OnCloseTouch);
        buttonOk.SetHandler(OnCloseTouch);


        // The integer overload of Random.Range excludes its upper bound, so each gain is 1 or 2.
        var rainbow = Random.Range(1, 3);
        var drop = Random.Range(1, 3);
        var rotate = Random.Range(1, 3);

        // Boosters are added before the totals are read below, so the displayed counts already
        // include the reward.
        GameData.GetInstance().AddBoosters(rainbow, drop, rotate);

        boosterRainbowReward.text = "+" + rainbow;
        boosterDropReward.text = "+" + drop;
        boosterRotateReward.text = "+" + rotate;

        boosterRainbow.text = GameData.GetInstance().GetRainbowBoosters().ToString();
        boosterDrop.text = GameData.GetInstance().GetDropBoosters().ToString();
        boosterRotate.text = GameData.GetInstance().GetRotateBoosters().ToString();

        // The labels are fitted after their text is set, so larger totals still fit.
        DNUtils.FitText(boosterRainbow);
        DNUtils.FitText(boosterDrop);
        DNUtils.FitText(boosterRotate);

        // The sounds are staggered at 0.9, 1.2 and 1.5 seconds, so they play one after another
        // instead of together.
        AddGameObject(new DNTimer(delegate {
            DNSoundManager.GetInstance().PlaySound("correct_" + 1, 1);
        }, 0.9f));

        AddGameObject(new DNTimer(delegate {
            DNSoundManager.GetInstance().PlaySound("correct_" + 3, 1);
        }, 1.2f));

        AddGameObject(new DNTimer(delegate {
            DNSoundManager.GetInstance().PlaySound("correct_" + 5, 1);
        }, 1.5f));
    }

    private void OnCloseTouch()
    {
        if (showed) {
            // Clearing the flag stops repeated taps from queueing more hides and pops.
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

        GameData.GetInstance().CheckNewCharacterUnlocked();
    }
}
