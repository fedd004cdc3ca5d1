/*
 * A reach-goal challenge with rotating figures, so IsUnstableFigures reports true. OnRun sets the
 * goal height and then calls SetRotatingFigures. Reaching the goal completes it, and it never
 * reports failure itself. The description adds the rotation condition line.
 */
using UnityEngine;

public class ChallengeReachGoalRotate : ChallengeBase
{
	private float goalHeight;

	public ChallengeReachGoalRotate(float goal)
	{
		goalHeight = goal;
		descriptionText = string.Concat(DNStringManager.GetInstance().GetString("CHALLENGE_REACH_GOAL").Replace("%", PlayState.HeightToScore(goal).ToString()), "\n", DNStringManager.GetInstance().GetString("CHALLENGE_CONDITION_ROTATION"));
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
		play_state.SetRotatingFigures();
	}
}
