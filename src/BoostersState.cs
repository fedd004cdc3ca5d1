/*
 * Popup over a play round offering three boosters, each with its stock count. A booster button
 * with stock above 0 hides the popup, pops it after 0.2 s and then runs the matching PlayState
 * booster. A tap that no button consumes, or the Android back button, just hides the popup and
 * pops it. The hidding flag keeps a second dismissal from queuing another pop.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class BoostersState : DNGameState {
    public DNGuiObject buttonBoosterRainbow;
    public Text rainbowText;

    public DNGuiObject buttonBoosterDrop;
    public Text dropText;

    public DNGuiObject buttonBoosterRotate;
    public Text rotateText;
    public SpriteRenderer rotateMark;

    bool hidding = false;

    public void InitData(ChallengeBase challenge) {
        buttonBoosterRainbow.SetHandler(OnRainbowTouch);
        buttonBoosterDrop.SetHandler(OnDropTouch);
        buttonBoosterRotate.SetHandler(OnRotateTouch);

        // In a challenge with unstable figures, the rotate button loses its handler, is locked,
        // and its mark and count turn transparent; DOComplete runs first so a running fade cannot
        // bring the alpha back.
        if (challenge != null && challenge.IsUnstableFigures()) {
            buttonBoosterRotate.SetHandler(null);
            (buttonBoosterRotate as DNButtonUpDownIcon).LockButton();
            rotateMark.DOComplete();
            rotateText.DOComplete();
            rotateMark.color = new Color(rotateMark.color.r, rotateMark.color.g, rotateMark.color.b, 0);
            rotateText.color = new Color(rotateText.color.r, rotateText.color.g, rotateText.color.b, 0);
        }

        rainbowText.text = GameData.GetInstance().GetRainbowBoosters().ToString();
        dropText.text = GameData.GetInstance().GetDropBoosters().ToString();
        rotateText.text = GameData.GetInstance().GetRotateBoosters().ToString();

        // Runs after the counts are set, so the fit uses the final text.
        DNUtils.FitText(rainbowText);
        DNUtils.FitText(dropText);
        DNUtils.FitText(rotateText);
    }

    public override void OnAndroidBackTouch() {
        if (hidding) {
            return;
        }
        hidding = true;
        RunHideGuiTweens();
        AddGameObject(new DNTimer(DNStateManager.GetInstance().PopState, 0.2f));
    }

    public override bool OnMouseDown(Vector2 pos) {
        var handled = base.OnMouseDown(pos);
        if (!handled && !hidding) {
            hidding = true;
            RunHideGuiTweens();
            AddGameObject(new DNTimer(DNStateManager.GetInstance().PopState, 0.2f));
        }

        return handled;
    }

    public void OnRainbowTouch() {
        if (GameData.GetInstance().GetRainbowBoosters() > 0) {
            RunBooster(PlayState.GetInstance().RunRainbowBooster);
            StatisticsManager.GetInstance().Report("booster_rainbow");
        }
    }

    public void OnDropTouch() {
        if (GameData.GetInstance().GetDropBoosters() > 0) {
            RunBooster(PlayState.GetInstance().RunDropBooster);
            StatisticsManager.GetInstance().Report("booster_drop");
        }
    }

    public void OnRotateTouch() {
        if (GameData.GetInstance().GetRotateBoosters() > 0) {
            RunBooster(PlayState.GetInstance().RunRotateBooster);
            StatisticsManager.GetInstance().Report("booster_rotate");
        }
    }

    private void RunBooster(System.Action func) {
        hidding = true;
        RunHideGuiTweens();

        // Pops this popup before invoking the booster, so the booster runs with PlayState on top.
        AddGameObject(new DNTimer(() => 
        {
            DNStateManager.GetInstance().PopState();
            func.Invoke();
        }
        , 0.2f));
    }
}
