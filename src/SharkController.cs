/*
 * Loops a swim animation. The sprite enters from one side off-screen, rests for 1 s at x = ±100
 * chosen at random, exits to the other side and restarts after 5 s. Pausing cancels the loop and
 * parks it at a fixed spot until Resume swims it out and restarts the cycle.
 */
using UnityEngine;
using DG.Tweening;


public class SharkController : MonoBehaviour 
{
	private Vector3 origPos;

	void Start () 
	{
		RunAnimation(3);
	}

	bool paused = false;
	public void PauseMovingAnimation()
	{
		paused = true;
		// Killing the tweens also drops the pending OnComplete, so the loop does not restart while
		// paused.
		transform.DOKill();
		origPos = new Vector3 (100, -680, -0.02f);
		transform.localPosition = origPos;
	}

	public void ResumeMovingAnimation ()
	{
		paused = false;
		// Swims from the parked spot out to x = -700, 100 units lower, then restarts the cycle
		// after 3 s.
		transform.DOLocalMove(new Vector3 (-700, origPos.y-100, -0.02f), 3).SetDelay(0.5f).OnComplete(() => {RunAnimation(3);});
	}
    public void RunAnimation(float delay)
    {
		if (paused)
		{
			return;
		}
        if (Random.value < 0.5f)
        {
            origPos = new Vector3(100, -630, -0.02f);
        }
        else
        {
            origPos = new Vector3(-100, -630, -0.02f);
        }
		// A rest spot at x = 100 gives direction -1: the shark starts at x = -700, swims to 100,
		// then leaves for 700 with x scale -1.
		float direction = origPos.x > 0 ? -1 : 1;

		if (direction > 0) {
			transform.localScale = new Vector3 (1, 1, 1);
		} else {
			transform.localScale = new Vector3 (-1, 1, 1);
		}

        transform.localPosition = new Vector3(700*direction, origPos.y-100, -0.02f);
        transform.DOLocalMove(origPos, 3).SetDelay(delay);
        // The first move ends at 3 + delay, so starting this one at 4 + delay leaves a 1 s pause
        // at the rest spot.
        transform.DOLocalMove(new Vector3(-700*direction, origPos.y-100, -0.02f), 3).SetDelay(4 + delay).OnComplete(() => { RunAnimation(5); });
    }
    
}
