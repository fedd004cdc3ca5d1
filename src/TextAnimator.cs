/*
 * Counts a Text label from one integer to another over a given time, updated on each UpdateLogic
 * call; once time is reached it shows the final value and kills itself.
 */
using UnityEngine.UI;
using UnityEngine;
using DG.Tweening;

public class TextAnimator : EmptyUpdatable
{
    private int from;
    private int to;
    private Text label;
    private float time;

    public TextAnimator(int from, int to, Text label, float time)
    {
        this.from = from;
        this.to = to;
        this.label = label;
        this.time = time;
    }

    public override void UpdateLogic(float dt)
    {
        base.UpdateLogic(dt);

        // liveTime comes from the base class, which advances it in base.UpdateLogic before this
        // check.
        if(liveTime < time)
        {
            // The value grows linearly and is floored, so from 0 to 100 over time 2 at liveTime
            // 0.5 shows 0 + floor(100 * 0.5 / 2) = 25.
            label.text = (from + Mathf.FloorToInt((to - from) * liveTime / time)).ToString();
        }
        else
        {
            label.text = to.ToString();

            KillObject();
        }
    }
}
