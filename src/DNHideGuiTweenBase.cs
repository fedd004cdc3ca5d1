using UnityEngine;

/// <summary>
/// Outro animation of a GUI element, run before its state pops.
/// </summary>
public abstract class DNHideGuiTweenBase : MonoBehaviour
{
    public abstract void Run();
}
