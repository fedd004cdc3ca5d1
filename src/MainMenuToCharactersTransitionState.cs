/// <summary>
/// To the character list, from the main menu or back from the stars shop: the game camera scrolls
/// up to the sky, and under the shade every state above the play state is replaced by the list.
/// </summary>
public class MainMenuToCharactersTransitionState : DNGameState
{
    public override void Init()
    {
        PlayState.GetInstance().ScrollGameCameraUp();
        ShadeOutState.ShadeIn(this, () =>
        {
            while (DNStateManager.GetInstance().GetStatesCount() > 1)
            {
                DNStateManager.GetInstance().PopState();
            }
            DNStateManager.GetInstance().PushState(States.SELECT_CHARACTER_STATE);
        });
    }
}
