/*
 * Destroys its object once it falls far below the culling camera; SetCamera must be called before
 * the first Update.
 */
using UnityEngine;

public class OutOfBoundsDestructor : MonoBehaviour {
    private Rigidbody2D body;
    private Camera cullingCamera;


    public void Start() {
        body = GetComponent<Rigidbody2D>();
    }

    public void SetCamera(Camera culling_camera) {
        cullingCamera = culling_camera;
    }

    private void Update() {
        float height = DNConstants.SCREEN_HEIGHT;
        float y = body.transform.position.y - cullingCamera.transform.localPosition.y;
        // The cutoff is 1.5 screen heights below the camera, e.g. -150 for a height of 100.
        if(y < -DNConstants.SCREEN_HEIGHT/2f - height) {
            Destroy(gameObject);
        }
    }
}
