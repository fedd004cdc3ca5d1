/*
 * Popup for one special character: SetNumber shows its sprite, description and progress, and close
 * or the Android back button hides the popup and pops it after 0.2 s, only once.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class CharacterDescriptionState : DNGameState {
    public DNButtonUpDownIcon buttonPlay;
    public DNGuiObject buttonClose;
    public Text descriptionText;
    public Text progress;
    private bool hidding;
    public GameObject panel;
    public SpriteRenderer shape;

    public override void Init() {
        buttonPlay.SetHandler(OnPlayTouch);
        buttonClose.SetHandler(OnCloseTouch);
    }

    public void SetNumber(int number) 
    {
        shape.sprite = Shapes.GetInstantce().specialShapes[number].GetComponentInChildren<SpriteRenderer>().sprite;

        var w = 180 / shape.bounds.size.x;
        var h = 180 / shape.bounds.size.y;

        // Scales the sprite to fit a 180 by 180 box: bounds of 360 by 240 give 0.5 and 0.75, and
        // the smaller value, 0.5, is used.
        shape.transform.localScale = Vector3.one * Mathf.Min(w, h);

        descriptionText.text = GameData.GetInstance().GetCharacterChallengeDesctiption(number);
        progress.text = GameData.GetInstance().GetCharacterChallengeProgress(number);
    }

    void OnCloseTouch() {
        if (hidding) {
            return;
        }
        hidding = true;
        RunHideGuiTweens();
        AddGameObject(new DNTimer(() => { DNStateManager.GetInstance().PopState(); }, 0.2f));
    }

    public override void OnAndroidBackTouch() {
        OnCloseTouch();
    }

    public void OnPlayTouch() {

    }
}
