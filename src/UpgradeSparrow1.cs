/*
 * Upgrade that plays the first sparrow animation and spawns those sparrows through PlayState.
 */
using UnityEngine;

public class UpgradeSparrow1 : IUpgrade
{
    public void ShowApplyAnimation()
    {
        PlayState.GetInstance().ShowSparrowsUpgrade1();
    }

    public void Apply()
    {
        PlayState.GetInstance().SpawnSparrows1();
    }

    /// <summary>
    /// Night mode needs no update.
    /// </summary>
    public void OnChangeNightMode(bool night)
    {

    }
}
