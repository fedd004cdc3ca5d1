/*
 * Runs the options overlay pushed over the main menu. Init wires the buttons and hides the IAP,
 * no-ads and GDPR buttons. The GDPR button reappears only if the asynchronous applicability
 * callback reports true, and the AR button depends on Vuforia support. A tap outside the buttons,
 * or the Android back key, runs the hide tweens and pops the state after 0.75 s, and the hidding
 * flag blocks a second close. In DEBUG_MODE the sound and vibration buttons instead reset data or
 * buy an upgrade.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class OptionsState : DNGameState {

    public DNButtonSound buttonSound;
    public DNButtonUpDownIcon buttonIAP;
    public DNButtonUpDownIcon buttonNoAds;
    public DNButtonVibration buttonVibration;
    public DNButtonUpDownIcon buttonAr;
    public DNGuiObject buttonGDPR;

    bool hidding = false;

    public override void Init() {
        buttonIAP.SetHandler(OnIAPTouch);
        buttonNoAds.SetHandler(OnNoAdsTouch);
        buttonVibration.SetHandler(OnVibrationTouch);
        buttonAr.SetHandler(OnArTouch);
        buttonAr.gameObject.SetActive(DNUtils.IsVuforiaSupported());
        buttonSound.SetHandler(OnSoundTouch);
        buttonGDPR.SetHandler(OnPrivacyPolicyTouch);

        VoodooSauce.RequestGdprApplicability(OnGDPRStatus);

        buttonNoAds.gameObject.SetActive(false);

        buttonGDPR.gameObject.SetActive(false);
        buttonIAP.gameObject.SetActive(false);
    }

    void OnGDPRStatus(bool is_applicable) {
        buttonGDPR.gameObject.SetActive(is_applicable);
    }

    void OnArTouch() {
        DNStateManager.GetInstance().ChangeState("prefabs/states/findsurfacestate");
    }

    /// <summary>
    /// Checked each frame, so the IAP button stays hidden whenever the user is premium.
    /// </summary>
    public override void UpdateLogic(float dt) {
        base.UpdateLogic(dt);

        if (VoodooSauce.IsPremium()) {
            buttonIAP.gameObject.SetActive(false);
        }
    }

    void OnCreditsTouch() {
        DNStateManager.GetInstance().PushState("prefabs/states/creditsstate");
    }

    /// <summary>
    /// Does nothing until the purchase delegate is initialised. A restore is only requested for
    /// non-premium users, and any exception is swallowed.
    /// </summary>
    void OnIAPTouch() {
        if (!MyPurchaseDelegate.IsInitiliazed()) {
            return;
        }
        try {
            if (!VoodooSauce.IsPremium()) {
                VoodooSauce.RestorePurchases();
            }
        }
        catch(Exception) {
        }
    }

    void OnNoAdsTouch() {
        if (MyPurchaseDelegate.IsInitiliazed()) {
            VoodooSauce.Purchase("com.garlarix.perfecttower.removeads");
        }
    }

    void OnTutorialTouch() {
        if (DNConstants.DEBUG_MODE) {
            GameData.GetInstance().AddCoins(1000);
        }
        else {
            GameData.GetInstance().SetNeedShowTutorial();
            DNStateManager.GetInstance().PushState<OptionsToPlayStateTransitionState>();
        }
    }

    void RunGame() {
        DNStateManager.GetInstance().ChangeState("prefabs/states/playstate");
        DNStateManager.GetInstance().PushState<ShadeOutState>();
    }

    void OnBackTouch() {
        RunHideGuiTweens();
        // The pop is delayed 0.75 s so the hide tweens can finish first.
        AddGameObject(new DNTimer(DNStateManager.GetInstance().PopState, 0.75f, 1));
        hidding = true;
    }

    public override void OnAndroidBackTouch() {
        if (!hidding) {
            OnBackTouch();
        }
    }

    void OnVibrationTouch() {
        if (DNConstants.DEBUG_MODE) {
            GameData.GetInstance().BuyUpgrade();
            return;
        }
        
    }

    void OnSoundTouch() {
        if (DNConstants.DEBUG_MODE) {
            GameData.GetInstance().ResetAll();
        }
    }

    public override bool OnMouseDown(Vector2 pos) {
        if (base.OnMouseDown(pos)) {
            return true;
        }
        if (hidding) {
            return false;
        }
        OnBackTouch();

        // Undoes the turn from MainMenuState.OnOptionsTouch: +90° here, and the z offset is
        // restored when the tween completes.
        MainMenuState.g_instance.buttonOptions.transform.DORotate(new Vector3(0f, 0f, 90f), 0.5f, RotateMode.WorldAxisAdd).OnComplete(() => {
            MainMenuState.g_instance.buttonOptions.transform.localPosition -= new Vector3(0f, 0f, -1f);
        });

        return false;
    }

    private void OnPrivacyPolicyTouch() {
        VoodooSauce.ShowGDPRSettings(OnGDPRSettingsClosed);
    }

    void OnGDPRSettingsClosed() {
    }
}
