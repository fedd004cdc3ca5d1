/*
 * Moves a wind streak rightward across the field from x -550 to 550, drifting slightly down at a
 * random speed. When it passes the right edge, it restarts at the left edge at a random height
 * within one screen around the camera.
 */
using UnityEngine;

public class WindParticle : MonoBehaviour
{
    public SpriteRenderer pic;

    private Camera gameCamera;
    private float velocityX;
    private float velocityY;

    void Start()
    {
        gameCamera = PlayState.GetInstance().GetGameCamera();
        // Run places the streak at the left edge; its x is then randomized so the first streaks
        // start spread across the width.
        Run();
        transform.localPosition = new Vector3(Random.Range(-550.0f, 550.0f), transform.localPosition.y, transform.localPosition.z);
    }

    void Update()
    {
        transform.Translate(velocityX * Time.deltaTime, velocityY * Time.deltaTime, 0);

        // Only the right edge is checked, since the horizontal speed is always positive.
        if(transform.localPosition.x > 550.0f)
        {
            Run();
        }
    }

    private void Run()
    {
        // Horizontal speed is 900 to 1800 units per second and vertical drift is 0 to -30, so
        // streaks never rise.
        velocityX = Random.Range(900.0f, 1800.0f);
        velocityY = Random.Range(-30.0f, 0.0f);

        // Height is the camera's y plus or minus half the screen height, so respawned streaks
        // follow the camera vertically.
        transform.localPosition = new Vector3(-550.0f, Random.Range(-DNConstants.SCREEN_HEIGHT / 2.0f, DNConstants.SCREEN_HEIGHT / 2.0f) + gameCamera.transform.localPosition.y, -0.5f);
    }
}
