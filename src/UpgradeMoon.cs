/*
 * Upgrade that plays the moon animation and spawns the moon through PlayState.
 */
using UnityEngine;

public class UpgradeMoon : IUpgrade
{
    public void ShowApplyAnimation()
    {
        PlayState.GetInstance().ShowMoonUpgrade();
    }

    public void Apply()
    {
        PlayState.GetInstance().SpawnMoon();
    }

    /// <summary>
    /// Night mode needs no update.
    /// </summary>
    public void OnChangeNightMode(bool night)
    {

    }
}
