/*
 * Runs the pause overlay. Continue and the Android back key share one path: run the hide tweens,
 * then pop after 0.7 s, with hidding making repeat taps do nothing. Exit pushes the transition
 * back to the main menu.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class PauseState : DNGameState {

    public DNButtonUpDownIcon continueButton;
    public DNButtonUpDownIcon exitButton;
    bool hidding = false;

    public override void Init() {
        exitButton.SetHandler(OnExitTouch);
        continueButton.SetHandler(OnContinueTouch);
    }

    void OnContinueTouch() {
        if (hidding) {
            return;
        }
        hidding = true;
        RunHideGuiTweens();
        AddGameObject(new DNTimer(DNStateManager.GetInstance().PopState, 0.7f, 1));
    }

    void OnExitTouch() {
        DNStateManager.GetInstance().PushState<PauseToMainMeneTransitionState>();
    }

    public override void OnAndroidBackTouch() {
        OnContinueTouch();
    }
}
