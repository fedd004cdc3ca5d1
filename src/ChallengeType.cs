/// <summary>
/// normal must stay first: SelectChallengeState.challengeType defaults to it.
/// </summary>
public enum ChallengeType
{
    normal,
    special
}
