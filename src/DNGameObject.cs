using UnityEngine;

/// <summary>
/// MonoBehaviour flavour of EmptyUpdatable: counts its age; dead once KillObject is called or the
/// component is destroyed.
/// </summary>
public class DNGameObject : MonoBehaviour, IUpdatable
{
    private bool killed = false;
    protected float liveTime;

    public virtual void Init()
    {
    }

    public virtual void UpdateLogic(float dt)
    {
        liveTime += dt;
    }

    public virtual void ForceUpdate(float dt)
    {
    }

    public virtual void LateUpdateLogic(float dt)
    {
    }

    public void KillObject()
    {
        killed = true;
    }

    public bool IsDead()
    {
        // A destroyed component compares equal to null; DNGameState's own null check does not
        // see that through the interface.
        return killed || this == null;
    }

    public virtual void OnDead()
    {
    }
}
