/*
 * Upgrade that plays the second bird animation and spawns those birds through PlayState.
 */
using UnityEngine;

public class UpgradeBird2 : IUpgrade
{
    public void ShowApplyAnimation()
    {
        PlayState.GetInstance().ShowBird2Upgrade();
    }

    public void Apply()
    {
        PlayState.GetInstance().SpawnBirds2();
    }

    /// <summary>
    /// Night mode needs no update.
    /// </summary>
    public void OnChangeNightMode(bool night)
    {

    }
}
