/*
 * Upgrade for the second boat: shows its animation and spawns it through PlayState.
 */
using UnityEngine;

public class UpgradeBoat2 : IUpgrade
{
    public void ShowApplyAnimation()
    {
        PlayState.GetInstance().ShowBoatUpgrade2();
    }

    public void Apply()
    {
        PlayState.GetInstance().SpawnBoat2();
    }

    /// <summary>
    /// On a night mode change, the boat is spawned again rather than updated.
    /// </summary>
    public void OnChangeNightMode(bool night)
    {
        PlayState.GetInstance().SpawnBoat2();
    }
}
