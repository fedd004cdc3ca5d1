/*
 * Lazily created singleton over Unity's Social API. Init authenticates the local user except on
 * Android. Score reports and the leaderboard UI go out only on supported platforms, and every
 * exception is caught and logged. Achievement actions are forwarded to the list for the current
 * platform.
 */
using UnityEngine;
using System.Collections.Generic;

public class AchievementsManager {
	static AchievementsManager g_instance = null;
	List<AchievementBase> allAchievementsIOS = new List<AchievementBase>();
	List<AchievementBase> allAchievementsAndroid = new List<AchievementBase>();

	public static AchievementsManager GetInstance()
	{
		if(g_instance == null)
		{
			g_instance = new AchievementsManager();
		}
		
		return g_instance;
	}

	public void Init()
	{
		// On Android the method returns before authenticating, so Social is never asked to sign in
		// there.
		if(Application.platform == RuntimePlatform.Android){
			return;
		}
		
		try{
			Social.localUser.Authenticate(OnAuthenticate);
		}catch(System.Exception e)
		{
			Debug.Log("exception during initilialization: "+e.Message);
		}
	}

	private void OnAuthenticate(bool success)
	{
		if(success){
		}
	}

	void ReportAchievement(string name){
	}

	public void ReportScoreAR(int score){
		try{
			// Only iPhone builds send scores. Android takes an empty branch and any other platform
			// does nothing. The AR mode uses its own leaderboard id.
			if(Application.platform == RuntimePlatform.IPhonePlayer){
				Social.ReportScore(score, "com.garlarix.perfecttower.bestscorear", null);
			}else if(Application.platform == RuntimePlatform.Android){
			}
		}catch(System.Exception e)
		{
			Debug.Log(e.Message);
		}
	}

	public void ReportScore(int score){
		try{
			if(Application.platform == RuntimePlatform.IPhonePlayer){
				Social.ReportScore(score, "com.garlarix.perfecttower.bestscore", null);
			}else if(Application.platform == RuntimePlatform.Android){
			}
		}catch(System.Exception e)
		{
			Debug.Log(e.Message);
		}
	}

	public void ShowLeaderboardsUI(){
		try{
			// Skipped on Windows players and Android; every other platform opens the Social
			// leaderboard UI.
			if(Application.platform != RuntimePlatform.WindowsPlayer && Application.platform != RuntimePlatform.Android){
				Social.ShowLeaderboardUI();
			}
		}catch(System.Exception e){
			Debug.Log(e.Message);
		}
	}

	public void ShowAchievementsUI(){
	}

	/// <summary>
	/// Other platforms get an empty list, so nothing happens. Incomplete achievements get the
	/// action first, then every completed one is passed to ReportAchievement on each call,
	/// including ones completed earlier.
	/// </summary>
	public void ReportAchievementAction(AchievementActions action, int data){
		List<AchievementBase> allAchievements = new List<AchievementBase>();
		if(Application.platform == RuntimePlatform.IPhonePlayer){
			allAchievements = allAchievementsIOS;
		}else if(Application.platform == RuntimePlatform.Android){
			allAchievements = allAchievementsAndroid;
		}
		
		for(int i = 0; i < allAchievements.Count; i++)
		{
			AchievementBase ach = allAchievements[i];
			
			if(!ach.IsCompleted())
			{
				ach.ReportAchievementAction(action, data);
			}
			
			if(ach.IsCompleted())
			{
				ReportAchievement(ach.GetName());
			}
		}
	}
}
