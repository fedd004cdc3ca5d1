/*
 * Upgrade for the second lighthouse: shows its animation and spawns it through PlayState.
 */
using UnityEngine;

public class UpgradeLighthouse2 : IUpgrade
{
    public void ShowApplyAnimation()
    {
        PlayState.GetInstance().ShowLighthouseUpgrade2();
    }

    public void Apply()
    {
        PlayState.GetInstance().SpawnLighthouse2();
    }

    /// <summary>
    /// On a night mode change, the lighthouse is spawned again rather than updated.
    /// </summary>
    public void OnChangeNightMode(bool night)
    {
        PlayState.GetInstance().SpawnLighthouse2();
    }
}
