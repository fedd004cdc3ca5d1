/*
 * Shows a popup for a newly unlocked special character. Init arms a 0.75-second timer that plays
 * three sounds and only then allows the popup to close. SetNumber picks the character's sprite and
 * must be called before the player can choose Play. Both the Play and Close paths go through
 * OnCloseTouch, which hides the GUI, pops this state and then asks GameData to check for further
 * unlocks.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class CharacterUnlockedState : DNGameState
{
    public DNGuiObject buttonPlay;

    public DNGuiObject buttonClose;

    public Text descriptionText;

    private int number;

    public GameObject panel;

    public SpriteRenderer shape;

    private bool showed;

    public override void Init()
    {
        buttonPlay.SetHandler(OnPlayTouch);
        buttonClose.SetHandler(OnCloseTouch);

        // Until this timer fires, showed is false and OnCloseTouch ignores every close request,
        // including Play and the Android back key.
        AddGameObject(new DNTimer(delegate
        {
            showed = true;

            DNSoundManager.GetInstance().PlaySound("correct_" + 1, 0.6f);
            DNSoundManager.GetInstance().PlaySound("correct_" + 3, 0.6f);
            DNSoundManager.GetInstance().PlaySound("correct_" + 5, 0.6f);
        }, 0.75f));
    }

    public void SetNumber(int number)
    {
        this.number = number;

        shape.sprite = Shapes.GetInstantce().specialShapes[number].GetComponentInChildren<SpriteRenderer>().sprite;

        // Scales the sprite uniformly so it fits a 180-unit box without distortion. For example,
        // bounds of 90 by 60 give xs = 2 and ys = 3, so the scale is 2 and the result is 180 by
        // 120.
        var xs = 180 / shape.bounds.size.x;
        var ys = 180 / shape.bounds.size.y;

        shape.transform.localScale = Vector3.one * Mathf.Min(xs, ys);
    }

    private void OnCloseTouch()
    {
        if (showed) {
            // Clearing the flag first blocks a second close while the hide tweens and the
            // 0.3-second timer are still running.
            showed = false;
            RunHideGuiTweens();

            AddGameObject(new DNTimer(delegate {
                DNStateManager.GetInstance().PopState();
                // This runs after the pop, so any further unlock popup is raised once this state
                // is gone.
                GameData.GetInstance().CheckNewCharacterUnlocked();
            }, 0.3f));
        }
    }

    public override void OnAndroidBackTouch()
    {
        OnCloseTouch();
    }

    public void OnPlayTouch()
    {
        // The character is selected here even if the close below is ignored because the popup has
        // not finished showing.
        GameData.GetInstance().SetCurrentCharacter(number, false);

        // The main-menu button is refreshed only when a main menu instance exists.
        if (MainMenuState.g_instance)
            MainMenuState.g_instance.InitCharacterButton();

        OnCloseTouch();
    }
}
