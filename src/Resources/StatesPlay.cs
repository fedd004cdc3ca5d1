/*
 * Builds the play-scene template and the overlays shown during a run. Play fills PlayState with
 * the world under layer, the HUD, spare sprite sets, materials and the 2D shape lists that
 * ShapePrefabs hands out. The other states here are small overlays. Tutorial and TapToContinue
 * pass false to State, so their roots carry no Canvas.
 */
using UnityEngine;
using UnityEngine.UI;
using static PrefabKit;

/// <summary>
/// The play scene and the screens over a run. The world (pedestal, goal line, crown, shapes) sits
/// in layer; the pedestal's top is at y = -500, so the goal line starts at 0.
/// </summary>
public static class StatesPlay
{
    /// <summary>
    /// Returns count separate blank sprites of one size, each with its own texture.
    /// </summary>
    static Sprite[] Sprites(int count, float w, float h)
    {
        Sprite[] sprites = new Sprite[count];
        for (int i = 0; i < count; i++)
        {
            sprites[i] = Blank(w, h);
        }
        return sprites;
    }

    [ResourcePath(States.PLAY_STATE)]
    static GameObject Play()
    {
        PlayState play = State<PlayState>("playstate");
        Transform t = play.transform;
        play.layer = Child(t, "layer").transform;
        play.pedestal = Sprite(play.layer, "pedestal", 0, -700, 300, 400).gameObject;
        // The local corners at ±150 and ±200 trace the outline of the 300 by 400 pedestal sprite,
        // which is centred on its object.
        play.pedestal.AddComponent<PolygonCollider2D>().points = new Vector2[] { new Vector2(-150, -200), new Vector2(-150, 200), new Vector2(150, 200), new Vector2(150, -200) };
        play.goalLine = Sprite(play.layer, "goalLine", 0, 0, 1000, 6);
        play.bestScoreCrown = Sprite(play.layer, "bestScoreCrown", -440, 0, 60, 50);
        play.cloudsLayer = Child(t, "cloudsLayer");
        play.particlesLayer = Child(t, "particlesLayer").transform;
        play.resultFlag = Sprite(t, "resultFlag", -440, 0, 60, 60);
        // The extension is placed 440 right of the flag at x = -440, so its 1000 width is centred
        // on x = 0 like the goal line; as a child it follows the flag up and down.
        play.resultFlagExtended = Sprite(play.resultFlag.transform, "resultFlagExtended", 440, 0, 1000, 6);
        play.scoreLabel = Painted(Label(t, "scoreLabel", 0, 0));
        play.nextFigureFrame = Sprite(t, "nextFigureFrame", -400, 700, 140, 140);
        play.coinsText = Painted(Label(t, "coinsText", 420, 830));
        play.buttonPause = Button<DNButtonUpDownColoredSprite>(t, "buttonPause", -420, 830, 100, 100);
        play.buttonBoosters = Button<DNButtonUpDownIcon>(t, "buttonBoosters", 400, -760, 140, 140);
        // The spare pedestal sprites match the 300 by 400 pedestal.
        play.pedestals = Sprites(3, 300, 400);
        play.dayLightHouses = Sprites(4, 100, 300);
        play.nightLighthouses = Sprites(4, 100, 300);
        play.dayBoats = Sprites(2, 200, 100);
        play.nightBoats = Sprites(2, 200, 100);
        // Shaders are looked up by name when the template is built. Each PhysicsMaterial2D below
        // sets only the property shown and keeps its defaults for the rest.
        play.defaultMaterial = new Material(Shader.Find("Sprites/Default"));
        play.additiveMaterial = new Material(Shader.Find("Particles/Additive"));
        play.bounceMaterial = new PhysicsMaterial2D { bounciness = 0.6f };
        play.superBounceMaterial = new PhysicsMaterial2D { bounciness = 0.9f };
        play.slickMaterial = new PhysicsMaterial2D { friction = 0 };
        play.goodShapes = ShapePrefabs.Good();
        play.badShapes = ShapePrefabs.Bad();
        play.balkShapes = ShapePrefabs.Balks();
        play.dangerShapes = ShapePrefabs.Danger();
        play.trailerShapes = ShapePrefabs.Trailer();
        play.bonusBalks = ShapePrefabs.BonusBalks();
        play.particles = ShapePrefabs.Particles();
        play.tutorialFigures = ShapePrefabs.Tutorial();
        return play.gameObject;
    }

    [ResourcePath(States.TUTORIAL_ANIMATION_STATE)]
    static GameObject Tutorial()
    {
        // false leaves the root without a Canvas; this screen has sprites and no buttons.
        TutorialAnimationState tutorial = State<TutorialAnimationState>("tutorialanimationstate", false);
        Transform t = tutorial.transform;
        tutorial.shader = Sprite(t, "shader", 0, 0, 100, 100);
        tutorial.shape = Sprite(t, "shape", 0, 254, 140, 140);
        tutorial.hand = Sprite(t, "hand", 230, -300, 120, 160);
        return tutorial.gameObject;
    }

    /// <summary>The panel is the modal: a tap outside it declines the continue.</summary>
    [ResourcePath(States.CONTINUE_FOR_ADS_STATE)]
    static GameObject ContinueForAds()
    {
        ContinueForAdsState offer = State<ContinueForAdsState>("continueforadsstate");
        Transform t = offer.transform;
        offer.modal = Sprite(t, "panel", 0, 0, 600, 600);
        // modal and panel are one object: modal is the 600 by 600 panel renderer, and panel is its
        // GameObject.
        offer.panel = offer.modal.gameObject;
        offer.progressCircle = Sprite(t, "progressCircle", 0, 0, 440, 440).gameObject;
        // As a DNFlatRoundButton, the window gets a radius of 200 from Button, so the 440 progress
        // circle leaves a 20-unit ring around it.
        offer.window = Button<DNFlatRoundButton>(t, "window", 0, 0, 400, 400);
        return offer.gameObject;
    }

    [ResourcePath(States.LOSE_STATE)]
    static GameObject Lose()
    {
        LoseState lose = State<LoseState>("losestate");
        Transform t = lose.transform;
        lose.scoreLabel = Label(t, "scoreLabel", 0, 300);
        lose.bestScorePanel = Child(t, "bestScorePanel");
        lose.bestScoreLabel = Label(lose.bestScorePanel.transform, "bestScoreLabel", 0, 0);
        lose.bestScoreRibbon = Sprite(t, "bestScoreRibbon", 0, 0, 400, 100);
        lose.doubleRewardButton = Button<DNButtonUpDownIcon>(t, "doubleRewardButton", 0, -250, 300, 120);
        // This label is kept in no field; it stays a child of the double-reward button at x = -50,
        // beside rewardValueText at 80.
        Label(lose.doubleRewardButton.transform, "text_double", -50, 0);
        lose.rewardValueText = Label(lose.doubleRewardButton.transform, "rewardValueText", 80, 0);
        lose.buttonShare = Button<DNButtonUpDownIcon>(t, "buttonShare", -300, -500, 160, 140);
        lose.buttonLeaderboard = Button<DNButtonUpDownIcon>(t, "buttonLeaderboard", 0, -500, 160, 140);
        lose.buttonNoAds = Button<DNButtonUpDownIcon>(t, "buttonNoAds", 300, -500, 160, 140);
        lose.tapToRestartLabel = Localised(t, "tapToRestartLabel", 0, -700, "TAP_TO_RESTART").gameObject;
        // shader is a 1000 by 1780 sprite centred on the root.
        lose.shader = Sprite(t, "shader", 0, 0, 1000, 1780).gameObject;
        return lose.gameObject;
    }

    [ResourcePath(States.PAUSE_STATE)]
    static GameObject Pause()
    {
        PauseState pause = State<PauseState>("pausestate");
        // Continue sits at y = 100 and exit at y = -200, both 200 tall, so 100 units separate
        // them.
        pause.continueButton = Button<DNButtonUpDownIcon>(pause.transform, "continueButton", 0, 100, 300, 200);
        pause.exitButton = Button<DNButtonUpDownIcon>(pause.transform, "exitButton", 0, -200, 300, 200);
        return pause.gameObject;
    }

    /// <summary>A row over the boosters button; each count sits on its button's corner.</summary>
    [ResourcePath(States.BOOSTERS_STATE)]
    static GameObject Boosters()
    {
        BoostersState boosters = State<BoostersState>("boostersstate");
        Transform t = boosters.transform;
        boosters.buttonBoosterRainbow = Button<DNButtonUpDownIcon>(t, "buttonBoosterRainbow", -250, -500, 200, 200);
        // The rainbow and drop counts sit at (70, 70) inside their 200 by 200 buttons' corners.
        boosters.rainbowText = Label(boosters.buttonBoosterRainbow.transform, "rainbowText", 70, 70);
        boosters.buttonBoosterDrop = Button<DNButtonUpDownIcon>(t, "buttonBoosterDrop", 0, -500, 200, 200);
        boosters.dropText = Label(boosters.buttonBoosterDrop.transform, "dropText", 70, 70);
        boosters.buttonBoosterRotate = Button<DNButtonUpDownIcon>(t, "buttonBoosterRotate", 250, -500, 200, 200);
        boosters.rotateMark = Sprite(boosters.buttonBoosterRotate.transform, "rotateMark", 70, 70, 50, 50);
        // The rotate count hangs under rotateMark rather than the button, so it moves and hides
        // with the mark.
        boosters.rotateText = Label(boosters.rotateMark.transform, "rotateText", 0, 0);
        return boosters.gameObject;
    }

    [ResourcePath(States.TAP_TO_CONTINUE_STATE)]
    static GameObject TapToContinue()
    {
        // A bare state root, with no Canvas and no children.
        return State<TapToContinueState>("taptocontinuestate", false).gameObject;
    }
}
