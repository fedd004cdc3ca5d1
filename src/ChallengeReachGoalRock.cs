/*
 * A reach-goal challenge played with rocking at a strength given to the constructor, and
 * IsUnstableFigures reports true. OnRun sets the goal height and then passes rockValue to Rock.
 * Reaching the goal completes it, and nothing here fails it.
 */
using UnityEngine;

public class ChallengeReachGoalRock : ChallengeBase
{
	private float goalHeight;
	private float rockValue;

	public ChallengeReachGoalRock(float goal, float rock_value)
	{
		goalHeight = goal;
		rockValue = rock_value;
		descriptionText = string.Concat(DNStringManager.GetInstance().GetString("CHALLENGE_REACH_GOAL").Replace("%", PlayState.HeightToScore(goal).ToString()), "\n", DNStringManager.GetInstance().GetString("CHALLENGE_CONDITION_ROCK"));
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
	}
}
