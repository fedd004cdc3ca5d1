/*
 * Tests of the meta game that drive the game through GameSession's host commands and set saved
 * progress directly through GameData. Most tests start from Menu, which saves a player past the
 * first run and upgrade and then restarts so the main menu opens with that data. A later
 * game.Start() is used wherever a test must see what was saved or what a fresh start shows. Checks
 * read the state stack, the "screen" dump, the accumulated log and the saved counters; OnTop, Tap
 * and Challenge locate the buttons to press on the top state.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;
using Act = CharacterChallengeAction;

/// <summary>The boosters shop, characters, challenges and daily rewards, and their rules.</summary>
public class MetaTests
{
    /// <summary>
    /// The toast line the log must contain whenever a purchase costs more stars than the player
    /// holds.
    /// </summary>
    const string NotEnoughStars = "[toast] 星星数量不足";
    const ChallengeType Normal = ChallengeType.normal;

    // A player on the main menu, past the tutorial and the first (forced) upgrade.
    static GameSession Menu(int coins = 0)
    {
        // The first start opens the daily reward, which already pays its first step (20 stars, see
        // the daily reward tests), so a player made with coins c holds c + 20.
        GameSession game = new GameSession().PastDailyReward();
        game.Saved.OnEndGame(0);
        game.Saved.SetUpgradesPurchased(1);
        game.Saved.AddCoins(coins);
        // Restarts on the same data folder so the menu is built from the progress saved above.
        game.Start();
        return game;
    }

    /// <summary>
    /// The last entry of Host.States() is the top state, the same one Top names.
    /// </summary>
    static T[] OnTop<T>(GameSession game) where T : Component => game.Host.States().Last().GetComponentsInChildren<T>();

    /// <summary>
    /// Invariant formatting keeps a decimal point in the coordinates, so the host can parse the tap
    /// command under any culture.
    /// </summary>
    static string Tap(Component c) => FormattableString.Invariant($"tap {c.transform.position.x} {c.transform.position.y}");

    /// <summary>
    /// Buttons are matched by their shown number, which is one more than the index the saved data
    /// uses (shown 15 is challenge 14); the name prefix keeps other labelled buttons out.
    /// </summary>
    static ChallengeButton Challenge(GameSession game, int shown) =>
        OnTop<ChallengeButton>(game).First(b => b.name.StartsWith("challenge_button") && b.numberLabel.text == shown.ToString());

    static Color ButtonColor(GameObject shape) => shape.GetComponent<ShapeController>().buttonColor;

    static int[] Boosters(GameData d) => new[] { d.GetRainbowBoosters(), d.GetDropBoosters(), d.GetRotateBoosters() };

    /// <summary>
    /// The next reward time is stored as ticks, so moving it into the past makes the reward due on
    /// the next start.
    /// </summary>
    static void NextRewardAt(DateTime time) => PlayerPrefs.SetString("next_daily_reward_time", time.Ticks.ToString());

    // Drops shapes on the tower until the run ends.
    static void Build(GameSession game)
    {
        // At most 20 drops, stopping as soon as PlayState is no longer on top; the drag starts and
        // ends at one point, so it acts as a tap that drops a shape.
        for (int i = 0; i < 20 && game.Top == "PlayState"; i++)
        {
            game.Run("drag 0 -300 0 -300", "wait 3");
        }
        // Gives the end of the run time to finish its result screens.
        game.Run("wait 5");
    }

    static void Report(GameData data, Act action, int times = 1)
    {
        for (int i = 0; i < times; i++)
        {
            // The value 0 is passed with each action; only the count of reports matters to the
            // callers.
            data.ReportCharacterChallengeAction(action, 0);
        }
    }

    [Fact]
    public void BoostersShopSellsForStarsSavesCountsAndToastsWhenShort()
    {
        // 150 plus the first daily reward gives 170 stars.
        using (GameSession game = Menu(150))
        {
            game.Run("tap buttonBoosters", "wait 2");
            Assert.Equal("BoostersShopState", game.Top);
            game.Run("tap buyBoosterDrop", "tap buyBoosterRotate", "tap buyBoosterRainbow", "wait 1");
            string screen = game.Run("screen");
            // The labels are checked by these exact names; each count must read "1".
            Assert.All(new[] { "boosterRainbowCount", "boosterDropCount", "booterRotateCount" }, l => Assert.Contains(l + " \"1\"", screen));
            // 170 - 160 leaves 10 stars, too few for the booster bought again here, so the toast
            // is expected.
            game.Run("tap buyBoosterDrop");
            Assert.Contains(NotEnoughStars, game.Log.ToString());
            game.Run("tap backButton", "wait 2");
            Assert.Equal("MainMenuState", game.Top);
            // Restarted so the counts and the star total below are read back from what was saved.
            game.Start();
            Assert.Equal(new[] { 1, 1, 1 }, Boosters(game.Saved));
            Assert.Equal(170 - 30 - 50 - 80, game.Saved.GetCoins());
        }
    }

    [Fact]
    public void CharacterListSelectsAndSellsAPaidCharacterForExactly100Stars()
    {
        // 79 + 20 = 99 stars, one short of the paid character's price of 100.
        using (GameSession game = Menu(79))
        {
            game.Run("tap buttonCharacters", "wait 2");
            Assert.Equal("SelectCharacterState", game.Top);
            CharacterButton[] buttons = OnTop<CharacterButton>(game);
            CharacterButton none = buttons[0], paid = buttons[7];
            // Rows are 310 apart; the paid rows start a row and 200 below the last free one.
            Assert.Equal(buttons[3].transform.position.y - 310, buttons[6].transform.position.y, 1);
            // 510 is one row (310) plus the 200 gap between the free and the paid rows.
            Assert.Equal(buttons[6].transform.position.y - 510, paid.transform.position.y, 1);
            game.Run(Tap(paid));
            Assert.Contains(NotEnoughStars, game.Log.ToString());
            Assert.False(game.Saved.IsCharacterUnlocked(0, true));
            game.Saved.AddCoins(1);
            // With exactly 100 stars the purchase goes through and the paid character becomes the
            // selected one.
            game.Run(Tap(paid));
            Assert.True(game.Saved.IsCharacterUnlocked(0, true) && game.Saved.IsPaidCharacter() && paid.selectRect.enabled);
            // Selecting another character moves the selection frame and clears the paid flag,
            // without losing the unlock.
            game.Run(Tap(none));
            Assert.True(none.selectRect.enabled && !paid.selectRect.enabled && !game.Saved.IsPaidCharacter());
            // Selecting the owned paid character again costs nothing, so the balance stays at 0.
            game.Run(Tap(paid), "tap buttonBack", "wait 2");
            Assert.Equal(0, game.Saved.GetCoins());
            Assert.Equal("MainMenuState", game.Top);
            DNButtonUpDownIcon button = MainMenuState.g_instance.buttonCharacters;
            // The menu's characters button takes the selected character's icon and its button
            // colour.
            Assert.Same(Shapes.GetInstantce().GetIconSpriteOfShape(0, true), button.icon.sprite);
            Assert.Equal(ButtonColor(Shapes.GetInstantce().specialShapesPaid[0]), button.stateUp.color);
        }
    }

    [Fact]
    public void LockedFreeCharacterShowsItsConditionAndProgress()
    {
        using (GameSession game = Menu())
        {
            // A height of 12 is reported, so character 2's condition (height 30) shows 12/30.
            game.Saved.ReportCharacterChallengeAction(Act.height, 12);
            game.Run("tap buttonCharacters", "wait 2");
            game.Run(Tap(OnTop<CharacterButton>(game)[2]), "wait 1");
            Assert.Equal("CharacterDescriptionState", game.Top);
            Assert.Contains("descriptionText \"Build a tower of height 30\" at 0 0\n  progress \"12/30\"", game.Run("screen"));
            // Back arrives in the same frame as the release on close; only the description closes,
            // not the list under it.
            game.TapWithBack("buttonClose", true);
            game.Run("wait 1");
            Assert.Equal("SelectCharacterState", game.Top);
            Assert.False(game.Saved.IsCharacterUnlocked(2, false));
        }
    }

    [Fact]
    public void UnlockedCharacterIsPlayedAndTheNextUnlockFollows()
    {
        using (GameSession game = Menu())
        {
            // Ten rounds satisfy character 1 and height 30 satisfies character 2; the restart then
            // announces the first of them over the menu.
            Report(game.Saved, Act.startRound, 10);
            game.Saved.ReportCharacterChallengeAction(Act.height, 30);
            game.Start();
            Assert.Equal(new[] { "PlayState", "MainMenuState", "CharacterUnlockedState" }, game.Stack);
            // Playing from the popup selects character 1, and the next due unlock (character 2) is
            // announced straight after.
            game.Run("wait 1", "tap buttonPlay", "wait 1");
            Assert.Equal(1, game.Saved.GetCurrentCharacterID());
            Assert.Equal(ButtonColor(Shapes.GetInstantce().specialShapes[1]), MainMenuState.g_instance.buttonCharacters.stateUp.color);
            Assert.Equal("CharacterUnlockedState", game.Top);
            Assert.True(game.Saved.IsCharacterUnlocked(2, false));
            game.Run("wait 1");
            game.TapWithBack("buttonClose", true);
            game.Run("wait 1");
            Assert.Equal("MainMenuState", game.Top);
            // Character 2 stays marked as new and unplayed, since only character 1 was played.
            Assert.True(game.Saved.GetCurrentCharacterID() == 1 && game.Saved.HasNewUnplayedCharacter());
        }
    }

    [Fact]
    public void ChallengeRunsWithItsTwistPaysOnlyTheFirstTimeAndIsMarked()
    {
        using (GameSession game = Menu())
        {
            // A fixed seed makes the run's shapes and rewards repeat from test to test.
            UnityEngine.Random.InitState(1);
            game.Run("tap buttonChallenges", "wait 2");
            game.Run(Tap(Challenge(game, 15)), "wait 1");
            Assert.Contains("descriptionText \"Reach a score of 30\nLow gravity\"", game.Run("screen"));
            game.Run("tap buttonPlay", "wait 3");
            // The goal line 750 over the pedestal top (-500), half the usual gravity.
            Assert.Equal(250f, PlayState.GetInstance().goalLine.transform.localPosition.y, 1);
            Assert.Equal(-981f * 1.5f * 1.3f * 1.3f * 1.1f * 0.5f, Physics2D.gravity.y, 1);
            int coins = game.Saved.GetCoins();
            Build(game);
            Assert.Equal("SelectChallengeState", game.Top);
            Assert.True(game.Saved.IsChallengeCompleted(14, Normal));
            // The goal pays 20; up to 5 more may come from perfect chains in the run.
            Assert.InRange(game.Saved.GetCoins() - coins, 20, 25);
            Assert.True(Challenge(game, 15).completeMark.gameObject.activeInHierarchy);
            Assert.False(Challenge(game, 14).completeMark.gameObject.activeInHierarchy);
            // One challenge of 36 is done.
            Assert.Contains("challengesCounter \"1/36\"", game.Run("screen"));
            // Completed again: no stars for the goal (a perfect chain may still pay a few).
            game.Run(Tap(Challenge(game, 15)), "wait 1", "tap buttonPlay", "wait 3");
            coins = game.Saved.GetCoins();
            Build(game);
            // The completion is logged on both runs, though the goal's stars were paid only the
            // first time.
            Assert.Equal(2, Regex.Matches(game.Log.ToString(), "complete challenge 14").Count);
            Assert.InRange(game.Saved.GetCoins() - coins, 0, 5);
        }
    }

    [Fact]
    public void ChallengeListTouchedWhileSlidingInStillScrollsOnAfterAFlick()
    {
        using (GameSession game = Menu())
        {
            game.Run("tap buttonChallenges");
            // Frames are stepped one at a time so the touch lands while the list is still sliding
            // in.
            while (game.Top != "SelectChallengeState")
            {
                game.Host.Frames(1);
            }
            // Pulled down to the top of the list, then flicked up.
            game.Run("tap 470 -200", "wait 1", "drag 470 100 470 -500", "wait 2", "drag 470 -500 470 100");
            Transform grid = SelectChallengeState.GetInstance().balls.transform;
            float released = grid.localPosition.y;
            game.Run("wait 0.5");
            // More than 100 units of movement within half a second after release shows the list
            // kept scrolling on its own.
            Assert.True(grid.localPosition.y > released + 100);
        }
    }

    [Fact]
    public void DailyRowScrollsWithTheChallengeGridSoATapOpensTheChallengeUnderIt()
    {
        using (GameSession game = Menu())
        {
            // Pulled down to the top of the list, then dragged up slowly until the first row
            // stands where the daily row stood.
            game.Run("tap buttonChallenges", "wait 2", "drag 0 100 0 -500", "wait 2");
            // up is the height from the first challenge row to the daily row; the presses move the
            // finger there in tenths over ten frames and then hold it for eleven more, so the
            // release carries no flick.
            float up = SelectChallengeState.GetInstance().dailyChallengeButtons[0].transform.position.y - Challenge(game, 1).transform.position.y;
            for (int i = 0; i <= 20; i++)
            {
                game.Host.Press(0, -500 + up * Math.Min(i, 10) / 10f, true);
            }
            game.Host.Press(0, -500 + up, false);
            game.Run("wait 2", Tap(Challenge(game, 1)), "wait 1");
            Assert.Contains("descriptionText \"Reach a score of 20\"", game.Run("screen"));
        }
    }

    [Fact]
    public void ChallengesFailOnTheirConditionWithoutStarsOrMark()
    {
        using (GameSession game = Menu())
        {
            // Limited figures: as if its ten shapes had landed already, the next landing fails it.
            game.Run("tap buttonChallenges", "wait 2");
            game.Run(Tap(Challenge(game, 8)), "wait 1", "tap buttonPlay", "wait 3");
            // Ten shape landings are reported by hand, so the one real drop below is the landing
            // that breaks the limit.
            for (int i = 0; i < 10; i++)
            {
                PlayState.GetInstance().ReportChallengeAction(ChallengeAction.shapeSleep);
            }
            int coins = game.Saved.GetCoins();
            // Wait 8 covers the landing, the failure and the return to the list.
            game.Run("drag 0 -300 0 -300", "wait 8");
            Assert.Contains("fail challenge 7", game.Log.ToString());
            Assert.Equal("SelectChallengeState", game.Top);
            Assert.False(game.Saved.IsChallengeCompleted(7, Normal));
            Assert.Equal(coins, game.Saved.GetCoins());

            // Perfect landings: the goal reached with too few perfect landings fails it.
            game.Run(Tap(Challenge(game, 6)), "wait 1", "tap buttonPlay", "wait 3");
            // One perfect landing before the goal is fewer than challenge 5 asks for, so reaching
            // the goal fails it.
            PlayState.GetInstance().ReportChallengeAction(ChallengeAction.perfectLanding);
            PlayState.GetInstance().ReportChallengeAction(ChallengeAction.goalReached);
            game.Run("wait 5");
            Assert.Contains("fail challenge 5", game.Log.ToString());
            Assert.Equal("SelectChallengeState", game.Top);
            Assert.False(game.Saved.IsChallengeCompleted(5, Normal));
            Assert.Equal(coins, game.Saved.GetCoins());
        }
    }

    [Fact]
    public void TheThirdDailyChallengeDoneGivesBoostersAndLocksTheRow()
    {
        using (GameSession game = Menu())
        {
            // Two of today's three are done; the one played is one a straight tower reaches.
            int play = Enumerable.Range(0, 3).First(n => !new[] { "Small", "SuperRebound", "Perfect" }.Any(game.Saved.GetDaylyChallenge(n).GetType().Name.Contains));
            // (play + 1) % 3 and (play + 2) % 3 are the other two; with play = 1 these are 2 and
            // 0.
            game.Saved.CompleteChallenge((play + 1) % 3, true, Normal);
            game.Saved.CompleteChallenge((play + 2) % 3, true, Normal);
            // The numbered challenge of the same number is done too; the daily still pays.
            game.Saved.CompleteChallenge(play, false, Normal);
            int coins = game.Saved.GetCoins();
            UnityEngine.Random.InitState(1);
            // Daily buttons are named from 1, so index play is dailyChallenge(play + 1).
            game.Run("tap buttonChallenges", "wait 2", "tap dailyChallenge" + (play + 1), "wait 1");
            Assert.Contains(game.Saved.GetDaylyChallenge(play).GetDescription(), game.Run("screen"));
            game.Run("tap buttonPlay", "wait 3");
            Build(game);
            Assert.Equal("DailyChallengeRewardState", game.Top);
            // The set's reward adds one or two of each booster.
            Assert.All(Boosters(game.Saved), b => Assert.InRange(b, 1, 2));
            Assert.InRange(game.Saved.GetCoins() - coins, 20, 25);
            int unlocked = game.Saved.GetCharactersUnlocked();
            game.Run("wait 1");
            game.TapWithBack("buttonOk", true);
            game.Run("wait 1");
            // A character unlocked by the run's perfect landings may be announced over the list;
            // ok and back in one frame close the reward once, so no second one is.
            Assert.InRange(game.Saved.GetCharactersUnlocked() - unlocked, 0, 1);
            Assert.Equal(new[] { "PlayState", "SelectChallengeState" }, game.Stack.Take(2));
            Assert.DoesNotContain("DailyChallengeRewardState", game.Stack);
            Assert.All(SelectChallengeState.GetInstance().dailyChallengeButtons, b => Assert.True(b.completeMark.gameObject.activeInHierarchy && b.lockIcon.enabled));
        }
    }

    [Fact]
    public void DailyRewardOnFirstStartNotAgainTheSameDayThenTheNextStep()
    {
        using (GameSession game = new GameSession())
        {
            // The first start opens the reward at once and pays its first step of 20.
            Assert.Equal(("DailyRewardState", 20), (game.Top, game.Saved.GetCoins()));
            game.PastDailyReward().Start();
            Assert.Equal("MainMenuState", game.Top);
            // A time one second ago makes the next step due on the following start.
            NextRewardAt(DateTime.Now.AddSeconds(-1));
            game.Start();
            Assert.Equal(("DailyRewardState", 20 + 30), (game.Top, game.Saved.GetCoins()));
            // After the second step, two of the five day checks are ticked.
            Assert.Equal(new[] { true, true, false, false, false }, OnTop<DailyRewardState>(game)[0].checks.Select(c => c.enabled));
        }
    }

    [Fact]
    public void DailyRewardStepsThroughFiveDaysThenAgainAndRestartsAfterAMissedDay()
    {
        using (GameSession game = new GameSession().PastDailyReward())
        {
            // The next reward falls due at midnight tomorrow.
            Assert.Equal(DateTime.Today.AddDays(1), game.Saved.GetNextDailyRewardTime());
            int[] paid = new int[6];
            for (int day = 0; day < 6; day++)
            {
                int was = game.Saved.GetCoins();
                // Days 0 to 4 are due one second ago; on day 5 the time lies 1.5 days back, so a
                // day was missed.
                NextRewardAt(day < 5 ? DateTime.Now.AddSeconds(-1) : DateTime.Now.AddDays(-1.5));
                game.Start();
                paid[day] = game.Saved.GetCoins() - was;
                game.PastDailyReward();
            }
            // Steps two to five pay 30, 50, 70 and 200; the step after the fifth pays 20 again,
            // and after the missed day the sequence restarts at 20.
            Assert.Equal(new[] { 30, 50, 70, 200, 20, 20 }, paid);
        }
    }

    [Fact]
    public void CharacterConditionsTextsCappedProgressPerfectStreaksAndUnlockOrder()
    {
        using (GameSession game = Menu())
        {
            GameData data = game.Saved;
            Assert.Equal(new[] { "Play 10 rounds", "Build a tower of height 30", "Make 3 perfect landings in a row",
                "Play 50 rounds", "Build a tower of height 60", "Make 7 perfect landings in a row" },
                Enumerable.Range(1, 6).Select(data.GetCharacterChallengeDesctiption));
            data.ReportCharacterChallengeAction(Act.height, 45);
            data.ReportCharacterChallengeAction(Act.height, 20);
            // Height keeps the best value reported (45, not 20): capped at 30/30 for character 2
            // and 45/60 for character 5.
            Assert.Equal(("30/30", "45/60"), (data.GetCharacterChallengeProgress(2), data.GetCharacterChallengeProgress(5)));
            // Perfect landings count in a row: a new round or a non-perfect landing starts again.
            Report(data, Act.perfectLand, 2);
            Report(data, Act.startRound);
            Report(data, Act.perfectLand);
            // The best streak so far (2) is shown, not the current one (1 after the new round).
            Assert.Equal("2/3", data.GetCharacterChallengeProgress(3));
            Report(data, Act.nonPerfectLand);
            Report(data, Act.perfectLand, 2);
            Assert.Equal("2/3", data.GetCharacterChallengeProgress(3));
            Report(data, Act.perfectLand);
            // A third perfect landing in a row lifts the best streak to 3.
            Assert.Equal("3/3", data.GetCharacterChallengeProgress(3));
            // Characters 2 and 3 are due, 1 (10 rounds) is not: one popup at a time, in order.
            game.Start();
            Assert.Equal("CharacterUnlockedState", game.Top);
            // Only character 2 is unlocked on this start; character 3 waits for the next popup and
            // character 1 is not due.
            Assert.Equal(new[] { false, true, false }, new[] { 1, 2, 3 }.Select(id => data.IsCharacterUnlocked(id, false)));
        }
    }

    [Fact]
    public void DailyChallengesStayWithinADayAsFreshInstancesAndOnlyTheThirdCompletesTheSet()
    {
        using (GameSession game = Menu())
        {
            GameData data = game.Saved;
            ChallengeBase first = data.GetDaylyChallenge(0);
            string[] today = Enumerable.Range(0, 3).Select(n => data.GetDaylyChallenge(n).GetType().Name).ToArray();
            first.Fail();
            game.Start();
            // The failure was on the old instance; after a restart the same day's challenges come
            // back as new, unfailed objects of the same types.
            Assert.False(data.GetDaylyChallenge(0).IsFailed());
            Assert.Equal(today, Enumerable.Range(0, 3).Select(n => data.GetDaylyChallenge(n).GetType().Name));
            // Completing the third and the first of the set each report false because the set is
            // not yet whole.
            Assert.False(data.CompleteChallenge(2, true, Normal) || data.CompleteChallenge(0, true, Normal));
            // A daily completion does not mark the numbered challenge of the same index.
            Assert.False(data.IsChallengeCompleted(0, Normal));
            Assert.True(data.IsDaylyChallengesAvailable());
            // The last of the three reports true and closes the set; a repeat reports false.
            Assert.True(data.CompleteChallenge(1, true, Normal));
            Assert.False(data.CompleteChallenge(1, true, Normal));
            Assert.False(data.IsDaylyChallengesAvailable());
        }
    }
}
