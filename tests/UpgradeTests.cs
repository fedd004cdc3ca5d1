/*
 * Buys scenery upgrades with stars and checks the saved count and coins, the reveal after each
 * purchase, and the objects and sprites rebuilt in the play scene. Player writes coins and
 * upgrades into the save and restarts. Until advances the game 0.1 s at a time for up to 10 s.
 * Continue waits for the reveal's tap-to-continue and returns to the menu or a character unlock
 * over it. Scenery prints layer object names plus the index of the pedestal, lighthouse and boat
 * sprite in use, so each catalogue step can be found as a word in one string.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Scenery upgrades bought with stars, and the night mode switch.</summary>
public class UpgradeTests
{
    /// <summary>
    /// The log line a refused purchase writes; the tests match it whole.
    /// </summary>
    const string NotEnoughStars = "[toast] 星星数量不足";

    /// <summary>What each purchase adds, in catalogue order: a world object (by name) or a sprite step.</summary>
    static readonly string[] Adds = {
        "ped1", "water", "sparrow_1", "lighthouse_1", "boat_1", "cloud", "fish", "bird_1_", "lh1", "sparrow_2", "ped2",
        "aerostat", "boat1", "shark", "fog", "lh2", "bird_2_", "airship", "moon", "lh3", "saturn", "space_station" };

    /// <summary>A player past the tutorial with these stars and upgrades, restarted on the menu.</summary>
    static GameSession Player(int coins, int upgrades, params string[] options)
    {
        GameSession game = new GameSession(options).PastDailyReward();
        game.Saved.OnEndGame(0);
        // Adding the difference sets the balance to exactly coins: e.g. 60 wanted with 25 held
        // adds 35.
        game.Saved.AddCoins(coins - game.Saved.GetCoins());
        game.Saved.SetUpgradesPurchased(upgrades);
        game.Start();
        return game;
    }

    /// <summary>Runs the game in 0.1 s steps until the condition holds, for at most 10 s.</summary>
    static void Until(GameSession game, Func<bool> done)
    {
        // 100 steps of 0.1 s cap the wait at 10 s. done is checked before each step, so a
        // condition that already holds costs no frames.
        for (int i = 0; i < 100 && !done(); i++)
        {
            game.Run("wait 0.1");
        }
        // The failure message lists the stack, so a timeout shows which screen held the game.
        Assert.True(done(), string.Join(" > ", game.Stack));
    }

    /// <summary>Waits out the reveal, taps to continue and waits for the menu over the rebuilt scene.</summary>
    static void Continue(GameSession game)
    {
        Until(game, () => game.Top == "TapToContinueState");
        game.Run("tap 0 0");
        // A character can unlock on the way back; callers close that screen themselves.
        Until(game, () => game.Top == "MainMenuState" || game.Top == "CharacterUnlockedState");
    }

    static PlayState Play { get { return PlayState.GetInstance(); } }

    static Sprite SpriteOf(string name)
    {
        Transform t = Play.layer.Find(name);
        // Null when the object is not in the play layer, which makes the caller's IndexOf give -1.
        return t == null ? null : t.GetComponent<SpriteRenderer>().sprite;
    }

    /// <summary>The names of the world and cloud objects (only those in the game camera's view if onScreen) and the sprite steps.</summary>
    static string Scenery(bool onScreen)
    {
        // With onScreen set, only objects within half a screen height of the camera's y are kept.
        float cam = Play.GetGameCamera().transform.position.y;
        var objects = Play.layer.Cast<Transform>().Concat(Play.cloudsLayer.transform.Cast<Transform>())
            .Where(t => !onScreen || Mathf.Abs(t.position.y - cam) < DNConstants.SCREEN_HEIGHT / 2);
        // Each sprite step prints as its index in its array, or -1 when absent: e.g. the second
        // pedestal sprite prints ped1, and a missing lighthouse prints lh-1.
        return string.Join(" ", objects.Select(t => t.name)) + " ped" + Array.IndexOf(Play.pedestals, Play.pedestal.GetComponent<SpriteRenderer>().sprite)
            + " lh" + Array.IndexOf(Play.dayLightHouses, SpriteOf("lighthouse_1(Clone)")) + " boat" + Array.IndexOf(Play.dayBoats, SpriteOf("boat_1(Clone)"));
    }

    [Fact]
    public void FirstAffordableUpgradeIsForcedAndItsRevealReturnsToTheMenu()
    {
        // With 25 stars and no upgrade, the first upgrade is forced. It costs all 25, as the zero
        // balance after shows.
        using (GameSession game = Player(25, 0))
        {
            Assert.Equal("ForcedBuyFirstUpgradeState", game.Top);
            game.Run("tap buttonUpgrade");
            // The reveal runs with only PlayState left on the stack.
            Until(game, () => game.Run("screen").Contains("\"Upgrade completed!\""));
            Assert.Equal(new[] { "PlayState" }, game.Stack);
            Assert.Equal(0, game.Saved.GetCoins());
            Assert.Equal(1, game.Saved.GetUpgradesPurchased());
            Continue(game);
            Assert.Equal(new[] { "PlayState", "MainMenuState" }, game.Stack);
            Assert.Same(Play.pedestals[1], Play.pedestal.GetComponent<SpriteRenderer>().sprite);
        }
    }

    [Fact]
    public void MenuPurchaseSpendsThePriceReadBeforeAndIsReappliedAfterARestart()
    {
        using (GameSession game = Player(60, 1))
        {
            Assert.Equal("MainMenuState", game.Top);
            Transform button = GameObject.Find("buttonUpgrade").transform;
            // With enough stars the button has a scale hint; this waits until its scale is seen
            // below 0.9 before tapping.
            Until(game, () => button.localScale.x < 0.9f);
            // Read before buying, since after the purchase this call gives the price of the
            // following upgrade.
            int price = game.Saved.GetNextUpgradePrice();
            game.Run("tap buttonUpgrade", "wait 1.2");
            Assert.Equal(new[] { "PlayState" }, game.Stack);
            Assert.Equal(60 - price, game.Saved.GetCoins());
            Assert.Equal(2, game.Saved.GetUpgradesPurchased());
            Continue(game);
            Assert.Contains("[VoodooSauce] app rater", game.Log.ToString());
            Assert.NotNull(Play.layer.Find("water(Clone)"));
            // After a restart, the count, the coins and the water are rebuilt from the save.
            game.Start();
            Assert.Equal(2, game.Saved.GetUpgradesPurchased());
            Assert.Equal(60 - price, game.Saved.GetCoins());
            Assert.NotNull(Play.layer.Find("water(Clone)"));
            Assert.Contains("upgradeNumber \"2\"", game.Run("screen"));
        }
    }

    [Fact]
    public void EveryUpgradeInCatalogueOrderIsRevealedInViewAndReappliedOnTheNextScene()
    {
        using (GameSession game = Player(0, 0))
        {
            for (int n = 0; n < Adds.Length; n++)
            {
                // Adds exactly the next price, so each purchase starts from and ends at 0 stars.
                game.Saved.AddCoins(game.Saved.GetNextUpgradePrice());
                // A character unlock can sit over the menu; it is closed before buying.
                if (game.Top == "CharacterUnlockedState")
                {
                    game.Run("wait 0.8", "tap buttonClose", "wait 0.5");
                }
                // The item must be absent before the purchase, shown in view during the reveal,
                // and still present once the scene is rebuilt.
                Assert.DoesNotContain(Adds[n], Scenery(false));
                game.Run("tap buttonUpgrade");
                Until(game, () => game.Top == "TapToContinueState");
                Assert.Contains(Adds[n], Scenery(true));
                if (Adds[n] == "cloud")
                {
                    // The cloud layer follows the camera's pan at half its speed.
                    Assert.Equal(Play.GetGameCamera().transform.position.y / 2, Play.cloudsLayer.transform.position.y, 1);
                }
                Continue(game);
                Assert.Contains(Adds[n], Scenery(false));
                Assert.Equal(n + 1, game.Saved.GetUpgradesPurchased());
            }
            // The price is -1 once the whole catalogue is bought.
            Assert.Equal(-1, game.Saved.GetNextUpgradePrice());
            // The water's surface bobs a few units around the boats' line.
            Assert.InRange(Play.layer.Find("water(Clone)").GetComponent<WaterController>().frontLayer.transform.position.y, DNConstants.BOAT_Y - 10, DNConstants.BOAT_Y + 10);
            Assert.Equal(DNConstants.BOAT_Y, Play.layer.Find("boat_1(Clone)").position.y);
            Assert.All(Play.layer.GetComponentsInChildren<SparrowController>(), s => Assert.NotNull(s.GetComponent<DNFrameAnimation>()));
            // Seven birds have a frame animation after all upgrades.
            Assert.Equal(7, Play.layer.GetComponentsInChildren<BirdController>().Count(b => b.frameAnimation != null));
        }
    }

    [Fact]
    public void NightModeSwitchRepaintsTheMenuAndTheUpgradesAndSurvivesARestart()
    {
        using (GameSession game = Player(0, 5))
        {
            // The switch repaints the lighthouse and boat sprites and the best label at once,
            // without a restart.
            game.Run("tap buttonNightModeChanger", "wait 0.2");
            Assert.True(game.Saved.IsNightMode());
            Assert.Same(Play.nightLighthouses[0], SpriteOf("lighthouse_1(Clone)"));
            Assert.Same(Play.nightBoats[0], SpriteOf("boat_1(Clone)"));
            Assert.Equal(Color.white, GameObject.Find("bestScoreLabel").GetComponent<Text>().color);
            // After a restart, night mode comes back from the save, with the camera colour and
            // sprites to match.
            game.Start();
            Assert.True(game.Saved.IsNightMode());
            Assert.Equal(DNConstants.NIGHT_COLOR, Play.GetGameCamera().backgroundColor);
            Assert.Same(Play.nightBoats[0], SpriteOf("boat_1(Clone)"));
            Assert.Equal(Color.white, GameObject.Find("bestScoreLabel").GetComponent<Text>().color);
            game.Run("tap buttonNightModeChanger", "wait 0.2");
            Assert.False(game.Saved.IsNightMode());
            Assert.Same(Play.dayLightHouses[0], SpriteOf("lighthouse_1(Clone)"));
            Assert.Same(Play.dayBoats[0], SpriteOf("boat_1(Clone)"));
            Assert.Equal(DNConstants.DAY_GRAY_COLOR, GameObject.Find("bestScoreLabel").GetComponent<Text>().color);
        }
    }

    [Fact]
    public void UpgradeButtonRefusesWithoutEnoughStarsAndOnceAllAreBought()
    {
        using (GameSession game = Player(49, 1))
        {
            // With 49 stars and one upgrade, the button has no scale hint, and the tap is refused
            // with the toast.
            Assert.Null(GameObject.Find("buttonUpgrade").GetComponent<DNAnimatorShowScaleHint>());
            game.Run("tap buttonUpgrade", "wait 1.5");
            Assert.Contains(NotEnoughStars, game.Log.ToString());
            Assert.Equal(new[] { "PlayState", "MainMenuState" }, game.Stack);
            Assert.Equal(49, game.Saved.GetCoins());
            Assert.Equal(1, game.Saved.GetUpgradesPurchased());

            // With everything bought and 10049 stars, the price is -1 and a tap still gets the
            // same toast.
            game.Saved.SetUpgradesPurchased(Adds.Length);
            game.Saved.AddCoins(10000);
            game.Start();
            Assert.Equal(-1, game.Saved.GetNextUpgradePrice());
            Assert.False(game.Saved.EnoughCoinsForUpgrade());
            Assert.DoesNotContain("upgradePrice", game.Run("screen"));
            // Clears the log so the toast must come from this tap.
            game.Log.Clear();
            game.Run("tap buttonUpgrade", "wait 1.5");
            Assert.Contains(NotEnoughStars, game.Log.ToString());
            Assert.Equal(10049, game.Saved.GetCoins());
            Assert.Equal(new[] { "PlayState", "MainMenuState" }, game.Stack);
        }
    }

    [Fact]
    public void CooldownCohortHoldsTheNextPurchaseAndShowsTheTimer()
    {
        try
        {
            // The cohort option turns the cooldown flag on; the finally turns it off for the tests
            // that follow.
            using (GameSession game = Player(200, 1, "--cohort", "upgrades_cooldown"))
            {
                DateTime before = DateTime.Now;
                game.Run("tap buttonUpgrade", "wait 1.2");
                Assert.Equal(2, game.Saved.GetUpgradesPurchased());
                // The next purchase time is one hour after the buy, bracketed by clock reads taken
                // before and after.
                Assert.InRange(game.Saved.GetNextUpgradeTime(), before.AddHours(1), DateTime.Now.AddHours(1));
                Continue(game);
                Assert.True(game.Saved.EnoughCoinsForUpgrade());
                Assert.False(game.Saved.CanBuyUpgrade());
                string screen = game.Run("screen");
                // The timer shows less than an hour, e.g. 0:59:47, in place of the price.
                Assert.Matches("nextUpgradeCooldown \"0:59:[0-5][0-9]\"", screen);
                Assert.DoesNotContain("upgradePrice", screen);
                game.Log.Clear();
                game.Run("tap buttonUpgrade", "wait 1.5");
                Assert.Contains(NotEnoughStars, game.Log.ToString());
                Assert.Equal(2, game.Saved.GetUpgradesPurchased());
                Assert.Equal(new[] { "PlayState", "MainMenuState" }, game.Stack);
            }
        }
        finally
        {
            // A new process would start with the flag off; this test process keeps the game's statics.
            DNConstants.AB_UPGRADES_COOLDOWN = false;
        }
    }
}
