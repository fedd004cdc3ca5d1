/// <summary>
/// Base IUpdatable with no-op hooks: UpdateLogic counts liveTime, KillObject sets a flag that
/// IsDead reports, and subclasses override only the hooks they need.
/// </summary>
public class EmptyUpdatable : IUpdatable
{
    private bool killed = false;
    protected float liveTime;
    public virtual void UpdateLogic(float dt)
    {
        liveTime += dt;
        return;
    }

    public virtual void ForceUpdate(float dt)
    {
        return;
    }

    public virtual void LateUpdateLogic(float dt)
    {
        return;
    }

    public void KillObject()
    {
        killed = true;
    }

    public bool IsDead()
    {
        return killed;
    }

    public virtual void OnDead()
    {
    }

    public virtual void Init()
    {
    }
}
