// Stand-in for the ad bridge (AdSDK): banners and interstitials only print; a rewarded video counts
// as watched and the bridge reports back by object name, as a native plugin does.
using UnityEngine;

public static class AdSDK
{
    public static void ShowBanner()
    {
        Debug.Log("[AdSDK] banner");
    }

    public static void showInter()
    {
        Debug.Log("[AdSDK] interstitial");
    }

    public static bool IsShowAdButton()
    {
        return true;
    }

    public static void showdVideo(string gameObjectName)
    {
        Debug.Log("[AdSDK] rewarded video watched for " + gameObjectName);
        GameObject.Find(gameObjectName).SendMessage("videoCallBack");
    }
}
