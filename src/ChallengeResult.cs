/// <summary>
/// Outcome of a challenge run; none, the first value, is the default.
/// </summary>
public enum ChallengeResult
{
    none,
    completed,
    failed
}
