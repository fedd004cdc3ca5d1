/*
 * Runs a tutorial that loops a hand-and-shape swipe demonstration over the play field. Init tints
 * the shape for night or day, stretches a dark overlay over the area above the goal line, hides
 * the hand and shape, and starts the first loop through a DNTimer. Each loop resets positions,
 * queues all its tweens by delay, and then schedules the next loop. Taps are ignored for the first
 * 3 seconds of the state's life. After that, a tap in the upper half flashes the overlay, and a
 * tap in the lower half closes the tutorial and passes the tap to the state underneath.
 */
using DG.Tweening;
using UnityEngine;

public class TutorialAnimationState : DNGameState
{
    public SpriteRenderer hand;
    public SpriteRenderer shape;
    public SpriteRenderer shader;

    public override void Init()
    {
        base.Init();

        if (GameData.GetInstance().IsNightMode())
        {
            shape.color = Color.white;
        }
        else
        {
            // Subtracting the Color lowers every channel by 0.35, alpha included, but alpha is
            // zeroed below anyway.
            shape.color = PlayState.GetInstance().GetCurrentFigureColor() - new Color(0.35f, 0.35f, 0.35f);
        }


        // The scale is reset first so bounds.size gives the unscaled sprite size; otherwise the
        // division would compound the previous scale.
        shader.transform.localScale = Vector3.one;
        // Sizes the overlay to 1000 units wide and half the screen height tall.
        shader.transform.localScale = new Vector3(1000.0f / shader.bounds.size.x, DNConstants.SCREEN_HEIGHT / shader.bounds.size.y / 2.0f);
        // Centred a quarter screen above the goal line, the half-screen-tall overlay spans from
        // the goal line up to half a screen above it.
        shader.transform.localPosition = new Vector3(0.0f, DNConstants.SCREEN_HEIGHT / 4.0f + PlayState.GetInstance().goalLine.transform.localPosition.y, -0.3f);
        shader.color = new Color(0.0f, 0.0f, 0.0f, 0.0f);

        hand.color = new Color(hand.color.r, hand.color.g, hand.color.b, 0.0f);
        shape.color = new Color(shape.color.r, shape.color.g, shape.color.b, 0.0f);

        // Starts the demonstration through a DNTimer with 1.0f and 1, the same form each loop uses
        // to re-arm itself.
        AddGameObject(new DNTimer(ShowMoveLeftAnimation, 1.0f, 1));
    }

    /// <summary>
    /// One loop lasts about 4.2 s. The fade-in takes 0.2 s, and three 0.6 s swipes start at 0.6,
    /// 1.2 and 1.9 s, ending at 1.8 and 2.5 s, so moves on the same axis never overlap. The shape
    /// drops at 2.8 s, and both fade out from 3.9 s.
    /// </summary>
    private void ShowMoveLeftAnimation()
    {
        float fadeTime = 0.3f;
        float swipeTime = 0.6f;
        float firstSwipeDelay = 0.6f;
        float secondSwipeDelay = 1.2f;
        float thirdSwipeDelay = 1.9f;
        float dropDelay = 2.8f;
        float endTime = 4.5f;

        // Positions and alpha are reset each loop because the previous loop's tweens leave the
        // hand and shape where they ended.
        hand.transform.localPosition = new Vector3(230.0f, -300.0f);
        hand.color = new Color(hand.color.r, hand.color.g, hand.color.b, 0.0f);
        shape.transform.localPosition = new Vector3(0.0f, 254.0f);
        shape.color = new Color(shape.color.r, shape.color.g, shape.color.b, 0.0f);

        // The start scale is 1.3 * 1.1 = 1.43, which shrinks to 1.1 as if settling, the same 1.43
        // used later for the press before the drop.
        hand.transform.localScale = Vector3.one * 1.3f * 1.1f;
        hand.transform.DOScale(1.1f, fadeTime).SetDelay(0.3f);
        hand.DOFade(1.0f, fadeTime - 0.1f).SetEase(Ease.Linear);
        // At night the shape fades in fully opaque; by day it fades to half transparency over the
        // darkened colour.
        if (GameData.GetInstance().IsNightMode())
        {
            shape.DOFade(1.0f, fadeTime - 0.1f).SetEase(Ease.Linear);
        }
        else
        {
            shape.DOFade(0.5f, fadeTime - 0.1f).SetEase(Ease.Linear);
        }

        hand.transform.DOLocalMoveX(30.0f, swipeTime).SetDelay(firstSwipeDelay);
        shape.transform.DOLocalMoveX(-200.0f, swipeTime).SetDelay(firstSwipeDelay);
        hand.transform.DOLocalMoveX(380.0f, swipeTime).SetDelay(secondSwipeDelay);
        shape.transform.DOLocalMoveX(150.0f, swipeTime).SetDelay(secondSwipeDelay);
        hand.transform.DOLocalMoveX(130.0f, swipeTime).SetDelay(thirdSwipeDelay);
        shape.transform.DOLocalMoveX(-100.0f, swipeTime).SetDelay(thirdSwipeDelay);
        hand.transform.DOScale(1.43f, fadeTime).SetDelay(dropDelay);
        // The fade-out delay is endTime - 0.6 = 3.9 s, so the 0.3 s fade finishes by 4.2 s.
        hand.DOFade(0.0f, fadeTime).SetEase(Ease.Linear).SetDelay(endTime - 0.6f);
        shape.DOFade(0.0f, fadeTime).SetEase(Ease.Linear).SetDelay(endTime - 0.6f);
        shape.transform.DOLocalMoveY(-394.0f, 0.5f).SetDelay(dropDelay).SetEase(Ease.Linear);
        

        // The next loop starts endTime + 1.5 = 6.0 after this one was scheduled, leaving a pause
        // after the fade-out.
        AddGameObject(new DNTimer(ShowMoveLeftAnimation, endTime + 1.5f, 1));
    }

    public override bool OnMouseDown(Vector2 pos)
    {
        if (liveTime > 3.0f)
        {
            if (pos.y > 0.0f)
            {
                ShowShadow(pos);
            }
            else
            {
                // The order matters: after PopState, GetTopState returns the state below, which
                // then receives the same tap.
                DNStateManager.GetInstance().PopState();
                DNStateManager.GetInstance().GetTopState().OnMouseDown(pos);
            }
        }
        // The base handler runs in every case, including taps within the first 3 seconds and after
        // the pop.
        return base.OnMouseDown(pos);
    }

    private void ShowShadow(Vector2 pos)
    {
        // Running fades are killed without completing, so a repeated tap restarts the flash from
        // the current alpha instead of stacking tweens.
        shader.DOKill(false);
        shader.DOFade(0.65f, 0.2f).SetEase(Ease.Linear);
        shader.DOFade(0.0f, 0.3f).SetEase(Ease.Linear).SetDelay(1.3f);
    }
}
