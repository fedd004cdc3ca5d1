/*
 * Upgrade that plays the first bird animation and spawns those birds through PlayState.
 */
using UnityEngine;

public class UpgradeBird1 : IUpgrade
{
    public void ShowApplyAnimation()
    {
        PlayState.GetInstance().ShowBird1Upgrade();
    }

    public void Apply()
    {
        PlayState.GetInstance().SpawnBirds1();
    }

    /// <summary>
    /// Night mode needs no update.
    /// </summary>
    public void OnChangeNightMode(bool night)
    {

    }
}
