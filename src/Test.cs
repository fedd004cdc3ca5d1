/*
 * Writes a fixed message to the Unity log when TestFunction is called.
 */
using DG.Tweening;
using UnityEngine;

public class Test : MonoBehaviour
{
    public void TestFunction()
    {
        Debug.Log("on find");
    }
}
