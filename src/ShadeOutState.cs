using DG.Tweening;
using UnityEngine;

/// <summary>
/// A full-screen white shade over freshly built screens that fades out, then the state pops itself.
/// ShadeIn is the first half, used by the transition states: the shade fades in over the old
/// screens, the stack is changed under it, and a ShadeOutState fades it out over the new ones.
/// </summary>
public class ShadeOutState : DNGameState
{
    private const float SHADE_TIME = 0.25f;

    public override void Init()
    {
        CreateShade(1f).DOFade(0f, SHADE_TIME).SetEase(Ease.Linear);
        // The timer only ticks while this state is on top, so the pop removes this state.
        AddGameObject(new DNTimer(DNStateManager.GetInstance().PopState, SHADE_TIME, 1));
    }

    /// <summary>
    /// Call from the Init of the state on top. The change runs from that state's timer, so the
    /// setters called after PushState have run by then.
    /// </summary>
    public static void ShadeIn(DNGameState state, System.Action change)
    {
        CreateShade(0f).DOFade(1f, SHADE_TIME).SetEase(Ease.Linear);
        state.AddGameObject(new DNTimer(() =>
        {
            change();
            DNStateManager.GetInstance().PushState<ShadeOutState>();
        }, SHADE_TIME, 1));
    }

    /// <summary>
    /// The shade goes under the top state's root, so it is removed with that state.
    /// </summary>
    private static SpriteRenderer CreateShade(float alpha)
    {
        SpriteRenderer shade = DNUtils.CreateResource("white").GetComponent<SpriteRenderer>();
        Vector3 size = shade.sprite.bounds.size;
        shade.transform.localScale = new Vector3(1000f / size.x, DNConstants.SCREEN_HEIGHT / size.y, 1f);
        shade.transform.position = new Vector3(0, 0, -1f - DNStateManager.GetInstance().GetTopStateZ());
        shade.color = new Color(1, 1, 1, alpha);
        return shade;
    }
}
