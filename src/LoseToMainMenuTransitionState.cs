/// <summary>
/// Back to the main menu (after a run, or from a list or shop): under the shade the play scene is
/// rebuilt with a fresh tower and the menu on it, and the game camera drops back from the sky.
/// </summary>
public class LoseToMainMenuTransitionState : DNGameState
{
    public override void Init()
    {
        ShadeOutState.ShadeIn(this, () =>
        {
            DNStateManager.GetInstance().ChangeState(States.PLAY_STATE);
            PlayState.GetInstance().ScrollGameCameraDown();
            DNStateManager.GetInstance().PushState(States.MAIN_MENU_STATE);
        });
    }
}
