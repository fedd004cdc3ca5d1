/*
 * Upgrade that plays the fog animation and spawns the fog through PlayState.
 */
using UnityEngine;

public class UpgradeFog : IUpgrade
{
    public void ShowApplyAnimation()
    {
        PlayState.GetInstance().ShowFogUpgrade();
    }

    public void Apply()
    {
        PlayState.GetInstance().SpawnFog();
    }

    /// <summary>
    /// Night mode needs no update.
    /// </summary>
    public void OnChangeNightMode(bool night)
    {

    }
}
