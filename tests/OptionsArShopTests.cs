/*
 * Drives the game through GameSession scripts of taps, drags, waits and back presses, then checks
 * the state stack, saved data, log and printed screen. Player and InAr build the usual starting
 * points. Push opens screens that no button reaches by loading their prefab straight onto the
 * state manager. Asked reads the store requests back out of the log, so a test can complete
 * exactly the products the game asked for. The cheat test edits DNConstants statics that live for
 * the whole test process, so it restores them in a finally.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>Options, quit, AR, the AR lose screen's purchases, and the screens only reachable by path (gift, cheat, stars shop).</summary>
public class OptionsArShopTests
{
    /// <summary>
    /// Passed as the --model option. A session started without it shows no AR button among the
    /// options, as the first test checks, so every AR test starts with it.
    /// </summary>
    private const string ArDevice = "iPad6,11";

    /// <summary>A player past the daily reward and the tutorial, so the menu shows its buttons.</summary>
    private static GameSession Player(params string[] options)
    {
        // Ending a game with score 0 records a finished game, which takes the player past the
        // tutorial without raising the best above 0.
        GameSession game = new GameSession(options).PastDailyReward();
        game.Saved.OnEndGame(0);
        // Restarts so the menu is built from the saved data just changed.
        game.Start();
        return game;
    }

    /// <summary>Options, AR, the surface found, a tap: the AR game runs.</summary>
    private static GameSession InAr()
    {
        GameSession game = Player("--model", ArDevice);
        // Each wait lets a screen's opening animation end before the next input. The last tap at
        // the centre starts the AR game once the surface is found.
        game.Run("tap buttonOptions", "wait 1", "tap buttonAr", "wait 2", "tap 0 0", "wait 1");
        return game;
    }

    /// <summary>
    /// Loads the state prefab by its path under prefabs/states, pushes it on top of the stack and
    /// casts it; a wrong T throws InvalidCastException here.
    /// </summary>
    private static T Push<T>(string name) where T : DNGameState
    {
        return (T)DNStateManager.GetInstance().PushState("prefabs/states/" + name);
    }

    /// <summary>The product ids the game asked the store for, in order.</summary>
    private static string[] Asked(GameSession game)
    {
        // Each unpaid request logs one line, so the array holds one id per tap in tap order,
        // duplicates included. The tests never write product ids themselves; they only read them
        // back from here.
        return Regex.Matches(game.Log.ToString(), @"\[VoodooSauce\] purchase (\S+): no payment made").Select(m => m.Groups[1].Value).ToArray();
    }

    [Fact]
    public void OptionsToggleSoundAndVibrationOpenGdprAndCloseOnATapOutside()
    {
        using (GameSession game = Player())
        {
            // Without the model option there is no AR button among the options.
            Assert.DoesNotContain("[buttonAr]", game.Run("tap buttonOptions", "wait 1", "screen"));
            game.Run("tap buttonSound");
            // Checks both the saved flag and the live sound manager, since one tap must change
            // both.
            Assert.False(game.Saved.IsSoundOn());
            Assert.False(DNSoundManager.GetInstance().IsSoundEnabled());
            game.Run("tap buttonVibration");
            Assert.False(game.Saved.IsVibrationEnabled());
            // With vibration off, the toggle itself does not vibrate; the second tap turns it back
            // on and vibrates, as checked below.
            Assert.DoesNotContain("[device] vibrate", game.Log.ToString());
            game.Run("tap buttonVibration", "tap buttonGDPR");
            Assert.True(game.Saved.IsVibrationEnabled());
            Assert.Contains("[device] vibrate", game.Log.ToString());
            Assert.Contains("GDPR settings shown", game.Log.ToString());
            // A tap far from the panel closes it. At 0.6 s the closing animation still keeps
            // OptionsState on top; 0.2 s more pops it.
            game.Run("tap 300 400", "wait 0.6");
            Assert.Equal("OptionsState", game.Top);
            game.Run("wait 0.2");
            Assert.Equal(new[] { "PlayState", "MainMenuState" }, game.Stack);
        }
    }

    [Fact]
    public void BackOnTheMenuAsksToQuitNoStaysAndYesSavesAndStops()
    {
        using (GameSession game = Player())
        {
            // No closes the quit dialog and leaves the menu stack as it was.
            game.Run("back", "wait 1", "tap buttonNo", "wait 0.6");
            Assert.Equal(new[] { "PlayState", "MainMenuState" }, game.Stack);
            game.Run("back", "wait 1");
            Assert.Equal("QuitState", game.Top);
            // Deleting the prefs file first proves that Yes writes it again, rather than the file
            // being left over from earlier.
            File.Delete(Path.Combine(game.Data, "playerprefs.json"));
            game.Run("tap buttonYes");
            Assert.True(Application.quitRequested);
            Assert.True(File.Exists(Path.Combine(game.Data, "playerprefs.json")));
        }
    }

    [Fact]
    public void ArFindsTheSurfaceScoresSettledBlocksLosesOnAMissReplaysAndLeaves()
    {
        using (GameSession game = Player("--model", ArDevice))
        {
            // On the menu the game camera shows; Vuforia starts only with AR.
            Assert.True(ArManager.GetInstance().gameCamera.enabled && !ArManager.GetInstance().arCamera.enabled);
            // Entering AR replaces the whole stack with the surface finder, so PlayState and the
            // menu are gone.
            Assert.Contains("\"Tap to start\"", game.Run("tap buttonOptions", "wait 1", "tap buttonAr", "wait 2", "screen"));
            Assert.Equal(new[] { "ArFindSurfaceState" }, game.Stack);
            // Turned away from the floor, the plane finder reports no hits: the surface is lost.
            ArManager.GetInstance().planeFinder.enabled = false;
            Assert.Contains("\"Point your camera at a flat surface\"", game.Run("wait 0.5", "tap 0 0", "wait 1", "screen"));
            Assert.Equal(new[] { "ArFindSurfaceState" }, game.Stack);
            ArManager.GetInstance().planeFinder.enabled = true;
            // After the start tap, the first drag drops a block without moving it. The second
            // shifts it 25 units so it lands partly on the first. 2.5 s after each drop lets it
            // settle, and two settled blocks give a score of 2.
            game.Run("wait 0.5", "tap 0 0", "wait 1", "drag 0 0 0 0", "wait 2.5", "drag 0 0 25 0", "wait 2.5");
            Assert.Contains("scoreLabel \"2\"", game.Run("screen"));
            // A 500-unit drag carries the block off the tower. The lose screen is pushed over
            // ARPlayState, keeps the score of 2 and saves it as the AR best.
            game.Run("drag 0 0 500 0", "wait 4");
            Assert.Equal(new[] { "ARPlayState", "ArLoseState" }, game.Stack);
            Assert.Contains("scoreLabel \"2\"", game.Run("screen"));
            Assert.Equal(2, game.Saved.GetBestScoreAR());
            // A tap on the lose screen replays: the screen pops and ARPlayState is left alone.
            game.Run("tap 0 0", "wait 1");
            Assert.Equal(new[] { "ARPlayState" }, game.Stack);
            game.Run("tap buttonLeaveAR", "wait 1");
            Assert.Equal(new[] { "PlayState", "MainMenuState" }, game.Stack);
            // Entered again, the AR camera is on again.
            game.Run("tap buttonOptions", "wait 1", "tap buttonAr", "wait 2");
            // The cameras switch again on re-entry, not only on the first entry.
            Assert.True(ArManager.GetInstance().arCamera.enabled && !ArManager.GetInstance().gameCamera.enabled);
        }
    }

    [Fact]
    public void ArBlockStraddlingTheCutIsShadedOnceTheGrowingTowerIsLoweredAndShownAgainWhenItRisesBack()
    {
        using (GameSession game = InAr())
        {
            // Seeds Unity's random generator so that the eight drops get the same shapes on every
            // run.
            UnityEngine.Random.InitState(1);
            bool shaded = false;
            // Eight drops, each followed by 25 steps of 0.1 s (2.5 s) to settle. shaded records
            // whether any renderer was ever seen using the show render queue, so a single frame of
            // shading is enough.
            for (int i = 0; i < 8; i++)
            {
                game.Run("drag 0 0 0 0");
                for (int f = 0; f < 25; f++)
                {
                    game.Run("wait 0.1");
                    shaded |= Engine.FindAll<MeshRenderer>().Any(r => r.material.renderQueue == ARPlayState.SHOW_RENDER_QUEUE);
                }
            }
            Assert.Contains("scoreLabel \"8\"", game.Run("screen"));
            Assert.True(shaded);
            // On a miss the lowered tower rises back whole: the pedestal shows again, the green plane goes.
            game.Run("drag 0 0 500 0", "wait 8");
            Assert.Equal(new[] { "ARPlayState", "ArLoseState" }, game.Stack);
            Assert.True(ArManager.GetInstance().pedestal.activeInHierarchy && !ArManager.GetInstance().greenPlane.activeInHierarchy);
        }
    }

    [Fact]
    public void ArLoseScreenLeaderboardPrintsAndNoAdsIsGrantedOnlyWhenTheStorePays()
    {
        using (GameSession game = InAr())
        {
            // A miss reaches the lose screen, then its leaderboard and remove-ads buttons are
            // tapped in the same frame run.
            game.Run("drag 0 0 500 0", "wait 4", "tap buttonTop", "tap buttonAds");
            Assert.Contains("statistics: leaderboards ar touch", game.Log.ToString());
            // Single: the remove-ads tap must be the only store request so far.
            string removeAds = Asked(game).Single();
            Assert.False(VoodooSauce.IsPremium());
            Assert.Equal(0, PlayerPrefs.GetInt("no_ads"));
            // Completing the payment grants premium. The restart shows that it persisted as no_ads
            // 1.
            VoodooSauce.TestCompletePurchase(removeAds);
            game.Start();
            Assert.True(VoodooSauce.IsPremium());
            Assert.Equal(1, PlayerPrefs.GetInt("no_ads"));
        }
        // A new session must start without premium, so the purchase does not carry over between
        // sessions in this process.
        using (GameSession fresh = new GameSession())
        {
            Assert.False(VoodooSauce.IsPremium());
        }
    }

    [Fact]
    public void GiftBoxIgnoresTapsWhileDroppingThenWobblesBurstsAndCreditsTheValueOnce()
    {
        using (GameSession game = Player())
        {
            int coins = game.Saved.GetCoins();
            // Opens the gift screen by its path with a value of 25 stars.
            Push<GiftState>("giftstate").SetCoinsValue(25);
            // At 0.5 s the box is still dropping, so the tap adds no Jellier. By 2 s it has
            // landed, and the next tap adds one.
            game.Run("wait 0.5", "tap 0 40");
            Assert.Empty(Engine.FindAll<Jellier>());
            game.Run("wait 1.5", "tap 0 40");
            Assert.Single(Engine.FindAll<Jellier>());
            game.Run("wait 1.5");
            // The burst shows 15 coin sprites and credits the 25 at once. The check after the
            // screen closes shows the value is not credited a second time.
            Assert.Equal(15, Engine.FindAll<SpriteRenderer>().Count(s => s.name.StartsWith("coin_menu")));
            Assert.Equal(coins + 25, game.Saved.GetCoins());
            game.Run("wait 2.1");
            Assert.Equal(new[] { "PlayState", "MainMenuState" }, game.Stack);
            Assert.Equal(coins + 25, game.Saved.GetCoins());
        }
    }

    [Fact]
    public void StarsShopBuysAreUnpaidAndGrantNothingTheVideoGivesTwenty()
    {
        using (GameSession game = Player())
        {
            int coins = game.Saved.GetCoins();
            Push<CoinsShopState>("coinsshopstate");
            // Four pack taps give four distinct product ids. No payment completes, so the coins
            // stay unchanged.
            game.Run("tap button1", "tap button2", "tap button3", "tap button4", "wait 0.5");
            Assert.Equal(4, Asked(game).Distinct().Count());
            Assert.Equal(coins, game.Saved.GetCoins());
            // The video button pays 20, and the coins label shows the new total within the same
            // wait.
            Assert.Contains("coins \"" + (coins + 20) + "\"", game.Run("tap ads", "wait 1", "screen"));
            Assert.Equal(coins + 20, game.Saved.GetCoins());
            game.Run("back", "wait 2");
            // Only the first two entries are compared, and the shop must be gone from the stack.
            Assert.Equal(new[] { "PlayState", "MainMenuState" }, game.Stack.Take(2));
            Assert.DoesNotContain("CoinsShopState", game.Stack);
        }
    }

    [Fact]
    public void CheatScreenEditsUpgradesSwitchesAndShapeShareWithinBoundsThenRebuildsPlayAndMenu()
    {
        // Saves the three statics the cheat screen edits, so the finally can put them back for
        // later tests.
        bool gravity = DNConstants.PERMANENT_HIGH_GRAVITY, tetris = DNConstants.FORBID_TETRIS_SHAPES;
        int share = DNConstants.SPECIAL_SHAPES_PERCENTAGE;
        try
        {
            using (GameSession game = Player())
            {
                Push<CheatState>("cheatstate");
                // Starting from 0, the taps down, up, up, down give 0, 1, 2, 1. Down does not go
                // below zero; without that floor the result would be 0, not the 1 asserted.
                game.Run("tap upgradesDown", "tap upgradesUp", "tap upgradesUp", "tap upgradesDown", "tap gravity", "tap tetris");
                Assert.Equal(1, game.Saved.GetUpgradesPurchased());
                Assert.Equal(!gravity, DNConstants.PERMANENT_HIGH_GRAVITY);
                Assert.Equal(!tetris, DNConstants.FORBID_TETRIS_SHAPES);
                // Starting at 90, two steps up stop at 100; the share is capped there.
                DNConstants.SPECIAL_SHAPES_PERCENTAGE = 90;
                game.Run("tap shapesUp", "tap shapesUp");
                Assert.Equal(100, DNConstants.SPECIAL_SHAPES_PERCENTAGE);
                // Starting at 10, three steps down stop at 0.
                DNConstants.SPECIAL_SHAPES_PERCENTAGE = 10;
                Assert.Contains("shapes \"0\"", game.Run("tap shapesDown", "tap shapesDown", "tap shapesDown", "screen"));
                game.Run("tap backButton", "wait 1");
                Assert.Equal(new[] { "PlayState", "MainMenuState" }, game.Stack);
                // The rebuilt menu shows the upgrade count set on the cheat screen.
                Assert.Contains("upgradeNumber \"1\"", game.Run("screen"));
            }
        }
        finally
        {
            DNConstants.PERMANENT_HIGH_GRAVITY = gravity;
            DNConstants.FORBID_TETRIS_SHAPES = tetris;
            DNConstants.SPECIAL_SHAPES_PERCENTAGE = share;
        }
    }

    [Fact]
    public void StorePaymentGrantsEachStarsPackItsAmountRefreshesTheLabelAndUnknownIdsGrantNothing()
    {
        using (GameSession game = Player())
        {
            Push<CoinsShopState>("coinsshopstate");
            game.Run("tap button1", "tap button2", "tap button3", "tap button4");
            // The amount each pack must grant, in the order the four buttons were tapped. Asked
            // returns the ids in that same order.
            int[] grants = { 300, 1100, 1800, 4000 };
            string[] packs = Asked(game);
            for (int i = 0; i < 4; i++)
            {
                int coins = game.Saved.GetCoins();
                // A completed purchase credits stars at once, without a restart, and the screen's
                // coins label follows.
                VoodooSauce.TestCompletePurchase(packs[i]);
                Assert.Equal(coins + grants[i], game.Saved.GetCoins());
                Assert.Contains("coins \"" + game.Saved.GetCoins() + "\"", game.Run("screen"));
            }
            int total = game.Saved.GetCoins();
            // An id the game never asked for changes neither the coins nor premium.
            VoodooSauce.TestCompletePurchase("unknown.pack");
            Assert.Equal(total, game.Saved.GetCoins());
            Assert.False(VoodooSauce.IsPremium());
        }
    }

    [Fact]
    public void ArBestScoreIsKeptApartFromTheNormalBestAndOnlyRaisedByAHigherArScore()
    {
        using (GameSession game = InAr())
        {
            // Sets a normal best of 50 before the AR round.
            game.Saved.OnEndGame(50);
            // The faded leave button takes no tap while the lost tower rises, so the score counts.
            game.Run("drag 0 0 0 0", "wait 2.5", "drag 0 0 500 0", "wait 0.3", "tap buttonLeaveAR", "wait 4", "tap 0 0", "wait 1", "drag 0 0 500 0", "wait 4");
            Assert.Contains("bestScoreLabel \"1\"", game.Run("screen"));
            // After the restart, the AR best stays 1 and the normal best stays 50: neither value
            // overwrites the other.
            game.Start();
            Assert.Equal(1, game.Saved.GetBestScoreAR());
            Assert.Equal(50, game.Saved.GetBestScore());
        }
    }

    [Fact]
    public void SoundSettingIsSavedAndAppliedOnTheNextStart()
    {
        using (GameSession game = Player())
        {
            // Sound is turned off, then the game restarts; the sound manager must start muted from
            // the saved setting.
            game.Run("tap buttonOptions", "wait 1", "tap buttonSound");
            game.Start();
            Assert.False(DNSoundManager.GetInstance().IsSoundEnabled());
            // Turned back on and restarted, sound must start enabled.
            game.Run("tap buttonOptions", "wait 1", "tap buttonSound");
            game.Start();
            Assert.True(DNSoundManager.GetInstance().IsSoundEnabled());
        }
    }
}
