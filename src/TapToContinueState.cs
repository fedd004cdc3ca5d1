using UnityEngine;

/// <summary>
/// Shown after an upgrade is revealed: a tap anywhere, or back, returns to the main menu over a
/// fresh play scene that carries the new upgrade.
/// </summary>
public class TapToContinueState : DNGameState
{
    public override bool OnMouseDown(Vector2 pos)
    {
        bool b = base.OnMouseDown(pos);
        if (!b)
        {
            OnAndroidBackTouch();
        }
        return b;
    }

    public override void OnAndroidBackTouch()
    {
        DNStateManager.GetInstance().PushState<LoseToMainMenuTransitionState>();
    }
}
