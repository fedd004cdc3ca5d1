/*
 * Animates a two-layer water surface every frame. Each layer scrolls horizontally in the opposite
 * direction to the other, wrapping within one wave width, and bobs vertically around the height it
 * had at Start. The two layers bob in opposite phase. SetCameraScale turns on the three ground
 * sprites.
 */
using UnityEngine;

public class WaterController : MonoBehaviour
{
    public SpriteRenderer frontLayer;
    public SpriteRenderer backLayer;

    public GameObject physics;

    private float liveTime;
    private float waveSize;
    private const float frontVelocity = 25.0f;
    private const float backVelocity = -25.0f;
    private float backLayerY;
    private float frontLayerY;

    public SpriteRenderer leftGround;
    public SpriteRenderer rightGround;
    public SpriteRenderer bottomGround;

    private const float sinAmplitude = 4.0f;

    void Start()
    {
        // Wave width is a nineteenth of the front layer's width and is used as the horizontal wrap
        // distance.
        waveSize = frontLayer.bounds.size.x / 19.0f;
        // The starting heights are stored so the sine offset bobs around them instead of
        // accumulating.
        backLayerY = backLayer.transform.localPosition.y;
        frontLayerY = frontLayer.transform.localPosition.y;
    }

    public void FirstUpdate()
    {
        liveTime += Time.deltaTime;

        // C# % keeps the dividend's sign. With waveSize 50 at liveTime 3, the back layer's x is
        // -75 % 50 = -25 and the front's is 75 % 50 = 25. Sin(-t) is -Sin(t), so the layers bob in
        // opposite phase. The back layer sits at z 0.1, behind the front at -0.1.
        backLayer.transform.localPosition = new Vector3((liveTime * backVelocity) % waveSize, backLayerY + Mathf.Sin(liveTime * 3.0f) * sinAmplitude, 0.1f);
        frontLayer.transform.localPosition = new Vector3((liveTime * frontVelocity) % waveSize, frontLayerY + Mathf.Sin(-liveTime * 3.0f) * sinAmplitude, -0.1f);
    }

    private void Update()
    {
        FirstUpdate();
    }

    /// <summary>
    /// Only activates the left, right and bottom ground sprites.
    /// </summary>
    public void SetCameraScale(float scale)
    {
        leftGround.gameObject.SetActive(true);
        rightGround.gameObject.SetActive(true);
        bottomGround.gameObject.SetActive(true);   
    }

}
