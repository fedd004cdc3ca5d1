/*
 * Builds the character list, character description and unlock templates. Each starts from State
 * and fills the state's fields with sprites, labels and buttons from PrefabKit. Only the unlock
 * screen's play button is a TextButton, labelled by the PLAY string id.
 */
using UnityEngine;
using static PrefabKit;

/// <summary>
/// The character list and its popups. The list lays out its grid and the dotted line in balls and
/// moves the white bars itself; the top bar holds back, counter and stars.
/// </summary>
public static class StatesCharacters
{
    [ResourcePath(States.SELECT_CHARACTER_STATE)]
    static GameObject SelectCharacter()
    {
        SelectCharacterState list = State<SelectCharacterState>("selectcharacterstate");
        Transform t = list.transform;
        list.balls = Child(t, "balls");
        // dottedLine sits under balls, so it moves with the grid; at 900 by 10 it is 100 narrower
        // than the 1000-wide world.
        list.dottedLine = Sprite(list.balls.transform, "dottedLine", 0, 0, 900, 10);
        list.whiteTop = Sprite(t, "whiteTop", 0, 0, 50, 50);
        list.whiteBottom = Sprite(t, "whiteBottom", 0, 0, 50, 50);
        list.buttonBack = Button<DNButtonUpDownIcon>(t, "buttonBack", -420, 780, 120, 120);
        list.challengesCounter = Label(t, "challengesCounter", 0, 780);
        list.coins = Label(t, "coins", 420, 780);
        // The 80 by 80 stars shop button sits at x = 250, between the centred counter and the
        // coins at x = 420.
        list.buttonStarsShop = Button<DNButtonUpDownIcon>(t, "buttonStarsShop", 250, 780, 80, 80);
        return list.gameObject;
    }

    [ResourcePath(States.CHARACTER_DESCRIPTION_STATE)]
    static GameObject CharacterDescription()
    {
        CharacterDescriptionState description = State<CharacterDescriptionState>("characterdescriptionstate");
        Transform t = description.transform;
        // A blank 180 by 180 sprite holds the character picture; the unlock screen uses the same
        // size 50 units lower.
        description.shape = Sprite(t, "shape", 0, 200, 180, 180);
        description.descriptionText = Label(t, "descriptionText", 0, 0);
        description.progress = Label(t, "progress", 0, -120);
        description.buttonPlay = Button<DNButtonUpDownIcon>(t, "buttonPlay", 0, -300, 300, 160);
        description.buttonClose = Button<DNButtonUpDownIcon>(t, "buttonClose", 380, 400, 100, 100);
        return description.gameObject;
    }

    [ResourcePath(States.CHARACTER_UNLOCK_STATE)]
    static GameObject CharacterUnlocked()
    {
        CharacterUnlockedState unlocked = State<CharacterUnlockedState>("characterunlockstate");
        Transform t = unlocked.transform;
        unlocked.shape = Sprite(t, "shape", 0, 150, 180, 180);
        unlocked.buttonPlay = TextButton(t, "buttonPlay", 0, -300, "PLAY", 300, 160);
        unlocked.buttonClose = Button<DNButtonUpDownIcon>(t, "buttonClose", 380, 400, 100, 100);
        return unlocked.gameObject;
    }
}
