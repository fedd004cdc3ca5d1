/*
 * Builds the three AR state templates by filling each state script's fields with children made
 * through PrefabKit. Each build starts with State, which adds a Canvas and the script to a new
 * root, then hangs buttons, labels and sprites off that root's transform. ArPlay also takes its
 * four shape lists from the AR getters of ShapePrefabs.
 */
using UnityEngine;
using static PrefabKit;

/// <summary>
/// The AR screens. The AR world (camera, stage, pedestal) is in the scene; these hold the leave
/// button, the texts and the AR shape lists.
/// </summary>
public static class StatesAr
{
    [ResourcePath(States.FIND_SURFACE_STATE)]
    static GameObject FindSurface()
    {
        ArFindSurfaceState find = State<ArFindSurfaceState>("findsurfacestate");
        Transform t = find.transform;
        find.buttonLeaveAR = Button<DNButtonUpDownColoredSprite>(t, "buttonLeaveAR", -420, 800, 120, 120);
        find.findSurfaceGO = Localised(t, "findSurface", 0, 300, "FIND_SURFACE").gameObject;
        // hand is parented to findSurfaceGO, so it shows and hides with that text; tapToStart
        // takes the same spot at (0, 300).
        find.hand = Sprite(find.findSurfaceGO.transform, "hand", 0, -250, 120, 160).gameObject;
        find.tapToStartGO = Localised(t, "tapToStart", 0, 300, "TAP_TO_START").gameObject;
        return find.gameObject;
    }

    [ResourcePath(States.AR_PLAY_STATE)]
    static GameObject ArPlay()
    {
        ARPlayState play = State<ARPlayState>("ar_playstate");
        Transform t = play.transform;
        // Each shadow sits 5 right of and 5 below its owner: the button is at (-420, 800) and its
        // shadow at (-415, 795), and the score label and its shadow repeat that offset.
        play.buttonLeaveARShadow = Sprite(t, "buttonLeaveARShadow", -415, 795, 120, 120);
        play.buttonLeaveAR = Button<DNButtonUpDownIcon>(t, "buttonLeaveAR", -420, 800, 120, 120);
        play.scoreLabelShadow = Label(t, "scoreLabelShadow", 5, 695);
        play.scoreLabel = Label(t, "scoreLabel", 0, 700);
        play.goodShapes = ShapePrefabs.ArGood();
        play.badShapes = ShapePrefabs.ArBad();
        play.balkShapes = ShapePrefabs.ArBalks();
        play.dangerShapes = ShapePrefabs.ArDanger();
        return play.gameObject;
    }

    [ResourcePath(States.AR_LOSE_STATE)]
    static GameObject ArLose()
    {
        ArLoseState lose = State<ArLoseState>("ar_losestate");
        Transform t = lose.transform;
        lose.buttonLeaveAR = Button<DNButtonUpDownIcon>(t, "buttonLeaveAR", -420, 800, 120, 120);
        lose.scoreLabel = Label(t, "scoreLabel", 0, 300);
        lose.bestScorePanel = Child(t, "bestScorePanel");
        // The label lives under bestScorePanel, so toggling the panel shows or hides it.
        lose.bestScoreLabel = Label(lose.bestScorePanel.transform, "bestScoreLabel", 0, 0);
        lose.bestScoreRibbon = Sprite(t, "bestScoreRibbon", 0, 0, 400, 100);
        lose.doubleRewardButton = Button<DNButtonUpDownIcon>(t, "doubleRewardButton", 0, -250, 300, 120);
        // rewardValueText is a child of the double-reward button, 80 right of its centre.
        lose.rewardValueText = Label(lose.doubleRewardButton.transform, "rewardValueText", 80, 0);
        lose.buttonTop = Button<DNButtonUpDownIcon>(t, "buttonTop", -150, -500, 160, 140);
        lose.buttonAds = Button<DNButtonUpDownIcon>(t, "buttonAds", 150, -500, 160, 140);
        return lose.gameObject;
    }
}
