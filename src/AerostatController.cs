/*
 * Moves a sprite downward once the camera reaches it. While waiting, it watches for the top edge
 * of the view, camera y plus half the screen height, to pass the sprite's lower edge.
 */
using UnityEngine;

public class AerostatController : MonoBehaviour
{	
	bool paused = false;
    
	Camera gameCamera;
    SpriteRenderer sprite;
    bool waiting = true;

	public void Start(){
        gameCamera = PlayState.GetInstance().GetGameCamera();
	    sprite = GetComponent<SpriteRenderer>();
	}

	public void PauseAnimation(){
		paused = true;
	}
	
	public void ResumeAnimation(){
		paused = false;
	    waiting = false;
	}

    void Update()
    {
		if(paused)
			return;

		// Moves 20 units per second along its own Y, clamped at local y 150 so it stops there.
		if (!waiting)
		{
			transform.Translate(0, -20 * Time.deltaTime, 0);

            Vector3 position = transform.localPosition;
            if (position.y < 150f)
            {
                transform.localPosition = new Vector3(transform.localPosition.x, 150f, transform.localPosition.z);
            }
        }

        if (waiting)
	    {
	        Vector3 cameraPos = gameCamera.transform.localPosition;
            // ResumeAnimation also ends the wait directly. PauseAnimation halts both the move and
            // this check.
            if (cameraPos.y + DNConstants.SCREEN_HEIGHT / 2 > sprite.bounds.min.y)
	            waiting = false;
	    }

    }
}
