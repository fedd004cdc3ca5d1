using Xunit;

public class StartTests
{
    [Fact]
    public void FirstStartOpensTheDailyRewardOverTheMenuAndThePlayScene()
    {
        using (GameSession game = new GameSession())
        {
            Assert.Equal(new[] { "PlayState", "MainMenuState", "DailyRewardState" }, game.Stack);
            game.PastDailyReward();
            Assert.Equal(new[] { "PlayState", "MainMenuState" }, game.Stack);
            Assert.Contains("tapToStartLabel \"Tap to start\"", game.Run("screen"));
        }
    }
}
