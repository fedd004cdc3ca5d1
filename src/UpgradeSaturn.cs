/*
 * Upgrade that plays the Saturn animation and spawns Saturn through PlayState.
 */
using UnityEngine;

public class UpgradeSaturn : IUpgrade
{
    public void ShowApplyAnimation()
    {
        PlayState.GetInstance().ShowSaturnUpgrade();
    }

    public void Apply()
    {
        PlayState.GetInstance().SpawnSaturn();
    }

    /// <summary>
    /// Night mode needs no update.
    /// </summary>
    public void OnChangeNightMode(bool night)
    {

    }
}
