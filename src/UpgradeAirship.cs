/*
 * Upgrade that plays the airship animation and spawns the airship through PlayState.
 */
using UnityEngine;

public class UpgradeAirship : IUpgrade
{
    public void ShowApplyAnimation()
    {
        PlayState.GetInstance().ShowAirshipUpgrade();
    }

    public void Apply()
    {
        PlayState.GetInstance().SpawnAirship();
    }

    /// <summary>
    /// Night mode needs no update.
    /// </summary>
    public void OnChangeNightMode(bool night)
    {

    }
}
