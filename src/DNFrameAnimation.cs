using UnityEngine;

/// <summary>
/// Flip-book on the object's SpriteRenderer: shows frames[] at frameRate within the current
/// interval (the whole array until SetFramesIntervals), looping or stopping on its last frame.
/// </summary>
public class DNFrameAnimation : MonoBehaviour
{
    public Sprite[] frames;
    public float frameRate = 24f;
    public bool loop = true;
    public bool paused;

    private int fromFrame;
    private int toFrame = -1;
    private int frame;
    private float time;
    private bool playing = true;

    public void SetFramesIntervals(int from, int to)
    {
        fromFrame = from;
        toFrame = to;
    }

    /// <summary>
    /// Plays on from the current frame, or from the interval's start if the frame lies outside it.
    /// </summary>
    public void Play()
    {
        if (frame < fromFrame || frame > LastFrame())
        {
            frame = fromFrame;
        }
        playing = true;
        ShowFrame();
    }

    public void GotoAndPlay(int frame)
    {
        this.frame = frame;
        time = 0;
        playing = true;
        ShowFrame();
    }

    private int LastFrame()
    {
        return toFrame < 0 ? frames.Length - 1 : toFrame;
    }

    private void ShowFrame()
    {
        GetComponent<SpriteRenderer>().sprite = frames[frame];
    }

    void Update()
    {
        if (!playing || paused)
        {
            return;
        }

        time += Time.deltaTime;
        if (time < 1f / frameRate)
        {
            return;
        }
        time -= 1f / frameRate;

        frame++;
        if (frame > LastFrame())
        {
            if (loop)
            {
                frame = fromFrame;
            }
            else
            {
                // A non-looping interval stays on its last frame until the next GotoAndPlay.
                frame = LastFrame();
                playing = false;
            }
        }
        ShowFrame();
    }
}
