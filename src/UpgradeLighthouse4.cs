/*
 * Upgrade for the fourth lighthouse: shows its animation and spawns it through PlayState.
 */
using UnityEngine;

public class UpgradeLighthouse4 : IUpgrade
{
    public void ShowApplyAnimation()
    {
        PlayState.GetInstance().ShowLighthouseUpgrade4();
    }

    public void Apply()
    {
        PlayState.GetInstance().SpawnLighthouse4();
    }

    /// <summary>
    /// On a night mode change, the lighthouse is spawned again rather than updated.
    /// </summary>
    public void OnChangeNightMode(bool night)
    {
        PlayState.GetInstance().SpawnLighthouse4();
    }
}
