/*
 * Holds the state every challenge shares: its number, daily flag, description text, and completed
 * and failed flags. Subclasses fill descriptionText, judge game events in ReportAction and set up
 * the run in OnRun. By default a challenge reports no result, allows resurrection and does nothing
 * when resurrected.
 */
using UnityEngine;

public abstract class ChallengeBase
{
	private int number;
	protected string descriptionText;
	private bool completed;
	private bool failed;
	private bool daily;

	public abstract bool IsUnstableFigures();

	public bool IsDaily()
	{
		return daily;
	}

	public int GetNumber()
	{
		return number;
	}

	public void SetNumber(int number, bool dayly)
	{
		this.number = number;
		daily = dayly;
	}

	public virtual ChallengeResult ReportAction(ChallengeAction action, int data)
	{
		return ChallengeResult.none;
	}

	public string GetDescription()
	{
		return descriptionText;
	}

	public virtual string GetProgressString()
	{
		return "no progress string";
	}

	public virtual void OnRun(PlayState play_state)
	{
	}

	public void Complete()
	{
		completed = true;
	}

	public bool IsCompleted()
	{
		return completed;
	}

	public void Fail()
	{
		failed = true;
	}

	public bool IsFailed()
	{
		return failed;
	}

	public void Unfail()
	{
		failed = false;
	}

	public virtual bool CanResurrect()
	{
		return true;
	}

	public virtual void Resurrect()
	{
	}
}
