/*
 * Popup describing one challenge before it starts. SetData stores the number, the daily flag and
 * the type, and writes the header and description; Play pushes a transition carrying those three
 * values, so SetData must run before Play is pressed. Close and the Android back button hide the
 * popup and pop it after 0.2 s, only once.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ChallengeDescriptionState : DNGameState {
    public DNButtonUpDownIcon buttonPlay;
    public DNGuiObject buttonClose;
    public Text header;
    public Text descriptionText;

    private int number;
    private bool daily;
    private bool hidding;
    ChallengeType challengeType;

    public override void Init() {
        buttonPlay.SetHandler(RunChallenge);
        buttonClose.SetHandler(OnCloseTouch);
    }

    public void SetData(int number, bool daily, ChallengeType challenge_type) {
        this.daily = daily;
        this.number = number;
        this.challengeType = challenge_type;

        // number is zero-based and is shown as number + 1.
        header.text = DNStringManager.GetInstance().GetString("CHALLENGE") + " " + (number + 1);

        if (header.preferredWidth > 500) {
            // Headers wider than 500 shrink to fit: a width of 625 gives a scale of 0.8.
            header.transform.localScale = Vector3.one * 500 / header.preferredWidth;
        }

        if (daily) {
            descriptionText.text = GameData.GetInstance().GetDaylyChallenge(number).GetDescription();
        }
        else {
            // For a type other than normal or special, the description is left as it was.
            switch (challenge_type)
            {
                case ChallengeType.normal:
                    descriptionText.text = new Challenges().all[number].GetDescription();
                    break;
                case ChallengeType.special:
                    descriptionText.text = new Challenges().special[number].GetDescription();
                    break;
            }
        }
    }

    void OnCloseTouch() {
        if (hidding) {
            return;
        }
        hidding = true;
        RunHideGuiTweens();
        AddGameObject(new DNTimer(() => {DNStateManager.GetInstance().PopState();}, 0.2f));
    }

    public override void OnAndroidBackTouch() {
        OnCloseTouch();
    }

    public void RunChallenge() {
        DNStateManager.GetInstance().PushState<DescriptionToChallengeTransitionState>().
            SetNumber(number, daily, challengeType);
    }
}
