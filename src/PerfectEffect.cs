/*
 * Shows a label and a multiplier counter that hold their screen position while the game camera
 * moves. Start fades both in over 0.3 s and out over 0.4 s after a 1 s delay. SetColor derives
 * their color from a shape color, and SetPower sets the counter text and adds a scale-and-color
 * pulse.
 */
using UnityEngine;
using UnityEngine.UI;
using Tween = DG.Tweening.Tween;
using DG.Tweening;

public class PerfectEffect : MonoBehaviour {
    public Text label;
    public Text counterLabel;

    private Camera gameCamera;


    public PerfectEffect() {
    }

    private void Start() {
        gameCamera = PlayState.GetInstance().GetGameCamera();

        label.color = new Color(label.color.r, label.color.g, label.color.b, 0f);
        label.DOFade(1f, 0.3f).SetEase(Ease.Linear);
        label.DOFade(0f, 0.4f).SetDelay(1f).SetEase(Ease.Linear);

        counterLabel.color = new Color(counterLabel.color.r, counterLabel.color.g, counterLabel.color.b, 0f);
        counterLabel.DOFade(1f, 0.3f).SetEase(Ease.Linear);
        counterLabel.DOFade(0f, 0.4f).SetDelay(1f).SetEase(Ease.Linear);

        Update();
    }

    private void Update() {
        // Subtracting the camera's local y counters its vertical movement, keeping the label 45
        // units above and the counter 45 units below.
        label.transform.localPosition = new Vector3(0f, -gameCamera.transform.localPosition.y+45f);
        counterLabel.transform.localPosition = new Vector3(0f, -gameCamera.transform.localPosition.y-45f);
    }

    public void SetPower(int power) {
        // A power of 1 or less shows no counter; e.g. 3 shows "x3", grows to 1.7 scale starting at
        // 0.4 s and shrinks back to 1 starting at 0.65 s.
        if(power > 1) {
            counterLabel.text = "x" + power;

            counterLabel.transform.DOScale(1.7f, 0.25f).SetDelay(0.4f);
            counterLabel.transform.DOScale(1f, 0.25f).SetDelay(0.65f);

            if(GameData.GetInstance().IsNightMode()) {
                // Both targets come from the color at call time, so SetColor has to run before
                // SetPower for the pulse to end on the right shade.
                counterLabel.DOColor(counterLabel.color + new Color(0.15f,0.15f,0.15f,0f), 0.25f).SetDelay(0.4f).SetEase(Ease.Linear);
                counterLabel.DOColor(counterLabel.color, 0.25f).SetDelay(0.65f).SetEase(Ease.Linear);
            }
            else {
                counterLabel.DOColor(counterLabel.color - new Color(0.05f,0.05f,0.05f,0f), 0.25f).SetDelay(0.4f).SetEase(Ease.Linear);
                counterLabel.DOColor(counterLabel.color, 0.25f).SetDelay(0.65f).SetEase(Ease.Linear);
            }
        }
        else {
            counterLabel.text = string.Empty;
        }
    }

    public void SetColor(Color shape_color) {
        if(GameData.GetInstance().IsNightMode()) {
            label.color = shape_color + new Color(0.23f,0.23f,0.23f,0f);
            counterLabel.color = shape_color + new Color(0.23f,0.23f,0.23f,0f);
        }
        else {
            label.color = shape_color - new Color(0.13f,0.13f,0.13f,0f);
            counterLabel.color = shape_color - new Color(0.13f,0.13f,0.13f,0f);
        }
    }
}
