/*
 * A perfect-landings challenge played under the rock condition. OnRun sets the goal height and
 * then rocks at a fixed strength of 10, and IsUnstableFigures reports true. Landings are judged
 * when the goal is reached: 3 of 5 fails, and 5 or more completes. The description appends the
 * rock condition line.
 */
using UnityEngine;

public class ChallengePerfectLandingsRock : ChallengeBase
{
	private int goal;
	private int value;
	private float height;

	public ChallengePerfectLandingsRock(int goal, float height)
	{
		this.goal = goal;
		this.height = height;
		descriptionText = string.Concat(DNStringManager.GetInstance().GetString("CHALLENGE_REACH_GOAL").Replace("%", PlayState.HeightToScore(height).ToString()), "\n", DNStringManager.GetInstance().GetString("CHALLENGE_PERFECT_LANDINGS").Replace("%", goal.ToString()), "\n", DNStringManager.GetInstance().GetString("CHALLENGE_CONDITION_ROCK"));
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
		return true;
	}

	public override void OnRun(PlayState play_state)
	{
		play_state.SetGoalHeight(height);
		play_state.Rock(10f);
	}

	public override string GetProgressString()
	{
		return value + "/" + goal;
	}
}
