/*
 * An idle bird that replays frames 0 to 12 once every 3 to 5 s until FlyAway is called. Then,
 * after a random wait of up to 0.2 s, it loops frames 13 to 20 and moves by velocity each frame.
 */
using UnityEngine;
using DG.Tweening;

public class SparrowController : MonoBehaviour
{

    private DNFrameAnimation frameAnimation;
	public Vector3 velocity;

    
    private float timeToAnim;
    private bool activated;
    private bool waiting = true;

    public void Start()
    {
        timeToAnim = Random.Range(3f, 5f);
        frameAnimation = GetComponent<DNFrameAnimation>();
        frameAnimation.SetFramesIntervals(0, 12);
        frameAnimation.loop = false;
        frameAnimation.Play();
    }

    void Update()
    {
        if (!waiting)
        {
            // Translate works in the bird's own space by default, so velocity is applied along its
            // local axes.
            transform.Translate(velocity*Time.deltaTime);
        }
        else
        {
            timeToAnim -= Time.deltaTime;
            if (timeToAnim < 0)
            {
                frameAnimation.GotoAndPlay(0);
                frameAnimation.SetFramesIntervals(0, 12);
                timeToAnim = Random.Range(3f, 5f);
            }
        }
    }

    public void FlyAway()
    {
        // The activated flag makes repeat calls do nothing.
        if (!activated)
        {
            activated = true;
            // A move to the current position changes nothing and only acts as a random 0 to 0.2 s
            // timer before take-off.
            transform.DOLocalMove(transform.localPosition, Random.Range(0f, 0.2f)).OnComplete(() => 
                {
                    waiting = false;
                    frameAnimation.GotoAndPlay(13);
                    frameAnimation.SetFramesIntervals(13, 20);
                    frameAnimation.loop = true;
                });
        }
    }
}
