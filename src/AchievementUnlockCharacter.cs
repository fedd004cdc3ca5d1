/*
 * Completes once an UNLOCK_CHARACTER action reports a count at or above the constructor's count,
 * for example data 5 against count 3.
 */
using UnityEngine;

public class AchievementUnlockCharacter : AchievementBase{
	
	int count;
	
	public AchievementUnlockCharacter(string name, int count){
		this.count = count;
		this.name = name;
	}
	
	override public void ReportAchievementAction(AchievementActions action_name, int data = 0){
		if(action_name == AchievementActions.UNLOCK_CHARACTER && data >= count){
			Complete();
		}
	}
}
