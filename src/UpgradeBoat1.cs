/*
 * Upgrade for the first boat: shows its animation and spawns it through PlayState.
 */
using UnityEngine;

public class UpgradeBoat1 : IUpgrade
{
    public void ShowApplyAnimation()
    {
        PlayState.GetInstance().ShowBoatUpgrade1();
    }

    public void Apply()
    {
        PlayState.GetInstance().SpawnBoat1();
    }

    /// <summary>
    /// On a night mode change, the boat is updated through UpdateBoat1 rather than spawned again.
    /// </summary>
    public void OnChangeNightMode(bool night)
    {
        PlayState.GetInstance().UpdateBoat1();
    }
}
