// Stand-in for the iOS Haptic Feedback plugin's component. This is an Android device, so haptics
// are not supported.
using UnityEngine;

public class iOSHapticFeedback : MonoBehaviour
{
    public enum iOSFeedbackType
    {
        SelectionChange,
        ImpactLight,
        ImpactMedium,
        ImpactHeavy,
        Success,
        Warning,
        Failure,
        None
    }

    public static iOSHapticFeedback Instance;

    void Awake()
    {
        Instance = this;
    }

    public bool IsSupported()
    {
        return false;
    }

    public void Trigger(iOSFeedbackType type)
    {
        Debug.Log("[haptic] " + type);
    }
}
