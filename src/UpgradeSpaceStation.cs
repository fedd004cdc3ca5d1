/*
 * Upgrade that plays the space station animation and spawns the station through PlayState.
 */
using UnityEngine;

public class UpgradeSpaceStation : IUpgrade
{
    public void ShowApplyAnimation()
    {
        PlayState.GetInstance().ShowSpaceStationUpgrade();
    }

    public void Apply()
    {
        PlayState.GetInstance().SpawnSpaceStation();
    }

    /// <summary>
    /// Night mode needs no update.
    /// </summary>
    public void OnChangeNightMode(bool night)
    {

    }
}
