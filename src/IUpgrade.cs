/// <summary>
/// One purchasable scenery upgrade: the reveal when bought, the set-up on every new play state,
/// and the redraw on a day/night switch.
/// </summary>
public interface IUpgrade
{
    void ShowApplyAnimation();
    void Apply();
    void OnChangeNightMode(bool night);
}
