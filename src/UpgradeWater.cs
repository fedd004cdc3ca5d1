/*
 * Upgrade that adds water through PlayState; both the animation and the apply step create it.
 */
using UnityEngine;

public class UpgradeWater : IUpgrade
{
    public void ShowApplyAnimation()
    {
        // The water is created before its upgrade animation is shown.
        PlayState.GetInstance().CreateWater();
        PlayState.GetInstance().ShowWaterUpgrade();
    }

    public void Apply()
    {
        PlayState.GetInstance().CreateWater();
    }

    public void OnChangeNightMode(bool night)
    {

    }
}
