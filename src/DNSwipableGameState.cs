/*
 * Adds swipe velocity to a game state. It records timestamped pointer positions from press through
 * moves to release, and CalcSpeed estimates the speed from those samples.
 */
using UnityEngine;
using System.Collections.Generic;

public class SlidePosition {
    /// <summary>
    /// Copied from the state's liveTime when the sample is taken.
    /// </summary>
    public float liveTime;
    public Vector2 pos;

    public SlidePosition(float liveTime, Vector2 pos) {
        this.liveTime = liveTime;
        this.pos      = pos;
    }
}

public class DNSwipableGameState : DNGameState
{
    List<SlidePosition> slidePositions = new List<SlidePosition>();

    public override bool OnMouseDown(Vector2 pos)
    {
    	slidePositions.Clear();
        slidePositions.Add(new SlidePosition(liveTime, pos));
        return base.OnMouseDown(pos);
    }

    public override void OnMouseMove(Vector2 pos)
    {
        base.OnMouseMove(pos);

        slidePositions.Add(new SlidePosition(liveTime, pos));
        // Memory is capped by discarding every sample once there are more than 100, so CalcSpeed
        // afterwards works only from the newer ones.
        if(slidePositions.Count > 100) {
            slidePositions.Clear();
        }
    }

    public override bool OnMouseUp(Vector2 pos)
    {
        slidePositions.Add(new SlidePosition(liveTime, pos));

        return base.OnMouseUp(pos);
    }

    /// <summary>
    /// Scans back from the second-to-last sample to the first one that is at least 0.2 s older than
    /// now, stopping at index 0. Speed is the last position minus that sample's position, divided
    /// by the elapsed time; a sample 0.25 s old at (0, 0) with the last at (100, 0) gives (400, 0)
    /// units per second.
    /// </summary>
    public Vector2 CalcSpeed() {
        if(slidePositions.Count < 2) {
            return Vector2.zero;
        }

        float interval = 0.2f;
        int i;
        for(i = slidePositions.Count - 2; i > 0; i--) {
            if(liveTime - slidePositions[i].liveTime >= interval) {
                break;
            }
        }

        // If all samples share the current liveTime, no time has passed and no speed is measured.
        float dt = liveTime - slidePositions[i].liveTime;
        if(dt == 0) {
            return Vector2.zero;
        }

        return (slidePositions[slidePositions.Count - 1].pos - slidePositions[i].pos)/ dt;
    }
}
