using UnityEngine;

/// <summary>
/// Intro animation of a GUI element: Run when its state is pushed, Complete to jump to the end.
/// </summary>
public abstract class DNShowGuiTweenBase : MonoBehaviour
{
    public abstract void Run();

    public virtual void Complete()
    {
    }
}
