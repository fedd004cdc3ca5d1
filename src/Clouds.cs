using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Cloud layer of the clouds upgrade: clouds drift right and wrap at the screen edges, and the
/// layer follows the game camera at half its speed, so the clouds look far away. Ticked in
/// ForceUpdate, so they also drift under the menus.
/// </summary>
public class Clouds : EmptyUpdatable
{
    private const int COUNT = 6;
    private const float PARALLAX = 0.5f;

    private Camera camera;
    private Transform layer;
    private float layerY;
    private float halfWidth = 650f;

    private List<GameObject> clouds = new List<GameObject>();
    private List<float> speeds = new List<float>();

    public void SetCamera(Camera camera)
    {
        this.camera = camera;
    }

    public void SetLayer(Transform layer)
    {
        this.layer = layer;
        layerY = layer.localPosition.y;
    }

    public void SpawnStartClouds()
    {
        for (int i = 0; i < COUNT; i++)
        {
            SpriteRenderer cloud = new GameObject("cloud").AddComponent<SpriteRenderer>();
            cloud.sprite = Resources.Load<Sprite>("sprites/cloud");
            cloud.transform.SetParent(layer, false);
            cloud.transform.localPosition = new Vector3(Random.Range(-halfWidth, halfWidth), 300f + i * 200f, 0);
            clouds.Add(cloud.gameObject);
            speeds.Add(Random.Range(10f, 30f));
        }
    }

    public List<GameObject> GetClouds()
    {
        return clouds;
    }

    /// <summary>
    /// The zoomed-out camera sees scale times wider, so the clouds wrap that much further out.
    /// </summary>
    public void SetCameraScale(float scale)
    {
        halfWidth = 650f * scale;
    }

    public override void ForceUpdate(float dt)
    {
        for (int i = 0; i < clouds.Count; i++)
        {
            Transform t = clouds[i].transform;
            float x = t.localPosition.x + speeds[i] * dt;
            if (x > halfWidth)
            {
                x = -halfWidth;
            }
            t.localPosition = new Vector3(x, t.localPosition.y, t.localPosition.z);
        }
        layer.localPosition = new Vector3(layer.localPosition.x, layerY + camera.transform.localPosition.y * PARALLAX, layer.localPosition.z);
    }
}
