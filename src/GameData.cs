/*
 * Holds one player's progress and settings in a lazily created single instance that is loaded from
 * PlayerPrefs on first use. Every change goes through a setter that calls Save, which rewrites all
 * keys at once. Unlocks and completions are kept as strings of '0'/'1' flags read and written by
 * IsSet, Set and CountSet, and times are kept as tick strings. Upgrades are bought strictly in
 * their array order, character unlocks follow counters fed by ReportCharacterChallengeAction, and
 * daily challenges and the login reward are tied to calendar days.
 */
using System;
using UnityEngine;

/// <summary>
/// The player's progress and settings, kept in PlayerPrefs. Every change is saved at once.
/// </summary>
public class GameData
{
    /// <summary>
    /// Made on the first GetInstance call; the private constructor loads saved values at that
    /// moment.
    /// </summary>
    static GameData g_instance = null;

    /// <summary>
    /// Bought in this order: the second step of the lighthouse, boat and pedestal changes the first,
    /// and the water comes before the fish, boat and shark that live in it. The n-th costs 25·n.
    /// </summary>
    static readonly IUpgrade[] upgrades = {
        new UpgradePedestal(1), new UpgradeWater(), new UpgradeSparrow1(), new UpgradeLighthouse1(),
        new UpgradeBoat1(), new UpgradeClouds(), new UpgradeFish(), new UpgradeBird1(),
        new UpgradeLighthouse2(), new UpgradeSparrow2(), new UpgradePedestal(2), new UpgradeAerostat(),
        new UpgradeBoat2(), new UpgradeShark(), new UpgradeFog(), new UpgradeLighthouse3(),
        new UpgradeBird2(), new UpgradeAirship(), new UpgradeMoon(), new UpgradeLighthouse4(),
        new UpgradeSaturn(), new UpgradeSpaceStation()
    };

    /// <summary>
    /// Unlock condition of free character id (from 1): the counted action, its goal and the text,
    /// where % stands for the goal. perfectLand counts landings in a row within a round, height the
    /// best score.
    /// </summary>
    static readonly (CharacterChallengeAction action, int goal, string text)[] characterChallenges = {
        (CharacterChallengeAction.startRound, 10, "Play % rounds"),
        (CharacterChallengeAction.height, 30, "Build a tower of height %"),
        (CharacterChallengeAction.perfectLand, 3, "Make % perfect landings in a row"),
        (CharacterChallengeAction.startRound, 50, "Play % rounds"),
        (CharacterChallengeAction.height, 60, "Build a tower of height %"),
        (CharacterChallengeAction.perfectLand, 7, "Make % perfect landings in a row")
    };

    /// <summary>
    /// Each field mirrors the PlayerPrefs key of the same name that Load reads and Save writes.
    /// </summary>
    int coins;
    int bestScore;
    int bestScoreAR;
    int gamesPlayed;
    int upgradesPurchased;
    /// <summary>
    /// End of the purchase cooldown; it matters only when AB_UPGRADES_COOLDOWN is on.
    /// </summary>
    DateTime nextUpgradeTime;

    int currentCharacter;
    /// <summary>
    /// A character is identified by the pair of id and paid flag, since free and paid ids are
    /// counted separately.
    /// </summary>
    bool paidCharacter;
    bool newCharacter;
    // Flag strings: character n (or challenge n) is unlocked (completed) when char n is '1'.
    string freeCharacters;
    /// <summary>
    /// Starts empty, so no paid character is unlocked until one is set.
    /// </summary>
    string paidCharacters;
    /// <summary>
    /// Indexed by (int)ChallengeType, one flag string for normal and one for special.
    /// </summary>
    string[] challenges = new string[2];
    /// <summary>
    /// Flags are only meaningful for the day stored in dailyChallengesDay.
    /// </summary>
    string dailyChallenges;
    DateTime dailyChallengesDay;
    bool challengePlayed;

    int roundsStarted;
    /// <summary>
    /// The current streak of perfect landings; it is never saved, so each load starts it at zero.
    /// </summary>
    int perfectsInRow;
    int bestPerfectsInRow;
    int bestHeight;

    /// <summary>
    /// Day of the login streak, 0 to 4.
    /// </summary>
    int dailyRewardDay;
    DateTime nextDailyRewardTime;

    int rainbowBoosters;
    int dropBoosters;
    int rotateBoosters;

    bool sound;
    bool vibration;
    bool nightMode;
    bool noAds;
    bool needShowTutorial;

    GameData()
    {
        Load();
    }

    public static GameData GetInstance()
    {
        if (g_instance == null)
        {
            g_instance = new GameData();
        }

        return g_instance;
    }

    public static string To2DigitsString(int value)
    {
        return value.ToString("00");
    }

    public void Load()
    {
        // Missing keys give PlayerPrefs defaults, zero or an empty string, unless a default is
        // passed.
        coins = PlayerPrefs.GetInt("coins");
        bestScore = PlayerPrefs.GetInt("best_score");
        bestScoreAR = PlayerPrefs.GetInt("best_score_ar");
        gamesPlayed = PlayerPrefs.GetInt("games_played");
        upgradesPurchased = PlayerPrefs.GetInt("upgrades_purchased");
        nextUpgradeTime = GetTime("next_upgrade_time");
        currentCharacter = PlayerPrefs.GetInt("current_character");
        paidCharacter = GetBool("paid_character", false);
        newCharacter = GetBool("new_character", false);
        // The free character 0 is "none", always unlocked.
        freeCharacters = PlayerPrefs.GetString("free_characters", "1");
        paidCharacters = PlayerPrefs.GetString("paid_characters");
        for (int i = 0; i < challenges.Length; i++)
        {
            // Keys use the enum names, giving "challenges_normal" and "challenges_special".
            challenges[i] = PlayerPrefs.GetString("challenges_" + (ChallengeType)i);
        }
        dailyChallenges = PlayerPrefs.GetString("daily_challenges");
        dailyChallengesDay = GetTime("daily_challenges_day");
        challengePlayed = GetBool("challenge_played", false);
        roundsStarted = PlayerPrefs.GetInt("rounds_started");
        perfectsInRow = 0;
        bestPerfectsInRow = PlayerPrefs.GetInt("best_perfects_in_row");
        bestHeight = PlayerPrefs.GetInt("best_height");
        dailyRewardDay = PlayerPrefs.GetInt("daily_reward_day");
        nextDailyRewardTime = GetTime("next_daily_reward_time");
        rainbowBoosters = PlayerPrefs.GetInt("rainbow_boosters");
        dropBoosters = PlayerPrefs.GetInt("drop_boosters");
        rotateBoosters = PlayerPrefs.GetInt("rotate_boosters");
        sound = GetBool("sound", true);
        vibration = GetBool("vibration", true);
        nightMode = GetBool("night_mode", false);
        noAds = GetBool("no_ads", false);
        needShowTutorial = GetBool("need_show_tutorial", true);
    }

    public void Save()
    {
        PlayerPrefs.SetInt("coins", coins);
        PlayerPrefs.SetInt("best_score", bestScore);
        PlayerPrefs.SetInt("best_score_ar", bestScoreAR);
        PlayerPrefs.SetInt("games_played", gamesPlayed);
        PlayerPrefs.SetInt("upgrades_purchased", upgradesPurchased);
        SetTime("next_upgrade_time", nextUpgradeTime);
        PlayerPrefs.SetInt("current_character", currentCharacter);
        SetBool("paid_character", paidCharacter);
        SetBool("new_character", newCharacter);
        PlayerPrefs.SetString("free_characters", freeCharacters);
        PlayerPrefs.SetString("paid_characters", paidCharacters);
        for (int i = 0; i < challenges.Length; i++)
        {
            PlayerPrefs.SetString("challenges_" + (ChallengeType)i, challenges[i]);
        }
        PlayerPrefs.SetString("daily_challenges", dailyChallenges);
        SetTime("daily_challenges_day", dailyChallengesDay);
        SetBool("challenge_played", challengePlayed);
        PlayerPrefs.SetInt("rounds_started", roundsStarted);
        PlayerPrefs.SetInt("best_perfects_in_row", bestPerfectsInRow);
        PlayerPrefs.SetInt("best_height", bestHeight);
        PlayerPrefs.SetInt("daily_reward_day", dailyRewardDay);
        SetTime("next_daily_reward_time", nextDailyRewardTime);
        PlayerPrefs.SetInt("rainbow_boosters", rainbowBoosters);
        PlayerPrefs.SetInt("drop_boosters", dropBoosters);
        PlayerPrefs.SetInt("rotate_boosters", rotateBoosters);
        SetBool("sound", sound);
        SetBool("vibration", vibration);
        SetBool("night_mode", nightMode);
        SetBool("no_ads", noAds);
        SetBool("need_show_tutorial", needShowTutorial);
        // Every field has been written above, so one call flushes the whole profile.
        PlayerPrefs.Save();
    }

    public void ResetAll()
    {
        // Removes every PlayerPrefs key, then Load restores the defaults, such as the free
        // character 0 being unlocked and the tutorial being on.
        PlayerPrefs.DeleteAll();
        PlayerPrefs.Save();
        Load();
    }

    public void OnVisitGame()
    {
        // A whole day without collecting the login reward starts its streak again.
        if (DateTime.Now >= nextDailyRewardTime.AddDays(1))
        {
            // For example, after collecting on Monday the next time is Tuesday 00:00, so a visit
            // at Wednesday 00:00 or later restarts at day 0.
            dailyRewardDay = 0;
            Save();
        }
    }

    static bool GetBool(string key, bool default_value)
    {
        // Stored as 1 or 0; any other stored number reads as false.
        return PlayerPrefs.GetInt(key, default_value ? 1 : 0) == 1;
    }

    static void SetBool(string key, bool value)
    {
        PlayerPrefs.SetInt(key, value ? 1 : 0);
    }

    static DateTime GetTime(string key)
    {
        // A missing key parses as 0 ticks, the earliest DateTime, so on a first run the cooldown
        // and daily reward count as already due.
        return new DateTime(long.Parse(PlayerPrefs.GetString(key, "0")));
    }

    static void SetTime(string key, DateTime time)
    {
        // Only the tick count is stored; the DateTime kind is not kept.
        PlayerPrefs.SetString(key, time.Ticks.ToString());
    }

    static bool IsSet(string flags, int n)
    {
        // Positions past the end of the string read as unset, so short or empty strings are valid.
        return n < flags.Length && flags[n] == '1';
    }

    static string Set(string flags, int n)
    {
        // Pads with '0' to reach position n: Set("1", 3) gives "1001"; a longer string keeps its
        // length.
        char[] chars = flags.PadRight(n + 1, '0').ToCharArray();
        chars[n] = '1';
        return new string(chars);
    }

    static int CountSet(string flags)
    {
        // Counts the '1' characters: "1011" splits into four pieces, giving 3; "" gives 0.
        return flags.Split('1').Length - 1;
    }

    // Coins

    public int GetCoins()
    {
        return coins;
    }

    public void AddCoins(int delta)
    {
        // A negative delta spends coins.
        coins += delta;
        Save();
    }

    // Score

    public int GetBestScore()
    {
        return bestScore;
    }

    public int GetBestScoreAR()
    {
        return bestScoreAR;
    }

    public int GamesPlayed()
    {
        return gamesPlayed;
    }

    /// <summary>
    /// Counts the finished game, ends the tutorial and returns true for a new best score.
    /// </summary>
    public bool OnEndGame(int score)
    {
        gamesPlayed++;
        needShowTutorial = false;
        bool is_best = score > bestScore;
        if (is_best)
        {
            bestScore = score;
            // The platform score is reported only for a new best, but the REPORT_SCORE action
            // below is sent after every game.
            AchievementsManager.GetInstance().ReportScore(score);
        }
        Save();
        AchievementsManager.GetInstance().ReportAchievementAction(AchievementActions.REPORT_SCORE, score);
        return is_best;
    }

    public bool OnEndGameAR(int score)
    {
        // AR games do not count as games played or end the tutorial, and the value is saved only
        // on a new best.
        bool is_best = score > bestScoreAR;
        if (is_best)
        {
            bestScoreAR = score;
            AchievementsManager.GetInstance().ReportScoreAR(score);
            Save();
        }
        return is_best;
    }

    // Upgrades

    public int GetUpgradesPurchased()
    {
        return upgradesPurchased;
    }

    public void SetUpgradesPurchased(int count)
    {
        // Kept within 0 to upgrades.Length, which is 22.
        upgradesPurchased = Mathf.Clamp(count, 0, upgrades.Length);
        Save();
    }

    /// <summary>
    /// -1 once every upgrade is bought.
    /// </summary>
    public int GetNextUpgradePrice()
    {
        // 25 for the first upgrade, 100 when three are owned, 550 for the 22nd.
        return upgradesPurchased < upgrades.Length ? 25 * (upgradesPurchased + 1) : -1;
    }

    public bool EnoughCoinsForUpgrade()
    {
        // The -1 check stops the "all bought" marker from passing as an affordable price.
        return GetNextUpgradePrice() != -1 && coins >= GetNextUpgradePrice();
    }

    public bool CanBuyUpgrade()
    {
        return EnoughCoinsForUpgrade() && (!DNConstants.AB_UPGRADES_COOLDOWN || DateTime.Now >= nextUpgradeTime);
    }

    public DateTime GetNextUpgradeTime()
    {
        return nextUpgradeTime;
    }

    public IUpgrade BuyUpgrade()
    {
        // Takes the price and the next upgrade with no check, so CanBuyUpgrade must have passed;
        // the upgrade is returned without being applied.
        coins -= GetNextUpgradePrice();
        IUpgrade upgrade = upgrades[upgradesPurchased++];
        // The cooldown before the next purchase, used when AB_UPGRADES_COOLDOWN is on.
        nextUpgradeTime = DateTime.Now.AddHours(1);
        Save();
        return upgrade;
    }

    public void ApplyUpgrades()
    {
        // Reapplies only the bought prefix, in purchase order, which the array order relies on.
        for (int i = 0; i < upgradesPurchased; i++)
        {
            upgrades[i].Apply();
        }
    }

    public void ApplyNightToUpgrades(bool night)
    {
        for (int i = 0; i < upgradesPurchased; i++)
        {
            upgrades[i].OnChangeNightMode(night);
        }
    }

    // Characters

    public int GetCurrentCharacterID()
    {
        return currentCharacter;
    }

    public int GetSpecialFigureID()
    {
        return currentCharacter;
    }

    public bool IsPaidCharacter()
    {
        return paidCharacter;
    }

    public void SetCurrentCharacter(int id, bool paid)
    {
        currentCharacter = id;
        paidCharacter = paid;
        // Choosing any character clears the "new character" mark.
        newCharacter = false;
        Save();
    }

    public bool IsCharacterUnlocked(int id, bool paid)
    {
        return IsSet(paid ? paidCharacters : freeCharacters, id);
    }

    public void UnlockNewCharacter(int id, bool paid)
    {
        if (paid)
        {
            paidCharacters = Set(paidCharacters, id);
        }
        else
        {
            freeCharacters = Set(freeCharacters, id);
        }
        newCharacter = true;
        Save();
        // The count given to achievements is the free characters minus the always-unlocked 0, plus
        // the paid ones.
        AchievementsManager.GetInstance().ReportAchievementAction(AchievementActions.UNLOCK_CHARACTER,
            GetCharactersUnlocked() - 1 + GetPaidCharactersUnlocked());
    }

    /// <summary>
    /// Counts the free "none" character 0 too.
    /// </summary>
    public int GetCharactersUnlocked()
    {
        return CountSet(freeCharacters);
    }

    public int GetPaidCharactersUnlocked()
    {
        return CountSet(paidCharacters);
    }

    /// <summary>
    /// True from an unlock until a character is selected.
    /// </summary>
    public bool HasNewUnplayedCharacter()
    {
        return newCharacter;
    }

    /// <summary>
    /// Unlocks and announces the first free character whose condition is met; one at a time.
    /// </summary>
    public bool CheckNewCharacterUnlocked()
    {
        // Every free shape from id 1 up needs an entry in characterChallenges at id - 1; character
        // 0 has no condition.
        for (int id = 1; id < Shapes.GetInstantce().specialShapes.Count; id++)
        {
            if (!IsCharacterUnlocked(id, false) && GetCharacterChallengeValue(id) >= characterChallenges[id - 1].goal)
            {
                UnlockNewCharacter(id, false);
                (DNStateManager.GetInstance().PushState(States.CHARACTER_UNLOCK_STATE) as CharacterUnlockedState).SetNumber(id);
                // Returns after the first unlock, so several met conditions are unlocked over
                // several calls.
                return true;
            }
        }
        return false;
    }

    int GetCharacterChallengeValue(int id)
    {
        // perfectLand is checked against the best streak and height against the best height;
        // startRound uses the total rounds started.
        switch (characterChallenges[id - 1].action)
        {
            case CharacterChallengeAction.startRound:
                return roundsStarted;
            case CharacterChallengeAction.perfectLand:
                return bestPerfectsInRow;
            default:
                return bestHeight;
        }
    }

    public void ReportCharacterChallengeAction(CharacterChallengeAction action, int data)
    {
        switch (action)
        {
            case CharacterChallengeAction.startRound:
                roundsStarted++;
                // A new round also breaks the perfect-landing streak.
                perfectsInRow = 0;
                break;
            case CharacterChallengeAction.perfectLand:
                perfectsInRow++;
                bestPerfectsInRow = Mathf.Max(bestPerfectsInRow, perfectsInRow);
                break;
            case CharacterChallengeAction.nonPerfectLand:
                perfectsInRow = 0;
                break;
            case CharacterChallengeAction.height:
                // Only a greater height is kept.
                bestHeight = Mathf.Max(bestHeight, data);
                break;
        }
        Save();
    }

    public string GetCharacterChallengeDesctiption(int id)
    {
        // Id 2 gives "Build a tower of height 30".
        return characterChallenges[id - 1].text.Replace("%", characterChallenges[id - 1].goal.ToString());
    }

    public string GetCharacterChallengeProgress(int id)
    {
        int goal = characterChallenges[id - 1].goal;
        // Progress is capped at the goal: a best height of 45 for id 2 shows "30/30".
        return Mathf.Min(GetCharacterChallengeValue(id), goal) + "/" + goal;
    }

    // Challenges

    public int GetChallengesCompleted()
    {
        // Counts normal challenges only.
        return CountSet(challenges[(int)ChallengeType.normal]);
    }

    public int GetFirstUncompletedChallenge()
    {
        // The appended "0" gives the length when everything is done: "1101" gives 2, "111" gives 3
        // and "" gives 0.
        return (challenges[(int)ChallengeType.normal] + "0").IndexOf('0');
    }

    public bool IsChallengeCompleted(int number, ChallengeType type)
    {
        return IsSet(challenges[(int)type], number);
    }

    /// <summary>
    /// Records the completion and returns true when it finished the whole set: every challenge of
    /// the type, or all three of today's daily challenges.
    /// </summary>
    public bool CompleteChallenge(int number, bool daily, ChallengeType type)
    {
        // Daily flags from an earlier day read as empty, so a new day starts fresh.
        string was = daily ? GetTodaysDaylyChallenges() : challenges[(int)type];
        string now = Set(was, number);
        if (daily)
        {
            dailyChallenges = now;
            // The date stamp makes these flags count for today only.
            dailyChallengesDay = DateTime.Today;
        }
        else
        {
            challenges[(int)type] = now;
        }
        Save();

        // Three for dailies, otherwise the catalogue length, 36.
        int total = daily ? 3 : (type == ChallengeType.normal ? new Challenges().all : new Challenges().special).Length;
        // True only for the completion that fills the set; replaying once every challenge is done
        // returns false, because the set was already full.
        return CountSet(was) < total && CountSet(now) == total;
    }

    public bool ChallengePlayed()
    {
        return challengePlayed;
    }

    public void OnPlayChallenge()
    {
        challengePlayed = true;
        Save();
    }

    /// <summary>
    /// Today's three are consecutive challenges of the catalogue, moving on by three every day.
    /// </summary>
    public ChallengeBase GetDaylyChallenge(int number)
    {
        ChallengeBase[] all = new Challenges().all;
        // Day d gives catalogue entries 3d, 3d+1 and 3d+2 modulo 36, so the same three return
        // every 12 days.
        return all[(int)((DateTime.Today.Ticks / TimeSpan.TicksPerDay * 3 + number) % all.Length)];
    }

    string GetTodaysDaylyChallenges()
    {
        // Flags with an older date than today count as none completed.
        return dailyChallengesDay == DateTime.Today ? dailyChallenges : "";
    }

    public bool IsDaylyChallengeCompleted(int number)
    {
        return IsSet(GetTodaysDaylyChallenges(), number);
    }

    /// <summary>
    /// False once all three are completed, until new ones come at midnight.
    /// </summary>
    public bool IsDaylyChallengesAvailable()
    {
        return CountSet(GetTodaysDaylyChallenges()) < 3;
    }

    public string GetTimeBeforeDaylyChallenges()
    {
        // Time left until midnight; it is under a day, so hours need no days part, as in 5:07:09.
        TimeSpan ts = DateTime.Today.AddDays(1) - DateTime.Now;
        return ts.Hours + ":" + To2DigitsString(ts.Minutes) + ":" + To2DigitsString(ts.Seconds);
    }

    // Daily login reward: days 0..4 of the streak, one a calendar day.

    public void CheckDaylyReward()
    {
        // Only shows the reward for the current streak day; the streak advances in
        // OnGetDailyReward.
        if (DateTime.Now >= nextDailyRewardTime)
        {
            (DNStateManager.GetInstance().PushState(States.DAILY_REWARD_STATE) as DailyRewardState).SetNumber(dailyRewardDay);
        }
    }

    public void OnGetDailyReward()
    {
        // Wraps after the fifth day: day 4 goes back to 0.
        dailyRewardDay = (dailyRewardDay + 1) % 5;
        // Due again at the next midnight, not 24 hours after collection.
        nextDailyRewardTime = DateTime.Today.AddDays(1);
        Save();
    }

    public DateTime GetNextDailyRewardTime()
    {
        return nextDailyRewardTime;
    }

    // Boosters

    public int GetRainbowBoosters()
    {
        return rainbowBoosters;
    }

    public int GetDropBoosters()
    {
        return dropBoosters;
    }

    public int GetRotateBoosters()
    {
        return rotateBoosters;
    }

    public void AddBoosters(int rainbow, int drop, int rotate)
    {
        // Negative values spend boosters, as the Spent methods do.
        rainbowBoosters += rainbow;
        dropBoosters += drop;
        rotateBoosters += rotate;
        Save();
    }

    public void SpentRainbowBooster()
    {
        AddBoosters(-1, 0, 0);
    }

    public void SpentDropBooster()
    {
        AddBoosters(0, -1, 0);
    }

    public void SpentRotateBooster()
    {
        AddBoosters(0, 0, -1);
    }

    // Settings

    public bool IsSoundOn()
    {
        return sound;
    }

    public void SetSound(bool on)
    {
        sound = on;
        Save();
    }

    public bool IsVibrationEnabled()
    {
        return vibration;
    }

    public void SetVibrationEnabled(bool enabled)
    {
        vibration = enabled;
        Save();
    }

    public bool IsNightMode()
    {
        return nightMode;
    }

    /// <summary>
    /// Also sets the background, the cameras' clear colour: white by day, NIGHT_COLOR at night. The
    /// callers repaint the states and the scenery themselves.
    /// </summary>
    public void SetNightMode(bool night)
    {
        nightMode = night;
        Save();
        // Camera.allCameras holds only enabled cameras, so a disabled camera keeps its old
        // background colour.
        foreach (Camera camera in Camera.allCameras)
        {
            camera.backgroundColor = night ? DNConstants.NIGHT_COLOR : Color.white;
        }
    }

    public void RemoveAds()
    {
        noAds = true;
        Save();
    }

    // Tutorial

    public bool NeedShowTutorial()
    {
        return needShowTutorial;
    }

    public void SetNeedShowTutorial()
    {
        // Turned off again by OnEndGame after the next finished game.
        needShowTutorial = true;
        Save();
    }
}
