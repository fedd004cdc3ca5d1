/*
 * Upgrade that switches the pedestal to the id given at construction, animating first and then
 * applying it through PlayState.
 */
using UnityEngine;

public class UpgradePedestal : IUpgrade
{
    /// <summary>
    /// The same id goes to both ShowChangePedestalAnimation and SetPedestalID.
    /// </summary>
    private int id;

    public UpgradePedestal(int id)
    {
        this.id = id;
    }

    public void ShowApplyAnimation()
    {
        PlayState.GetInstance().ShowChangePedestalAnimation(id);
    }

    public void Apply()
    {
        PlayState.GetInstance().SetPedestalID(id);
    }

    /// <summary>
    /// Night mode needs no update.
    /// </summary>
    public void OnChangeNightMode(bool night)
    {

    }
}
