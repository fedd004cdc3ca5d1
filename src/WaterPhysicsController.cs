/*
 * Creates one water splash per object entering this trigger and remembers each object so repeat
 * entries cause no more splashes until Clear is called.
 */
using System.Collections.Generic;
using UnityEngine;

public class WaterPhysicsController : MonoBehaviour
{
    private List<GameObject> handledObjects = new List<GameObject>();

    void OnTriggerEnter2D(Collider2D collision)
    {
        // The check is a linear scan, so its cost grows with the number of objects handled since
        // the last Clear.
        if (handledObjects.Contains(collision.gameObject) == false)
        {
            handledObjects.Add(collision.gameObject);

            PlayState.GetInstance().CreateWaterSplash(collision.gameObject);
        }
    }

    /// <summary>
    /// After clearing, objects already handled can splash again on their next entry.
    /// </summary>
    public void Clear()
    {
        handledObjects.Clear();
    }
}
