using UnityEngine;

/// <summary>
/// Shown after an upgrade is revealed: a tap anywhere, or back, returns to the main menu over a
/// fresh play scene that carries the new upgrade.
/// </summary>
public class TapToContinueState : DNGameState
{
    public override bool OnMouseDown(Vector2 pos)
    {
        bool handled = base.OnMouseDown(pos);
        if (!handled)
        {
            OnAndroidBackTouch();
        }
        return handled;
    }

    public override void OnAndroidBackTouch()
    {
        DNStateManager.GetInstance().PushState<LoseToMainMenuTransitionState>();
    }
}
