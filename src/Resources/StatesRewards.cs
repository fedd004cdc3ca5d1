/*
 * Builds the root GameObjects of three reward popups with PrefabKit helpers. Each method is
 * registered through its ResourcePath attribute under a States constant. It creates the state
 * component, places pieces at fixed coordinates under its transform, keeps the ones the state
 * needs in its fields, and returns the state's GameObject. Gift adds no children and passes false
 * to State.
 */
using UnityEngine;
using static PrefabKit;

/// <summary>
/// The reward popups: the daily login reward (five days in a row, each with its check), the daily
/// challenges' boosters, and the gift box, which makes its pieces itself.
/// </summary>
public static class StatesRewards
{
    [ResourcePath(States.DAILY_REWARD_STATE)]
    static GameObject DailyReward()
    {
        DailyRewardState reward = State<DailyRewardState>("dailyrewardstate");
        Transform t = reward.transform;
        Label(t, "header", 0, 500);
        // The loop fills both five-entry arrays in step, so rewards[i] and checks[i] share a
        // column at x = -360 + 180 * i (-360, -180, 0, 180, 360), a row centred on 0, with each
        // check below its reward.
        reward.rewards = new GameObject[5];
        reward.checks = new SpriteRenderer[5];
        for (int i = 0; i < 5; i++)
        {
            reward.rewards[i] = Sprite(t, "reward" + (i + 1), -360 + 180 * i, 150, 150, 150).gameObject;
            reward.checks[i] = Sprite(t, "check" + (i + 1), -360 + 180 * i, 20, 60, 60);
        }
        // day1 sits above the first column at x -360 and, like the header, is kept in no field.
        Child(t, "day1", -360, 260);
        reward.nextRewardHeader = Label(t, "next_header", 0, -200);
        reward.nextRewardTimer = Label(t, "nextRewardTimer", 0, -280);
        reward.buttonOk = TextButton(t, "buttonOk", 0, -500, "OK", 300, 140);
        return reward.gameObject;
    }

    [ResourcePath(States.DAILY_CHALLENGE_REWARD_STATE)]
    static GameObject DailyChallengeReward()
    {
        DailyChallengeRewardState reward = State<DailyChallengeRewardState>("dailychallengerewardstate");
        Transform t = reward.transform;
        reward.boosterRainbow = Label(t, "boosterRainbow", -250, 150);
        reward.boosterRainbowReward = Label(t, "boosterRainbowReward", -250, 50);
        reward.boosterDrop = Label(t, "boosterDrop", 0, 150);
        reward.boosterDropReward = Label(t, "boosterDropReward", 0, 50);
        reward.boosterRotate = Label(t, "boosterRotate", 250, 150);
        reward.boosterRotateReward = Label(t, "boosterRotateReward", 250, 50);
        reward.buttonOk = TextButton(t, "buttonOk", 0, -300, "OK", 300, 140);
        reward.buttonClose = Button<DNButtonUpDownIcon>(t, "buttonClose", 380, 400, 100, 100);
        return reward.gameObject;
    }

    [ResourcePath(States.GIFT_STATE)]
    static GameObject Gift()
    {
        return State<GiftState>("giftstate", false).gameObject;
    }
}
