/*
 * Calls an action each time its accumulated liveTime passes the tick time, then resets. It kills
 * itself after count calls, and a count of -1 repeats forever.
 */
using UnityEngine;

public class DNTimer : EmptyUpdatable
{
    System.Action callback;
    float time;
    int count;
    bool loop;

    public DNTimer(System.Action callback, float time, int count = 1)
    {
        this.callback = callback;
        this.time = time;
        this.count = count;

        if(this.count == -1) {
            loop = true;
        }
    }

    public override void UpdateLogic(float dt)
    {
        base.UpdateLogic(dt);

        // The test is strictly greater, and the reset to 0 drops any overshoot. A count of 0, or
        // any negative count other than -1, still fires once before dying.
        if(liveTime > time) {
            if(!IsDead()) {
                callback();
            }
            liveTime = 0;
            
            if(!loop) {
                count--;
                if(count <= 0) {
                    KillObject();
                }
            }
        }
    }

    public void SetTickTime(float tm) {
        time = tm;
    }
}
