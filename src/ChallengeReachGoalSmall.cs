/*
 * A reach-goal challenge played in small-shapes mode. OnRun sets the goal height and then switches
 * the play state to small shapes. Reaching the goal completes it, and it never reports failure
 * itself. The description adds the small-shapes condition line.
 */
using UnityEngine;

public class ChallengeReachGoalSmall : ChallengeBase
{
	private float goalHeight;

	public ChallengeReachGoalSmall(float goal)
	{
		goalHeight = goal;
		descriptionText = string.Concat(DNStringManager.GetInstance().GetString("CHALLENGE_REACH_GOAL").Replace("%", PlayState.HeightToScore(goal).ToString()), "\n", DNStringManager.GetInstance().GetString("CHALLENGE_CONDITION_SMALL"));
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
		play_state.SetSmallShapesMode();
	}
}
