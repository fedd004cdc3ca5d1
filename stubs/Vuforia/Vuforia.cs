// Stand-in for the Vuforia Engine (Ground Plane) on a device: Vuforia initialises when the game
// calls InitVuforia; the first frame the AR camera's VuforiaBehaviour runs, it starts the
// positional device tracker; the plane finder then hits a floor at a fixed pose in front of the
// camera every frame.
using System;
using UnityEngine;

namespace Vuforia
{
    public class VuforiaRuntime
    {
        public static VuforiaRuntime Instance { get; private set; } = new VuforiaRuntime();

        /// <summary>A new app start: Vuforia is not initialised and no tracker runs.</summary>
        public static void Reset()
        {
            Instance = new VuforiaRuntime();
            TrackerManager.Instance = new TrackerManager();
        }

        public bool HasInitialized { get; private set; }

        public void InitVuforia()
        {
            HasInitialized = true;
            Debug.Log("[Vuforia] initialised");
        }
    }

    /// <summary>On the AR camera: the first frame it runs, the device camera starts the tracker.</summary>
    public class VuforiaBehaviour : MonoBehaviour
    {
        public static VuforiaBehaviour Instance { get; private set; }

        private bool cameraStarted;

        void Awake()
        {
            Instance = this;
        }

        void Update()
        {
            if (!cameraStarted)
            {
                cameraStarted = true;
                TrackerManager.Instance.GetTracker<PositionalDeviceTracker>().Start();
                DeviceTrackerARController.Instance.TrackerStarted();
            }
        }
    }

    public class DeviceTrackerARController
    {
        public static DeviceTrackerARController Instance { get; } = new DeviceTrackerARController();

        private Action trackerStarted;

        public void RegisterTrackerStartedCallback(Action callback)
        {
            trackerStarted += callback;
        }

        public void UnregisterTrackerStartedCallback(Action callback)
        {
            trackerStarted -= callback;
        }

        internal void TrackerStarted()
        {
            if (trackerStarted != null)
            {
                trackerStarted();
            }
        }
    }

    public class PositionalDeviceTracker
    {
        public bool IsActive { get; private set; }

        public bool Start()
        {
            IsActive = true;
            return true;
        }
    }

    public class TrackerManager
    {
        public static TrackerManager Instance { get; internal set; } = new TrackerManager();

        private readonly PositionalDeviceTracker positionalDeviceTracker = new PositionalDeviceTracker();

        public T GetTracker<T>() where T : class
        {
            return positionalDeviceTracker as T;
        }
    }

    public class HitTestResult
    {
        public HitTestResult(Vector3 position)
        {
            Position = position;
        }

        public Vector3 Position { get; private set; }
    }

    /// <summary>The plane finder's inspector event: the scene adds its handlers.</summary>
    [Serializable]
    public class HitTestEvent
    {
        private Action<HitTestResult> handlers;

        public void AddListener(Action<HitTestResult> call)
        {
            handlers += call;
        }

        public void Invoke(HitTestResult result)
        {
            if (handlers != null)
            {
                handlers(result);
            }
        }
    }

    public class PlaneFinderBehaviour : MonoBehaviour
    {
        public HitTestEvent OnAutomaticHitTest = new HitTestEvent();

        /// <summary>Automatic hit test: with the tracker running, the floor is one unit ahead of the camera and 0.3 below.</summary>
        void Update()
        {
            if (TrackerManager.Instance.GetTracker<PositionalDeviceTracker>().IsActive)
            {
                Transform cam = VuforiaBehaviour.Instance.transform;
                OnAutomaticHitTest.Invoke(new HitTestResult(cam.position + cam.rotation * new Vector3(0, -0.3f, 1f)));
            }
        }
    }

    public class ContentPositioningBehaviour : MonoBehaviour
    {
        /// <summary>Anchors the content at the hit; the game places its stage itself (PositionAt).</summary>
        public void PositionContentAtPlaneAnchor(HitTestResult hitTestResult)
        {
        }
    }

    public abstract class StateManager
    {
    }

    public static class GameObjectExtensions
    {
        public static void PositionAt(this GameObject gameObject, Vector3 position)
        {
            gameObject.transform.position = position;
        }
    }
}

/// <summary>Vuforia's sample script on the AR camera that reports initialisation errors; initialisation does not fail here.</summary>
public class DefaultInitializationErrorHandler : MonoBehaviour
{
}
