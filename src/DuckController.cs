/*
 * Bobs the object up and down around BOAT_Y each frame by adding two sine waves; x and z stay
 * where they are.
 */
using UnityEngine;

public class DuckController : MonoBehaviour
{
    private float liveTime = 0;
    private float startY = DNConstants.BOAT_Y;
    
    private void Update()
    {
        liveTime += Time.deltaTime;
        // The two waves, of amplitude 4 and 2 at 3 and 5.5 rad/s, keep the offset within 6 units
        // and give an uneven rhythm.
        transform.localPosition = new Vector3(transform.localPosition.x, startY + Mathf.Sin(-liveTime * 3) * 4 + Mathf.Sin(liveTime * 5.5f) * 2, transform.localPosition.z);
    }
}
