/*
 * Upgrade that plays the second sparrow animation and spawns those sparrows through PlayState.
 */
using UnityEngine;

public class UpgradeSparrow2 : IUpgrade
{
    public void ShowApplyAnimation()
    {
        PlayState.GetInstance().ShowSparrowsUpgrade2();
    }

    public void Apply()
    {
        PlayState.GetInstance().SpawnSparrows2();
    }

    /// <summary>
    /// Night mode needs no update.
    /// </summary>
    public void OnChangeNightMode(bool night)
    {

    }
}
