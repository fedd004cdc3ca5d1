/*
 * Asks the player to confirm quitting. Yes saves game data and closes the application; No, Close
 * and the Android back key hide the dialog and pop this state after half a second.
 */
using System;
using UnityEngine;

public class QuitState : DNGameState
{
	public DNButtonUpDownText buttonYes;

	public DNButtonUpDownText buttonNo;

	public DNGuiObject buttonClose;

	private bool hidding;

	public override void Init()
	{
		this.buttonYes.SetHandler(this.OnYesTouch);
		this.buttonNo.SetHandler(this.OnNoTouch);
		this.buttonClose.SetHandler(this.OnNoTouch);
	}

	private void OnYesTouch()
	{
		GameData.GetInstance().Save();
		Application.Quit();
	}

	public override void UpdateLogic(float dt)
	{
		base.UpdateLogic(dt);
	}

	private void OnNoTouch()
	{
		// The hidding flag makes repeated taps during the hide ignored, so PopState is scheduled
		// only once.
		if (this.hidding)
		{
			return;
		}
		this.hidding = true;
		this.RunHideGuiTweens();
		base.AddGameObject(new DNTimer(delegate()
		{
			DNStateManager.GetInstance().PopState();
		}, 0.5f, 1));
	}

	public override void OnAndroidBackTouch()
	{
		this.OnNoTouch();
	}
}
