/*
 * Upgrade that plays the fish animation and spawns the fish through PlayState.
 */
using UnityEngine;

public class UpgradeFish : IUpgrade
{
    public void ShowApplyAnimation()
    {
        PlayState.GetInstance().ShowFishUpgrade();
    }

    public void Apply()
    {
        PlayState.GetInstance().SpawnFish();
    }

    /// <summary>
    /// Night mode needs no update.
    /// </summary>
    public void OnChangeNightMode(bool night)
    {

    }
}
