/// <summary>
/// Starts the chosen challenge: under the shade the play scene is rebuilt, the game camera drops
/// back from the sky, and the challenge is set before the run starts (RunGame checks it).
/// </summary>
public class DescriptionToChallengeTransitionState : DNGameState
{
    private int number;
    private bool daily;
    private ChallengeType type;

    public void SetNumber(int number, bool daily, ChallengeType type)
    {
        this.number = number;
        this.daily = daily;
        this.type = type;
    }

    public override void Init()
    {
        ShadeOutState.ShadeIn(this, () =>
        {
            DNStateManager.GetInstance().ChangeState(States.PLAY_STATE);
            PlayState.GetInstance().ScrollGameCameraDown();
            PlayState.GetInstance().RunChallenge(number, daily, type);
            PlayState.GetInstance().RunGame();
        });
    }
}
