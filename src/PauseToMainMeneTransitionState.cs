/// <summary>
/// Leaving a run from the pause screen: the run is dropped and the menu comes back over a fresh
/// play scene, the same way as after a lost run.
/// </summary>
public class PauseToMainMeneTransitionState : LoseToMainMenuTransitionState
{
}
