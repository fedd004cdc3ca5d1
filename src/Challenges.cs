/// <summary>
/// The challenge catalogue, built anew at each use so a run never shares challenge counters.
/// Completion is stored by index, so the order must stay. Three groups of 12, as the grid colours
/// and gaps step every 12, with goals at 500, 750 and 1000 units (scores 20, 30 and 40).
/// </summary>
public class Challenges
{
    public ChallengeBase[] all = Catalogue();
    // Special challenges are the same levels played with the special shapes (PlayState swaps them
    // in by type); the grid shows all.Length buttons for either type.
    public ChallengeBase[] special = Catalogue();

    private static ChallengeBase[] Catalogue()
    {
        // The wind and random rotation cohorts get those levels in place of plain ones.
        bool wind = DNConstants.AB_CHALLENGE_WIND;
        bool random_rotated = DNConstants.AB_CHALLENGE_RANDOM_ROTATED;
        return new ChallengeBase[]
        {
            new ChallengeReachGoal(500),
            new ChallengeReachGoalBig(500),
            new ChallengeReachGoalLowGravity(500),
            new ChallengeReachGoalSmall(500),
            new ChallengeReachGoalRebound(500),
            new ChallengePerfectLandings(3, 500),
            new ChallengeReachGoalSlick(500),
            new ChallengeReachGoalLimitedFigures(500, 10),
            new ChallengeReachGoalHighGravity(500),
            wind ? new ChallengeReachGoalWind(500) : new ChallengeReachGoal(500),
            new ChallengeReachGoalRock(500, 10),
            random_rotated ? new ChallengeReachGoalRandomRotation(500) : new ChallengeReachGoal(500),

            new ChallengeReachGoalBig(750),
            new ChallengeReachGoalRotate(750),
            new ChallengeReachGoalLowGravity(750),
            new ChallengeReachGoalNoTimeToAim(750),
            new ChallengePerfectLandings(5, 750),
            new ChallengeReachGoalSuperRebound(750),
            new ChallengeReachGoalLimitedFigures(750, 12),
            new ChallengeReachGoalSmall(750),
            wind ? new ChallengeReachGoalWind(750) : new ChallengeReachGoal(750),
            new ChallengeReachGoalRock(750, 15),
            new ChallengePerfectLandingsRock(3, 750),
            random_rotated ? new ChallengeReachGoalRandomRotation(750) : new ChallengeReachGoal(750),

            new ChallengeReachGoalSlick(1000),
            new ChallengeReachGoalRotate(1000),
            new ChallengeReachGoalHighGravity(1000),
            new ChallengeReachGoalNoTimeToAim(1000),
            new ChallengePerfectLandings(8, 1000),
            new ChallengeReachGoalSuperRebound(1000),
            new ChallengeReachGoalLimitedFigures(1000, 15),
            new ChallengeReachGoalRockRebound(1000, 10),
            wind ? new ChallengeReachGoalWind(1000) : new ChallengeReachGoal(1000),
            new ChallengeReachGoalRock(1000, 20),
            new ChallengePerfectLandingsRock(5, 1000),
            random_rotated ? new ChallengeReachGoalRandomRotation(1000) : new ChallengeReachGoal(1000),
        };
    }
}
