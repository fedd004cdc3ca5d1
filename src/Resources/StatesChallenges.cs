/*
 * Builds the challenge list and challenge description templates from PrefabKit parts.
 * SelectChallenge puts the daily block under balls, gives it TextMesh header and timer, and copies
 * a challenge button template three times into it. ChallengeDescription is a header, a text and
 * two buttons.
 */
using UnityEngine;
using static PrefabKit;

/// <summary>
/// The challenge list and its description popup. The list lays out its grid in balls and moves the
/// white bars and the daily row itself; the daily row scrolls with the grid in balls; the top bar
/// holds back, counter and stars.
/// </summary>
public static class StatesChallenges
{
    /// <summary>
    /// The daily header and timer are TextMesh objects with a MeshRenderer beside them, not UI
    /// Texts.
    /// </summary>
    static TextMesh Mesh(Transform parent, string name, float x, float y)
    {
        TextMesh mesh = Child<TextMesh>(parent, name, x, y);
        mesh.gameObject.AddComponent<MeshRenderer>();
        return mesh;
    }

    [ResourcePath(States.SELECT_CHALLENGE_STATE)]
    static GameObject SelectChallenge()
    {
        SelectChallengeState list = State<SelectChallengeState>("selectchallengestate");
        Transform t = list.transform;
        list.balls = Child(t, "balls");
        list.whiteTop = Sprite(t, "whiteTop", 0, 0, 50, 50);
        list.whiteBottom = Sprite(t, "whiteBottom", 0, 0, 50, 50);
        list.buttonBack = Button<DNButtonUpDownIcon>(t, "buttonBack", -420, 780, 120, 120);
        list.challengesCounter = Label(t, "challengesCounter", 0, 780);
        list.coinsText = Label(t, "coinsText", 420, 780);
        list.dailyChallengesGO = Child(list.balls.transform, "dailyChallenges");
        Transform daily = list.dailyChallengesGO.transform;
        list.daylyChallengesHeader = Mesh(daily, "daylyChallengesHeader", 0, 60);
        // The timer and rewardData share the spot (0, -200) inside the daily block.
        list.daylyChallengesTimer = Mesh(daily, "daylyChallengesTimer", 0, -200);
        list.rewardData = Child(daily, "rewardData", 0, -200);
        list.dailyChallengeButtons = new ChallengeButton[3];
        // prefabs/challenge_button must load and carry a ChallengeButton, or this line fails
        // before any copy is made.
        ChallengeButton template = ((GameObject)Resources.Load("prefabs/challenge_button")).GetComponent<ChallengeButton>();
        for (int i = 0; i < 3; i++)
        {
            ChallengeButton button = Object.Instantiate(template, daily);
            button.name = "dailyChallenge" + (i + 1);
            // The copies land at x = -300, 0 and 300 with y = -100, scaled to 0.8; the array size
            // and the loop count are both 3.
            button.transform.localPosition = new Vector3(-300 + 300 * i, -100);
            button.transform.localScale = Vector3.one * 0.8f;
            list.dailyChallengeButtons[i] = button;
        }
        return list.gameObject;
    }

    [ResourcePath(States.CHALLENGE_DESCRIPTION_STATE)]
    static GameObject ChallengeDescription()
    {
        ChallengeDescriptionState description = State<ChallengeDescriptionState>("challengedescriptionstate");
        Transform t = description.transform;
        description.header = Label(t, "header", 0, 400);
        description.descriptionText = Label(t, "descriptionText", 0, 100);
        description.buttonPlay = Button<DNButtonUpDownIcon>(t, "buttonPlay", 0, -300, 300, 160);
        description.buttonClose = Button<DNButtonUpDownIcon>(t, "buttonClose", 380, 400, 100, 100);
        return description.gameObject;
    }
}
