/*
 * Counts a label's number from from to to over time seconds. It is driven by ForceUpdate, not
 * UpdateLogic, and kills itself when done.
 */
using UnityEngine;
using UnityEngine.UI;

public class ForcedTextAnimator : EmptyUpdatable
{
    private int from;
    private int to;
    private Text label;

    private float time;
    private float forceLiveTime;

    public ForcedTextAnimator(int from, int to, Text label, float time)
    {
        this.from = from;
        this.to = to;
        this.label = label;
        this.time = time;
    }

    public override void ForceUpdate(float dt)
    {
        base.ForceUpdate(dt);
        forceLiveTime += dt;
        if (forceLiveTime < time)
        {
            // From 0 to 100 over 2 s, at 0.5 s the label shows floor(25) = 25. When counting down,
            // FloorToInt rounds toward the lower number. A time of 0 goes straight to the final
            // value, with no division.
            label.text = (from + Mathf.FloorToInt((to - from) * forceLiveTime / time)).ToString();
        }
        else
        {
            // The last step writes the exact target, even if the elapsed time passed time between
            // frames.
            label.text = to.ToString();
            KillObject();
        }
    }
}
