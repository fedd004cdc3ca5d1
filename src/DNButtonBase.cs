/*
 * Holds state shared by the sprite buttons: the handler stored by SetHandler, a click sound name,
 * and hit-zone factors that subclass hit tests multiply into their half-extents.
 */
using System;
using UnityEngine;

public class DNButtonBase : DNGuiObject
{
    protected float picWidth;
    protected float picHeight;
    protected Action callback;
    protected string clickSound = string.Empty;

    public float hitZoneScaleX = 1f;
    public float hitZoneScaleY = 1f;

    public void SetClickSound(string sound)
    {
        clickSound = sound;
    }

    /// <summary>
    /// Replaces the current factors rather than multiplying them.
    /// </summary>
    public void IncreaceHitZone(float scale_x, float scale_y)
    {
        hitZoneScaleX = scale_x;
        hitZoneScaleY = scale_y;
    }

    public void IncreaceHitZone(float scale)
    {
        hitZoneScaleX = scale;
        hitZoneScaleY = scale;
    }

    public override void SetHandler(Action callback)
    {
        this.callback = callback;
    }

    /// <summary>
    /// Rejects only when input is disabled; subclasses add the geometry test.
    /// </summary>
    protected virtual bool HitTestSmart(Vector2 pos)
    {
        if (!inputEnabled)
            return false;
        return true;
    }
}
