/*
 * Debug GUI that lists seven buttons stacked 60 pixels apart. Each button triggers the haptic type
 * whose enum value is its index and shows that type's name.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

public class iOSHapticFeedbackExample : MonoBehaviour
{
    void OnGUI()
    {
        for (int i = 0; i < 7; i++)
        {
            if (GUI.Button(new Rect(0, i * 60, 300, 50), "Trigger " + (iOSHapticFeedback.iOSFeedbackType) i))
            {
                iOSHapticFeedback.Instance.Trigger((iOSHapticFeedback.iOSFeedbackType) i);
            }
        }
    }
}
