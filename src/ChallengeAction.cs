/// <summary>
/// Events PlayState reports to the running challenge.
/// </summary>
public enum ChallengeAction
{
    goalReached,
    perfectLanding,
    shapeSleep
}
