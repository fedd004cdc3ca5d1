/*
 * The simplest challenge: it completes when the goal height is reached, and nothing here makes it
 * fail. OnRun passes that height to the play state, and the description shows it converted to a
 * score.
 */
using UnityEngine;

public class ChallengeReachGoal : ChallengeBase
{
	private float goalHeight;

	public ChallengeReachGoal(float goal)
	{
		goalHeight = goal;
		descriptionText = DNStringManager.GetInstance().GetString("CHALLENGE_REACH_GOAL").Replace("%", PlayState.HeightToScore(goal).ToString());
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
	}
}
