/*
 * A reach-goal challenge played under low gravity. OnRun sets the goal height and then enables low
 * gravity on the play state. Reaching the goal completes it, and it never reports failure itself.
 * The description adds the low-gravity condition line.
 */
using UnityEngine;

public class ChallengeReachGoalLowGravity : ChallengeBase
{
	private float goalHeight;

	public ChallengeReachGoalLowGravity(float goal)
	{
		goalHeight = goal;
		descriptionText = string.Concat(DNStringManager.GetInstance().GetString("CHALLENGE_REACH_GOAL").Replace("%", PlayState.HeightToScore(goal).ToString()), "\n", DNStringManager.GetInstance().GetString("CHALLENGE_CONDITION_LOW_GRAVITY"));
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
		return false;
	}

	public override void OnRun(PlayState play_state)
	{
		play_state.SetGoalHeight(goalHeight);
		play_state.SetLowGravity();
	}
}
