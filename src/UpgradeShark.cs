/*
 * Upgrade that plays the shark animation and spawns the shark through PlayState.
 */
using UnityEngine;

public class UpgradeShark : IUpgrade
{
    public void ShowApplyAnimation()
    {
        PlayState.GetInstance().ShowSharkUpgrade();
    }

    public void Apply()
    {
        PlayState.GetInstance().SpawnShark();
    }

    /// <summary>
    /// Night mode needs no update.
    /// </summary>
    public void OnChangeNightMode(bool night)
    {

    }
}
