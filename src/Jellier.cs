using UnityEngine;

/// <summary>
/// Jelly wobble of a sprite: it squashes and stretches by up to strength percent, fading out over
/// time seconds, then restores the scale, removes itself and reports dead.
/// </summary>
public class Jellier : DNGameObject
{
    private Transform target;
    private Vector3 startScale;
    private float strength;
    private float time;

    public void Init(SpriteRenderer target, int strength, float time)
    {
        this.target = target.transform;
        this.strength = strength / 100f;
        this.time = time;
        startScale = this.target.localScale;
    }

    public override void UpdateLogic(float dt)
    {
        base.UpdateLogic(dt);
        if (liveTime >= time)
        {
            target.localScale = startScale;
            KillObject();
            Destroy(this);
            return;
        }

        // Two full wobbles; width and height move in opposite directions so the volume looks kept.
        float k = strength * (1f - liveTime / time) * Mathf.Sin(liveTime / time * Mathf.PI * 4f);
        target.localScale = new Vector3(startScale.x * (1f + k), startScale.y * (1f - k), startScale.z);
    }
}
