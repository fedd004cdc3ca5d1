/*
 * Singleton wrapper for ads. Banner and end-of-game calls only log. The interstitial goes to the
 * ad SDK unless DNConstants.DEBUG_MODE is set. Rewarded video runs its callbacks straight away and
 * clears the stored pair so each runs at most once.
 */
using UnityEngine;
using System;

public class AdsManger{
	static AdsManger g_instance = null;
	Action onSuccess = null;
	Action onFail = null;

	public static AdsManger GetInstance()
	{
		if(g_instance == null)
		{
			g_instance = new AdsManger();
		}
		
		return g_instance;
	}
	
	public bool CanShowRewardedVideoAds(){
        Debug.Log("判断是否展示视频");
        return Application.platform == RuntimePlatform.WindowsEditor || true;
	}
		
	public void OnEndGameplay()
	{
        Debug.Log("游戏结束展示插屏");
    }
	
	public void HideBanner(){
        Debug.Log("隐藏banner");
    }
	
	public void ShowBanner(){
        Debug.Log("展示banner");
    }

	public void ShowInterstitial(){
        if (!DNConstants.DEBUG_MODE)
        {
            VoodooSauce.ShowInterstitial(() =>
            {
            });
        }
    }
	
	/// <summary>
	/// In the Windows editor only on_success runs. Elsewhere on_success runs if given, and on_fail
	/// runs only when on_success is null. Both stored callbacks end up cleared.
	/// </summary>
	public void ShowRewardedVideo(Action on_success, Action on_fail)
	{
        Debug.Log("展示视频");
        
        if (Application.platform == RuntimePlatform.WindowsEditor)
        {
            if (on_success != null)
            {
                on_success();
            }
            onSuccess = null;
            onFail = null;
            return;
        }

        onSuccess = on_success;
        onFail = on_fail;

        if (onSuccess != null)
        {
            onSuccess();
            onSuccess = null;
            onFail = null;
        }
        else
        {
            if (onFail != null)
            {
                onFail();
                onSuccess = null;
                onFail = null;
            }
        }
    }
	
    /// <summary>
    /// Routes a result to the stored success or failure callback, then clears both so a second
    /// result does nothing.
    /// </summary>
    void OnRewardedVideoFinished(bool result)
    {
        if (result)
        {
            if (onSuccess != null)
            {
                onSuccess();
                onSuccess = null;
                onFail = null;
            }
        }
        else
        {
            if (onFail != null)
            {
                onFail();
                onSuccess = null;
                onFail = null;
            }
        }
    }	
}
