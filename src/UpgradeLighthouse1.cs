/*
 * Upgrade for the first lighthouse: shows its animation and spawns it through PlayState.
 */
using UnityEngine;

public class UpgradeLighthouse1 : IUpgrade
{
    public void ShowApplyAnimation()
    {
        PlayState.GetInstance().ShowLighthouseUpgrade1();
    }

    public void Apply()
    {
        PlayState.GetInstance().SpawnLighthouse1();
    }

    /// <summary>
    /// On a night mode change, the lighthouse is updated through UpdateLightHouse1 rather than
    /// spawned again.
    /// </summary>
    public void OnChangeNightMode(bool night)
    {
        PlayState.GetInstance().UpdateLightHouse1();
    }
}
