/// <summary>
/// Kinds of progress GameData reports to the achievements manager.
/// </summary>
public enum AchievementActions
{
    REPORT_SCORE,
    UNLOCK_CHARACTER
}
