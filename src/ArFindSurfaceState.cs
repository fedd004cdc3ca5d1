/*
 * Runs the AR surface-finding screen. Init enters AR mode and hides both prompts. Each
 * UpdateLogic, once Vuforia reports it has initialized, shows the tap-to-start prompt if ArManager
 * has found a surface; otherwise it shows the find-surface prompt and pulses the hand. A tap
 * outside the leave button while a surface is found stops aiming and switches to AR play.
 */
using System;
using UnityEngine;

public class ArFindSurfaceState : DNGameState
{

    public GameObject findSurfaceGO;
    public GameObject tapToStartGO;
    public DNButtonUpDownColoredSprite buttonLeaveAR;
    public GameObject hand;

    public override void Init()
    {
        base.Init();
        ArManager.GetInstance().EnterARMode();
		buttonLeaveAR.SetHandler(OnLeaveARTouch);

		findSurfaceGO.SetActive(false);
		tapToStartGO.SetActive(false);
	}

	public override void UpdateLogic(float dt)
	{
        base.UpdateLogic(dt);


		if (ArManager.GetInstance().IsVuforiaInitiliazed())
		{
			if (ArManager.GetInstance().IsSurfaceFinded())
		{
				findSurfaceGO.SetActive(false);
				tapToStartGO.SetActive(true);
			}
		else
		{
				// The hand's scale swings between 0.93 and 1.07, and one cycle lasts about 1.57 s
				// of liveTime.
				hand.transform.localScale = Vector3.one * (1f + Mathf.Sin(liveTime*4) * 0.07f);

				findSurfaceGO.SetActive(true);
				tapToStartGO.SetActive(false);
    }
		}
	}

	void OnLeaveARTouch()
	{
		try
		{
			ArManager.GetInstance().LeaveARMode();

			// we are in AR mode
			// let's leave it
			DNStateManager.GetInstance().ChangeState(States.PLAY_STATE);
            // The play state is set first and the menu is pushed after it, so the menu ends up
            // above play.
            DNStateManager.GetInstance().PushState(States.MAIN_MENU_STATE);
        
		}
		catch (Exception error)
		{
			Debug.Log(error);
			
		}
	}


	public override bool OnMouseDown(Vector2 pos)
	{
		if (buttonLeaveAR.OnMouseDown(pos))
		{
			// A press on the leave button returns false before the surface check is made.
			return false;
		}
		if (ArManager.GetInstance().IsSurfaceFinded())
		{
            ArManager.GetInstance().StopAiming();
            DNStateManager.GetInstance().ChangeState(States.AR_PLAY_STATE);
		}

		return true;
	}

	public override void OnFocus()
	{
		// SuspendVuforia leaves AR mode and goes back to the play state with the main menu pushed
		// on top.
		ArManager.GetInstance().SuspendVuforia();
    }

    public override void OnLostFocus()
    {
        ArManager.GetInstance().PauseVuforia();
    }

}
