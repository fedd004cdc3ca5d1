/*
 * Moves a bird at a fixed velocity once the game camera rises above its activation height. Pausing
 * stops both its movement and its frame animation.
 */
using UnityEngine;

public class BirdController : MonoBehaviour
{
	private bool paused;

	private Camera gameCamera;

	public DNFrameAnimation frameAnimation;

	public float startY;

	public Vector3 velocity;

	public float activationHeight;

	private bool waiting = true;

	public void Start()
	{
		gameCamera = PlayState.GetInstance().GetGameCamera();
	}

	public void PauseAnimation()
	{
		paused = true;
		frameAnimation.paused = true;
	}

	public void ResumeAnimation()
	{
		paused = false;
		// Resuming also clears the waiting flag, so a bird paused before it was activated starts
		// flying as soon as it resumes.
		waiting = false;
		frameAnimation.paused = false;
	}

	private void Update()
	{
		if (!paused)
		{
			if (!waiting)
			{
				transform.Translate(velocity * Time.deltaTime);
			}
			if (waiting && gameCamera.transform.localPosition.y > activationHeight)
			{
				waiting = false;
			}
		}
	}
}
