/// <summary>
/// An object ticked by DNGameState: Init when added, UpdateLogic while its state is on top,
/// ForceUpdate every frame, LateUpdateLogic after; once IsDead, OnDead runs and it is dropped.
/// </summary>
public interface IUpdatable
{
    void Init();
    void UpdateLogic(float dt);
    void ForceUpdate(float dt);
    void LateUpdateLogic(float dt);
    bool IsDead();
    void OnDead();
}
