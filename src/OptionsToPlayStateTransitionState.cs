/// <summary>
/// Replays the tutorial from the options: under the shade the play scene is rebuilt and a run
/// starts at once, which shows the tutorial since it was asked for again.
/// </summary>
public class OptionsToPlayStateTransitionState : DNGameState
{
    public override void Init()
    {
        ShadeOutState.ShadeIn(this, () =>
        {
            DNStateManager.GetInstance().ChangeState(States.PLAY_STATE);
            PlayState.GetInstance().RunGame();
        });
    }
}
