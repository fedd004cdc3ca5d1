/*
 * Combines rocking and rebound in one reach-goal challenge, and IsUnstableFigures reports true.
 * OnRun sets the goal height, rocks at the strength given to the constructor, and then enables
 * rebound. Reaching the goal completes it, and nothing here fails it. The description lists the
 * rock line before the rebound line.
 */
using UnityEngine;

public class ChallengeReachGoalRockRebound : ChallengeBase
{
	private float goalHeight;
	private float rockValue;

	public ChallengeReachGoalRockRebound(float goal, float rock_value)
	{
		goalHeight = goal;
		rockValue = rock_value;
		descriptionText = string.Concat(DNStringManager.GetInstance().GetString("CHALLENGE_REACH_GOAL").Replace("%", PlayState.HeightToScore(goal).ToString()), "\n", DNStringManager.GetInstance().GetString("CHALLENGE_CONDITION_ROCK"), "\n", DNStringManager.GetInstance().GetString("CHALLENGE_CONDITION_REBOUND"));
	}

	public override ChallengeResult ReportAction(ChallengeAction action, int data)
	{
		if (action == ChallengeAction.goalReached)
		{
			return ChallengeResult.completed;
		}
		return ChallengeResult.none;
	}

	public override bool IsUnstableFigures()
	{
		return true;
	}

	public override void OnRun(PlayState play_state)
	{
		play_state.SetGoalHeight(goalHeight);
		play_state.Rock(rockValue);
		play_state.SetRebound();
	}
}
