/// <summary>
/// After a challenge run: under the shade the play scene is rebuilt, the camera scrolls up and the
/// challenge list comes back already in place; finishing the last daily challenge also brings the
/// daily reward over it.
/// </summary>
public class BackToChallengesTransitionState : DNGameState
{
    private bool dailyReward;

    public void SetData(bool win, int number, bool daily, bool allCompleted, ChallengeType type)
    {
        dailyReward = win && daily && allCompleted;
        SelectChallengeState.challengeType = type;
    }

    public override void Init()
    {
        ShadeOutState.ShadeIn(this, () =>
        {
            DNStateManager.GetInstance().ChangeState(States.PLAY_STATE);
            PlayState.GetInstance().ScrollGameCameraUp();
            DNStateManager.GetInstance().PushState(States.SELECT_CHALLENGE_STATE);
            SelectChallengeState.GetInstance().ComnpleteTweens();
            if (dailyReward)
            {
                DNStateManager.GetInstance().PushState(States.DAILY_CHALLENGE_REWARD_STATE);
            }
        });
    }
}
