/*
 * Completes once a REPORT_SCORE action carries a value at or above the score given to the
 * constructor; other actions are ignored.
 */
using UnityEngine;

class AchievementScore : AchievementBase{

	int score;

	public AchievementScore(string name, int score){
		this.score = score;
		this.name = name;
	}

	override public void ReportAchievementAction(AchievementActions action_name, int data = 0){
		if(action_name == AchievementActions.REPORT_SCORE && data >= score){
			Complete();
		}
	}
}
