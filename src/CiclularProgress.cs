/*
 * On Start, raises the renderer's "_Progress" shader value from 0 to at least 1 over
 * timeToComplete seconds, one step per frame.
 */
using System.Collections;
using UnityEngine;


public class CiclularProgress : MonoBehaviour
{
    public int timeToComplete = 3;

    void Start()
    {
        StartCoroutine(RadialProgress(timeToComplete));                    
    }

    IEnumerator RadialProgress(float time)
    {        
        // Example: 3 s gives rate 1/3; at 0.0167 s per frame each step adds about 0.0056, about
        // 180 frames. The last step can push the value slightly past 1.
        var rate = 1/time;
        {
            var i = 0f;

            while (i < 1)
            {
                i += Time.deltaTime*rate;
                gameObject.GetComponent<Renderer>().material.SetFloat("_Progress", i);
                yield return 0;
            }
        }
    }
}
