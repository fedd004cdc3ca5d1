/*
 * Counts perfect landings during a run and gives a verdict only when the goal height is reached.
 * It completes if at least goal landings were counted and fails otherwise. The description joins
 * the reach-goal line and the landing-count line, with "%" replaced first by the score for the
 * height and then by the goal.
 */
using UnityEngine;

public class ChallengePerfectLandings : ChallengeBase
{
	private int goal;
	private int value;
	private float height;

	public ChallengePerfectLandings(int goal, float height)
	{
		this.goal = goal;
		this.height = height;
		descriptionText = string.Concat(DNStringManager.GetInstance().GetString("CHALLENGE_REACH_GOAL").Replace("%", PlayState.HeightToScore(height).ToString()), "\n", DNStringManager.GetInstance().GetString("CHALLENGE_PERFECT_LANDINGS").Replace("%", goal.ToString()));
	}

	public override ChallengeResult ReportAction(ChallengeAction action, int data)
	{
		if (action == ChallengeAction.perfectLanding)
		{
			value++;
		}
		if (action == ChallengeAction.goalReached)
		{
			if (value >= goal)
			{
				return ChallengeResult.completed;
			}
			return ChallengeResult.failed;
		}
		return ChallengeResult.none;
	}

	public override bool IsUnstableFigures()
	{
		return false;
	}

	public override void OnRun(PlayState play_state)
	{
		play_state.SetGoalHeight(height);
	}

	public override string GetProgressString()
	{
		// Progress reads as count over goal, for example 2/5.
		return value + "/" + goal;
	}
}
