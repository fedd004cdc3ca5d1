/// <summary>
/// Events PlayState reports towards the character unlock conditions.
/// </summary>
public enum CharacterChallengeAction
{
    startRound,
    perfectLand,
    nonPerfectLand,
    height
}
