/*
 * Swims the object between random points in a band near the bottom of the screen, at a steady
 * speed, starting from (200,-710). Each leg takes 0.006 s per unit of distance. InitOrientation
 * turns the sprite to face along the leg. StopMovingAnimation and ResumeMovingAnimation freeze and
 * continue the current leg.
 */
using UnityEngine;
using Random = UnityEngine.Random;

public class FishController : MonoBehaviour
{
    private Vector3 from;
    private Vector3 to;
    private float moveTime = 0;
    private float liveTime = 0;

    private bool paused = false;
    
    // Start is called before the first frame update
    void Start()
    {
        // The first leg starts from this fixed point, and its length is not held to the 100 to 500
        // range used for later legs.
        from = new Vector3(200, -710);
        to = RandomPos();
        transform.localPosition = from;
        float dist = Vector3.Distance(from, to);
        // A leg of 300 units takes 1.8 s.
        moveTime = dist * 0.006f;
        InitOrientation();
    }

    private void InitOrientation()
    {
        transform.localRotation = Quaternion.Euler(0, 0, DNUtils.RadToGrad(Mathf.Atan2(to.y - from.y, to.x - from.x)));
        // Heading left, the rotation is near 180 degrees, so flipping y keeps the sprite upright
        // instead of upside down.
        if (from.x > to.x)
        {
            transform.localScale = new Vector3(1, -1);
        }
        else
        {
            transform.localScale = new Vector3(1, 1);
        }
    }

    public void ResumeMovingAnimation()
    {
        paused = false;
    }

    public void StopMovingAnimation()
    {
        paused = true;
    }
    
    void Update()
    {
        // While paused, liveTime does not advance, so resuming carries on from the same point of
        // the leg.
        if (paused) return;
        liveTime += Time.deltaTime;
        // Moves linearly, by the elapsed fraction of the leg.
        transform.localPosition = from + (to - from) * liveTime / moveTime;
        if (liveTime >= moveTime)
        {
            InitNewMovingGoal();
        }
    }

    private Vector3 RandomPos()
    {
        // x is drawn from -500 to 500, and y from 30 above the bottom screen edge up to -650; z is
        // fixed at -0.01.
        return new Vector3(Random.Range(-500f, 500f), Random.Range(-DNConstants.SCREEN_HEIGHT / 2f + 30, -650f), -0.01f);
    }

    private void InitNewMovingGoal()
    {
        liveTime = 0;
        from = to;
        float dist = 0;
        // Targets are drawn again until one lies 100 to 500 units from the current spot, so each
        // later leg lasts 0.6 to 3 s.
        while (dist < 100 || dist > 500)
        {
            to = RandomPos();
            dist = Vector3.Distance(from, to);
        }
        moveTime = dist * 0.006f;
        InitOrientation();
    }
}
