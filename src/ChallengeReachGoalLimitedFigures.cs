/*
 * A reach-goal challenge with a cap on figures. Each shapeSleep report uses one from the limit,
 * and any call that leaves it below zero reports failure; with a limit of 3, the fourth sleep
 * returns failed. Reaching the goal completes it.
 */
using UnityEngine;

public class ChallengeReachGoalLimitedFigures : ChallengeBase
{
	private float goalHeight;

	private int limit;

	public ChallengeReachGoalLimitedFigures(float goal, int limit)
	{
		goalHeight = goal;
		this.limit = limit;
		descriptionText = string.Concat(DNStringManager.GetInstance().GetString("CHALLENGE_REACH_GOAL").Replace("%", PlayState.HeightToScore(goal).ToString()), "\n", DNStringManager.GetInstance().GetString("CHALLENGE_CONDITION_FIGURES_LIMITED").Replace("%", limit.ToString()));
	}

	public override ChallengeResult ReportAction(ChallengeAction action, int data)
	{
		if (action == ChallengeAction.shapeSleep)
		{
			limit--;
			if (limit < 0)
			{
				return ChallengeResult.failed;
			}
		}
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

	public override void Resurrect()
	{
		// Resurrection always resets the allowance to three more figures, whatever the starting
		// limit was.
		limit = 3;
	}
}
