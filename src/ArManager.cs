using UnityEngine;
using Vuforia;
using System;

/// <summary>
/// Single Vuforia controller that switches between the normal and AR cameras and places the stage
/// on the surface it finds.
/// </summary>
public class ArManager : MonoBehaviour
{
	public Camera clearCamera;
	public Camera gameCamera;
	public Camera arCamera;

	static ArManager instance;

	bool initialized = false;

	public GameObject anchorStage;
	
	public ContentPositioningBehaviour contentPositioningBehaviour;
	public PlaneFinderBehaviour planeFinder;
	private bool aiming = true;
	private PositionalDeviceTracker positionalDeviceTracker;
	private StateManager stateManager;
	
	public GameObject pedestal;
	public GameObject greenPlane;
	private bool surfaceFinded = false;

	// Stores whether or not the HitTest update occurred in the current frame
	private int automaticHitTestFrameCount = 0;
	
	// Stores the result of the most recent HitTest
	private HitTestResult anchorStageResult;

	public static ArManager GetInstance()
	{
		return instance;
	}

	void Awake()
	{
		// GetInstance returns null until Awake has run.
		instance = this;
        
    }

	void Start()
	{
		arCamera.enabled = false;
		anchorStage.SetActive(false);
		DeviceTrackerARController.Instance.RegisterTrackerStartedCallback(OnTrackerStarted);
    }

    void InitVuforia()
    {
        if (!initialized)
        {
			try
			{
            // When initialization throws, the normal cameras are put back on.
            VuforiaRuntime.Instance.InitVuforia();
			}
			catch(Exception)
			{
				LeaveARMode();
			}
        }
    }

	public void EnterARMode()
	{
		anchorStage.SetActive(false);
        greenPlane.SetActive(false);
        aiming = true;
		surfaceFinded = false;
		// After a LeaveARMode the AR camera is turned back on; the first time Vuforia is started
		// here and Update turns it on once Vuforia reports it has initialized.
		if (initialized)
		{
			OnInitVuforia();
		}
		else
		{
			InitVuforia();
		}
    }

	/// <summary>
	/// Runs once from Update, the first frame Vuforia reports that it has initialized.
	/// </summary>
	void OnInitVuforia()
	{
		clearCamera.enabled = false;
		gameCamera.enabled = false;

		arCamera.enabled = true;
		arCamera.GetComponent<VuforiaBehaviour>().enabled = true;
		arCamera.GetComponent<DefaultInitializationErrorHandler>().enabled = true;
		// The first child of the AR camera is moved to layer 10.
		arCamera.transform.GetChild(0).gameObject.layer = 10;
	}

	public void LeaveARMode()
	{
		
		clearCamera.enabled = true;
		gameCamera.enabled = true;
		
		arCamera.enabled = false;
		arCamera.GetComponent<VuforiaBehaviour>().enabled = false;
		arCamera.GetComponent<DefaultInitializationErrorHandler>().enabled = false;

        aiming = false;

		anchorStage.SetActive(false);

	}

	public bool IsARSupported()
	{
		return true;
	}
    
	// This method is called automatically when anchor becomes aligned with a discovered surface
	public void OnAutomaticHitTest(HitTestResult result)
	{
		// A HitTest update occurred on this frame
		automaticHitTestFrameCount = Time.frameCount;
		
		if (!ReferenceEquals(result, null))
		{
			// As long as our positional device tracker is active, we can attempt
			// to position our augmentation
			if (aiming && !ReferenceEquals(positionalDeviceTracker, null) && positionalDeviceTracker.IsActive)
			{
				// ContentPositioningBehaviour exposes methods for positioning content at Image Targets and 
				// Ground Plane anchors that take into account the offset of the augmentation within its prefab.
				contentPositioningBehaviour.PositionContentAtPlaneAnchor(result);
                surfaceFinded = true;
				anchorStage.SetActive(true);
				pedestal.SetActive(false);
				greenPlane.SetActive(true);
				// The stage is turned to face the camera in the horizontal plane only, so it stays
				// upright.
				anchorStage.PositionAt(result.Position);

				anchorStageResult = result;

				RotateTowardCamera(anchorStage);
			}
		}
	}
	
	// Update is called once per frame
	void Update()
	{
		if (!initialized && VuforiaRuntime.Instance.HasInitialized)
		{
			initialized = true;
			OnInitVuforia();
        }


	}
	
	void LateUpdate()
	{
		// Clears the found surface and hides the stage while aiming, on a frame with no hit test.
		if (aiming && automaticHitTestFrameCount != Time.frameCount)
		{
			surfaceFinded = false;
			anchorStage.SetActive(false);
			
		}
	}

	public void StopAiming()
	{
        aiming = false;
    }

	public bool IsSurfaceFinded()
	{
		return surfaceFinded;
	}

	public void RotateTowardCamera(GameObject augmentation)
	{
		
		Vector3 lookDirection = arCamera.transform.position - augmentation.transform.position;
		// Zeroing y keeps the look direction horizontal, so the stage does not tip toward the
		// camera.
		lookDirection.y = 0; // keep the object res on a horizontal plane
		augmentation.transform.rotation = Quaternion.LookRotation(lookDirection);

	}
	
	
	
	// This method is called automatically when Device Tracker becomes active
	void OnTrackerStarted()
	{
		
		Debug.Log("OnTrackerStarted() called.");

		positionalDeviceTracker = TrackerManager.Instance.GetTracker<PositionalDeviceTracker>();
		
		// Check if positional device tracker is not null.
		if (!ReferenceEquals(positionalDeviceTracker, null))
		{
			if (!positionalDeviceTracker.IsActive)
			{
				
				// The tracker is started here if Vuforia has not started it, because hit tests
				// need it to be active.
				positionalDeviceTracker.Start();
			}
			
			Debug.Log("PositionalDeviceTracker is Active?: " + positionalDeviceTracker.IsActive);
		}
	}
	
	void OnDestroy()
	{
		// Unregistering stops Vuforia from calling back into a destroyed object.
		DeviceTrackerARController.Instance.UnregisterTrackerStartedCallback(OnTrackerStarted);
	}

	public bool IsVuforiaInitiliazed()
	{
		return initialized;
	}


	public void PauseVuforia()
	{
	}
    
    /// <summary>
    /// Leaves AR mode and goes to the play state with the main menu pushed on top; any exception is
    /// only logged.
    /// </summary>
    public void SuspendVuforia()
    {
        try
        {
            LeaveARMode();

            DNStateManager.GetInstance().ChangeState(States.PLAY_STATE);
            DNStateManager.GetInstance().PushState(States.MAIN_MENU_STATE);

        }
        catch (Exception error)
        {
            Debug.Log(error);

        }
    }
}
