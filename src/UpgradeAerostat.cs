/*
 * Upgrade that plays the aerostat animation and spawns the aerostat through PlayState.
 */
using UnityEngine;

public class UpgradeAerostat : IUpgrade
{
    public void ShowApplyAnimation()
    {
        PlayState.GetInstance().ShowAerostatUpgrade();
    }

    public void Apply()
    {
        PlayState.GetInstance().SpawnAerostat();
    }

    /// <summary>
    /// Night mode needs no update.
    /// </summary>
    public void OnChangeNightMode(bool night)
    {

    }
}
