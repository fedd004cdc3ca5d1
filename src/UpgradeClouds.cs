/*
 * Upgrade that plays the cloud animation and creates the clouds through PlayState.
 */
using UnityEngine;

public class UpgradeClouds : IUpgrade
{
    public void ShowApplyAnimation()
    {
        PlayState.GetInstance().ShowCloudsUpgrade();
    }

    public void Apply()
    {
        PlayState.GetInstance().CreateClouds();
    }

    /// <summary>
    /// Night mode needs no update.
    /// </summary>
    public void OnChangeNightMode(bool night)
    {

    }
}
