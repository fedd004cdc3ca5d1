/*
 * Upgrade for the third lighthouse: shows its animation and spawns it through PlayState.
 */
using UnityEngine;

public class UpgradeLighthouse3 : IUpgrade
{
    public void ShowApplyAnimation()
    {
        PlayState.GetInstance().ShowLighthouseUpgrade3();
    }

    public void Apply()
    {
        PlayState.GetInstance().SpawnLighthouse3();
    }

    /// <summary>
    /// On a night mode change, the lighthouse is spawned again rather than updated.
    /// </summary>
    public void OnChangeNightMode(bool night)
    {
        PlayState.GetInstance().SpawnLighthouse3();
    }
}
