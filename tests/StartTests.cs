using UnityEngine;
using Xunit;

/// <summary>The start to the main menu and the state stack's input dispatch.</summary>
public class StartTests
{
    [Fact]
    public void FirstStartOpensTheDailyRewardOverTheMenuAndThePlayScene()
    {
        using (GameSession game = new GameSession())
        {
            Assert.Equal(new[] { "PlayState", "MainMenuState", "DailyRewardState" }, game.Stack);
            // Ok and back in one frame close it once.
            game.Run("wait 1");
            game.TapWithBack("buttonOk", true);
            game.Run("wait 1");
            Assert.Equal(new[] { "PlayState", "MainMenuState" }, game.Stack);
            Assert.Contains("tapToStartLabel \"Tap to start\"", game.Run("screen"));
        }
    }

    [Fact]
    public void TapsAndTheBackKeyReachOnlyTheTopStateAndAButtonFiresOnlyWhenReleasedOnIt()
    {
        using (GameSession game = new GameSession().PastDailyReward())
        {
            game.Saved.OnEndGame(0);
            game.Saved.SetUpgradesPurchased(1);
            game.Start();
            game.Run("wait 1");

            // Pressed on the characters button and released away from it: nothing opens.
            game.Run("drag 270 -260 270 300", "wait 2");
            Assert.Equal(new[] { "PlayState", "MainMenuState" }, game.Stack);

            // With the options on top, a tap where the challenges button lies only closes them.
            game.Run("tap buttonOptions", "wait 1");
            Assert.Equal("OptionsState", game.Top);
            game.Run("tap 0 -680", "wait 2");
            Assert.Equal(new[] { "PlayState", "MainMenuState" }, game.Stack);

            // Back closes the top screen only, also with a tap that closes it in the same frame;
            // on the menu itself it asks to quit.
            game.Run("tap buttonOptions", "wait 1", "back", "wait 2");
            Assert.Equal(new[] { "PlayState", "MainMenuState" }, game.Stack);
            game.Run("tap buttonOptions", "wait 1");
            game.TapWithBack("buttonOptions", false);
            game.Run("wait 2");
            Assert.Equal(new[] { "PlayState", "MainMenuState" }, game.Stack);
            game.Run("back", "wait 1");
            Assert.Equal("QuitState", game.Top);
            // The click sounds are played out and gone.
            Assert.DoesNotContain(Engine.FindAll<AudioSource>(), s => !s.isPlaying);
        }
    }
}
