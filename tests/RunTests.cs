/*
 * Plays endless runs through GameSession scripts and reads back the state stack, label texts,
 * saved coins and boosters, and the physics of the stacked shapes. NewRun builds a run for a new
 * player; Land drops shapes straight down and lets each settle. InHand and TowerHeight tell the
 * waiting shape from the settled ones by the Rigidbody2D body type: kinematic in hand, static once
 * settled. Watch collects the printed screen over time, so short-lived popups such as the perfect
 * words are caught.
 */
using System;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Endless runs: stacking and scoring, the tutorial, the continue offer, the result screen, boosters.</summary>
public class RunTests
{
    /// <summary>
    /// Drop presses and releases at the same point low on the screen, letting go of the shape where
    /// it hangs. Miss moves it 480 units sideways first, and these tests use that to make the shape
    /// fall past the tower.
    /// </summary>
    const string Drop = "drag 0 -300 0 -300", Miss = "drag 0 -300 480 -300";

    /// <summary>A new player, past the daily reward, taps to start; a first run opens the tutorial.</summary>
    static GameSession NewRun(int bestOfAnEarlierGame = -1)
    {
        // With -1 the player has no finished game, so the first tap opens the tutorial. Any value
        // of 0 or more records a finished game with that best, and the tap starts a plain run.
        GameSession game = new GameSession().PastDailyReward();
        if (bestOfAnEarlierGame >= 0)
        {
            game.Saved.OnEndGame(bestOfAnEarlierGame);
        }
        // The tap starts the run; 4 s lets the start and the first shape's arrival finish.
        game.Run("tap 0 100", "wait 4");
        return game;
    }

    static string Text(GameSession game, string name)
    {
        GameObject go = game.Host.FindVisible(name);
        // Returns null when no visible object has that name. Score then fails in int.Parse, which
        // throws on null.
        return go == null ? null : go.GetComponent<Text>().text;
    }

    static int Score(GameSession game)
    {
        return int.Parse(Text(game, "scoreLabel"));
    }

    /// <summary>Runs the commands, then takes the screen every 0.1 s for the given time.</summary>
    static string Watch(GameSession game, float seconds, params string[] commands)
    {
        StringBuilder seen = new StringBuilder(game.Run(commands));
        // Prints the screen about seconds×10 times, e.g. about 30 for 3 s. Float rounding in t can
        // add one more print.
        for (float t = 0; t < seconds; t += 0.1f)
        {
            seen.Append(game.Run("wait 0.1", "screen"));
        }
        return seen.ToString();
    }

    static void Land(GameSession game, int shapes)
    {
        for (int i = 0; i < shapes; i++)
        {
            // 3 s per shape lets it fall, turn static and the next shape arrive.
            game.Run(Drop, "wait 3");
        }
    }

    /// <summary>The shape waiting in hand: the live kinematic one in the play layer.</summary>
    static ShapeController InHand()
    {
        // Single throws when there is no kinematic shape or more than one, so a test fails if
        // nothing is in hand. Shapes without a Rigidbody2D are skipped.
        return PlayState.GetInstance().layer.GetComponentsInChildren<ShapeController>()
            .Single(s => s.GetComponent<Rigidbody2D>() != null && s.GetComponent<Rigidbody2D>().bodyType == RigidbodyType2D.Kinematic);
    }

    /// <summary>Height of the settled tower above the pedestal's top, from the colliders' world points.</summary>
    static float TowerHeight()
    {
        // An object's top is the highest of its collider points in world space. For example, a
        // shape topping at y 120 over a pedestal topping at y 20 gives a height of 100.
        Func<GameObject, float> top = go => go.GetComponent<PolygonCollider2D>().points.Max(p => go.transform.TransformPoint(p).y);
        PlayState play = PlayState.GetInstance();
        // Only static, settled shapes count; Max throws if none has settled yet.
        return play.layer.GetComponentsInChildren<ShapeController>()
            .Where(s => s.GetComponent<Rigidbody2D>().bodyType == RigidbodyType2D.Static)
            .Max(s => top(s.gameObject)) - top(play.pedestal);
    }

    [Fact]
    public void EndlessRunStacksScoresShowsPerfectWordsPaysGoalAndBurnStarsAndEndsOnAMiss()
    {
        using (GameSession game = NewRun())
        {
            string seen = "";
            int score = 0;
            // Seven drops, each watched for 3 s; every landing must raise the score.
            for (int i = 0; i < 7; i++)
            {
                seen += Watch(game, 3, Drop);
                Assert.True(Score(game) > score);
                score = Score(game);
            }
            Assert.Contains("label \"Perfect!\"", seen);
            Assert.Contains("label \"Excellent!\"", seen);
            Assert.Contains("text \"+5\"", seen);
            Assert.Contains("text \"+1\"", seen);
            // No printed text may start with a bracket.
            Assert.DoesNotContain("\"[", seen);
            Assert.Equal(game.Saved.GetCoins().ToString(), Text(game, "coinsText"));
            game.Run(Miss, "wait 3");
            Assert.Equal("ContinueForAdsState", game.Top);
        }
    }

    [Fact]
    public void TutorialOpensOnTheFirstRunOnlyAndTheFirstDragDropsAShape()
    {
        using (GameSession game = NewRun())
        {
            Assert.Equal(new[] { "PlayState", "TutorialAnimationState" }, game.Stack);
            Assert.Null(game.Host.FindVisible("buttonBoosters"));
            game.Run(Drop, "wait 3");
            Assert.Equal("PlayState", game.Top);
            Assert.True(Score(game) > 0);
            // A miss ends the run. The taps then go back to the menu and start a second run, which
            // must open without the tutorial.
            game.Run(Miss, "wait 6", "tap 0 100", "wait 2", "tap 0 100", "wait 4");
            Assert.Equal(new[] { "PlayState" }, game.Stack);
            Assert.False(game.Saved.NeedShowTutorial());
        }
    }

    [Fact]
    public void TutorialIgnoresEarlyTapsAndTapsInTheUpperHalf()
    {
        using (GameSession game = new GameSession().PastDailyReward())
        {
            // The tap at 1 s comes too early and the tap at y 300 is in the upper half; neither
            // closes the tutorial.
            game.Run("tap 0 100", "wait 1", "tap 0 -300", "wait 2.5", "tap 0 300", "wait 1");
            Assert.Equal("TutorialAnimationState", game.Top);
            game.Run("tap 0 -300", "wait 0.5");
            Assert.Equal("PlayState", game.Top);
        }
    }

    [Fact]
    public void ContinueByAdResurrectsTheRunWithABonusBalk()
    {
        using (GameSession game = NewRun())
        {
            // Three landings are needed before a miss brings the continue offer; with fewer, the
            // run just ends, as a later test shows.
            Land(game, 3);
            int score = Score(game);
            game.Run(Miss, "wait 3");
            Assert.Equal("ContinueForAdsState", game.Top);
            // A tap on the offer's window plays a rewarded video, logged under the state's clone
            // name.
            game.Run("tap window", "wait 3");
            Assert.Equal("PlayState", game.Top);
            Assert.Contains("rewarded video watched for continueforadsstate(Clone)", game.Log.ToString());
            // The bonus balk raises the score before any new drop.
            Assert.True(Score(game) > score);
            score = Score(game);
            game.Run(Drop, "wait 3");
            Assert.Equal("PlayState", game.Top);
            Assert.True(Score(game) > score);
        }
    }

    [Fact]
    public void ShapeDraggedFarOffIsGivenBackAndTheNextShapeGrabbedWhileArrivingIsFullSize()
    {
        using (GameSession game = NewRun())
        {
            Land(game, 1);
            // Dragged past the edge: given back; grabbed again while it slides back, and dropped.
            game.Run("drag -450 -300 450 -300", Drop, "wait 0.1");
            ShapeController next = null;
            // Steps single frames until a shape below 0.8 scale appears, that is, the next shape
            // still growing as it arrives.
            while (next == null)
            {
                game.Host.Frames(1);
                next = PlayState.GetInstance().layer.GetComponentsInChildren<ShapeController>().FirstOrDefault(s => s.transform.localScale.x < 0.8f);
            }
            game.Run(Drop, "wait 3");
            // Grabbed while still growing, the shape still ends at scale 1 (to 3 decimals). Three
            // settled shapes: the first landing, the shape that was given back, and this one.
            Assert.Equal(1f, next.transform.localScale.x, 3);
            Assert.Equal(3, PlayState.GetInstance().layer.GetComponentsInChildren<ShapeController>().Count(s => s.GetComponent<Rigidbody2D>().bodyType == RigidbodyType2D.Static));
        }
    }

    [Fact]
    public void LoseScreenShowsTheScoreAndNewBestThenATapGoesBackToTheMenu()
    {
        using (GameSession game = NewRun())
        {
            // Two landings give no continue offer, so the miss leads straight to the lose screen
            // after the wait.
            Land(game, 2);
            int score = Score(game);
            game.Run(Miss, "wait 6");
            Assert.Equal(new[] { "PlayState", "LoseState" }, game.Stack);
            Assert.Equal(score.ToString(), Text(game, "scoreLabel"));
            // On a first run any score is a new best, so the ribbon shows.
            Assert.NotNull(game.Host.FindVisible("bestScoreRibbon"));
            game.Run("tap 0 100");
            Assert.Equal("LoseToMainMenuTransitionState", game.Top);
            game.Run("wait 2");
            Assert.Equal(new[] { "PlayState", "MainMenuState" }, game.Stack);
            game.Start();
            // PastDailyReward clears the start screens again before the menu is read.
            Assert.Contains("bestScoreLabel \"" + score + "\"", game.PastDailyReward().Run("screen"));
        }
    }

    [Fact]
    public void DoubleRewardAddsTheRunsStarsAgain()
    {
        using (GameSession game = NewRun())
        {
            int before = game.Saved.GetCoins();
            Land(game, 7);
            // Back on the continue offer turns it down; the 10 s wait lets the lose screen and any
            // unlocks appear.
            game.Run(Miss, "wait 3", "back", "wait 10");
            // Character unlock screens can stack over the lose screen; each one is closed until
            // LoseState is on top.
            while (game.Top == "CharacterUnlockedState")
            {
                game.Run("tap buttonClose", "wait 1");
            }
            int earned = game.Saved.GetCoins() - before;
            Assert.True(earned >= 5);
            Assert.Equal("+" + earned, Text(game, "rewardValueText"));
            game.Run("tap doubleRewardButton", "wait 1");
            // Doubling adds the run's stars again: e.g. 100 before and 7 earned ends at 114.
            Assert.Equal(before + 2 * earned, game.Saved.GetCoins());
            Assert.Equal((before + 2 * earned).ToString(), Text(game, "coinsText"));
            Assert.Null(game.Host.FindVisible("doubleRewardButton"));
            Assert.Equal("LoseState", game.Top);
        }
    }

    [Fact]
    public void BoostersRotateDropAndRainbowEachSpendOneAndDoTheirEffect()
    {
        using (GameSession game = NewRun(0))
        {
            game.Saved.AddBoosters(1, 1, 1);
            // With no shape in hand (one is falling) the rainbow does nothing and costs nothing.
            game.Run(Drop, "tap buttonBoosters", "wait 0.3", "tap buttonBoosterRainbow", "wait 3");
            Assert.NotNull(InHand());
            Assert.Equal(1, game.Saved.GetRainbowBoosters());
            game.Run("tap buttonBoosters", "wait 0.5");
            Assert.Equal("BoostersState", game.Top);
            Assert.Equal("1", Text(game, "rotateText"));
            game.Run("tap buttonBoosterRotate", "wait 1");
            Assert.Equal("PlayState", game.Top);
            // Rotate turns the shape in hand to 270 degrees on z, checked to 1 decimal.
            Assert.Equal(270, InHand().transform.localEulerAngles.z, 1);
            ShapeController shape = InHand();
            game.Run("tap buttonBoosters", "wait 0.5", "tap buttonBoosterDrop", "wait 1.5");
            // Unity's overloaded == is true for a destroyed object, so this shows the drop booster
            // destroyed the held shape; a new one is then in hand.
            Assert.True(shape == null);
            Assert.NotNull(InHand());
            game.Run("tap buttonBoosters", "wait 0.5", "tap buttonBoosterRainbow", "wait 4");
            Assert.True(Score(game) > 0);
            // One use of each booster leaves all three counts at 0.
            Assert.Equal(new[] { 0, 0, 0 }, new[] { game.Saved.GetRainbowBoosters(), game.Saved.GetDropBoosters(), game.Saved.GetRotateBoosters() });
        }
    }

    [Fact]
    public void ScoreIsTheSettledHeightOverTwentyFiveGoalsPayFiveThenSevenAndPerfectsFromTheFifthPayOne()
    {
        using (GameSession game = NewRun(0))
        {
            // The first goal is at height 500. Each reached goal moves it up by 600 plus 80 per
            // goal already reached, capped at 200: 500, 1100, 1780, 2540, 3340. The loop stops
            // after two goals.
            float goal = 500;
            int goals = 0;
            float height = 0;
            for (int landing = 1; goals < 2; landing++)
            {
                // If two goals need 25 landings, the test fails instead of looping forever.
                Assert.True(landing < 25);
                int coins = game.Saved.GetCoins();
                game.Run(Drop, "wait 3");
                // A goal is reached on the landing that first lifts the height past goal minus 3.
                bool reached = TowerHeight() > goal - 3 && height <= goal - 3;
                height = TowerHeight();
                // Score is floor(height / 25), e.g. a height of 130 scores 5.
                Assert.Equal(Mathf.FloorToInt(height / 25), Score(game));
                if (reached)
                {
                    goals++;
                    goal += 600 + Mathf.Min(80 * (goals - 1), 200);
                }
                // Stars per landing: 3 + 2×goals on a goal landing, that is 5 then 7. Otherwise 1
                // from the fifth landing on and 0 before it. These straight drops are expected to
                // land as perfects.
                Assert.Equal(reached ? 3 + 2 * goals : landing >= 5 ? 1 : 0, game.Saved.GetCoins() - coins);
            }
        }
    }

    [Fact]
    public void FirstShapeMissIsFreeAndAMissBeforeThreeLandingsLosesWithoutAnOffer()
    {
        using (GameSession game = NewRun())
        {
            // The first miss is free: no state opens and a new shape is in hand.
            game.Run(Miss, "wait 3");
            Assert.Equal(new[] { "PlayState" }, game.Stack);
            Assert.NotNull(InHand());
            Land(game, 2);
            // A miss after two landings opens no offer; the lose screen follows within 5 s.
            game.Run(Miss, "wait 1");
            Assert.Equal(new[] { "PlayState" }, game.Stack);
            game.Run("wait 5");
            Assert.Equal(new[] { "PlayState", "LoseState" }, game.Stack);
            Assert.DoesNotContain("resurrection", game.Log.ToString());
        }
    }

    [Fact]
    public void ContinueOfferTimesOutToTheLossAndIsNotOfferedTwiceInARound()
    {
        using (GameSession game = NewRun())
        {
            Land(game, 3);
            game.Run(Miss, "wait 3");
            Assert.Equal("ContinueForAdsState", game.Top);
            // Left untouched, the offer times out to the lose screen within 5.5 s.
            game.Run("wait 5.5");
            Assert.Equal(new[] { "PlayState", "LoseState" }, game.Stack.Take(2));
        }
        using (GameSession game = NewRun())
        {
            Land(game, 3);
            // After one continue by video, a second miss in the same round opens no offer, and the
            // loss follows.
            game.Run(Miss, "wait 3", "tap window", "wait 3", Miss, "wait 1");
            Assert.Equal(new[] { "PlayState" }, game.Stack);
            game.Run("wait 5");
            Assert.Equal(new[] { "PlayState", "LoseState" }, game.Stack.Take(2));
        }
    }

    [Fact]
    public void LoseScreenKeepsAnUnbeatenBestWithoutRibbonAndNoDoubleRewardUnderFiveStars()
    {
        // An earlier best of 999 is not beaten by two landings.
        using (GameSession game = NewRun(999))
        {
            Land(game, 2);
            game.Run(Miss, "wait 6");
            Assert.Equal("LoseState", game.Top);
            Assert.Equal("999", Text(game, "bestScoreLabel"));
            Assert.Null(game.Host.FindVisible("bestScoreRibbon"));
            Assert.Null(game.Host.FindVisible("doubleRewardButton"));
            Assert.Equal(999, game.Saved.GetBestScore());
        }
    }

    [Fact]
    public void BoosterWithNoneLeftDoesNothing()
    {
        using (GameSession game = NewRun(0))
        {
            ShapeController shape = InHand();
            // With no boosters owned, all three taps are refused and the boosters screen stays
            // open.
            game.Run("tap buttonBoosters", "wait 0.5", "tap buttonBoosterRotate", "tap buttonBoosterDrop", "tap buttonBoosterRainbow", "wait 1");
            Assert.Equal("BoostersState", game.Top);
            Assert.Equal("0", Text(game, "dropText"));
            game.Run("back", "wait 0.5");
            Assert.Equal("PlayState", game.Top);
            // The same shape is still in hand, unrotated, and it is the only shape in the layer.
            Assert.Same(shape, InHand());
            Assert.Equal(0, shape.transform.localEulerAngles.z);
            Assert.Single(PlayState.GetInstance().layer.GetComponentsInChildren<ShapeController>());
            // A tap outside and back in one frame close it once.
            game.Run("tap buttonBoosters", "wait 0.5");
            // Taps and presses back in the same frame; the boosters screen must close once,
            // without popping PlayState too.
            game.TapWithBack("coinsText", false);
            game.Run("wait 0.5");
            Assert.Equal(new[] { "PlayState" }, game.Stack);
        }
    }
}
