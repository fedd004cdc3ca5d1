/*
 * Base for achievements: holds a name and a completed flag that only turns true. Subclasses decide
 * in ReportAchievementAction when to call Complete.
 */
using UnityEngine;

abstract public class AchievementBase {
	protected string name;
	private bool completed = false;

	public string GetName(){
		return name;
	}

	public void Complete(){
		completed = true;
	}

	public bool IsCompleted(){
		return completed;
	}

	virtual public void ReportAchievementAction(AchievementActions action_name, int data = 0)
	{
		
	}

}
