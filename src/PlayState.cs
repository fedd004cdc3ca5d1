/*
 * Runs one round of a stacking game, in either free play or a challenge. Init sets the global 2D
 * physics values and takes the starting tower top from the pedestal. RunGame fades the HUD in and
 * puts the first shape in hand. A touch moves the shape in hand (spawnedShape) into currentShape
 * for dragging, and release drops it under physics. When a shape settles, OnShapeSleep re-measures
 * the tower top, updates score, camera and result flag, then DoNextStep either hands over the next
 * shape or handles a goal. The state field gates most of these steps once the round is lost or a
 * challenge has ended. The later methods stage the upgrade reveals as chains of DNTimer callbacks.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using GameAnalyticsSDK;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

/// <summary>
/// Shapes, the pedestal, the HUD and the camera are set per round. The static instance always
/// refers to the most recently initialised round.
/// </summary>
public class PlayState : DNGameState
{
    public Material additiveMaterial;
    public Material defaultMaterial;
    public GameObject[] tutorialFigures;
    public SpriteRenderer coinsIcon;
    public Text coinsText;
    public Sprite[] pedestals;
    private Sprite[] lighthouses;
    public Sprite[] dayLightHouses;
    public Sprite[] nightLighthouses;
    private Sprite[] boats;
    public Sprite[] dayBoats;
    public Sprite[] nightBoats;
    public PhysicsMaterial2D bounceMaterial;
    public PhysicsMaterial2D superBounceMaterial;
    public PhysicsMaterial2D slickMaterial;
    public SpriteRenderer goalLine;
    public SpriteRenderer resultFlag;
    public SpriteRenderer resultFlagExtended;
    public GameObject testShape;
    /// <summary>
    /// Tint palette read by NextColor through colorIterator modulo its length, so shapes settling
    /// one after another get neighbouring entries.
    /// </summary>
    private readonly Color[] nightColorSchemes = new Color[]
    {
        DNUtils.ToUnityColor(0xEC7070), //0
        DNUtils.ToUnityColor(0x91CD3A), //1
        DNUtils.ToUnityColor(0xA995D9), //2
        DNUtils.ToUnityColor(0xE5E249), //3
        DNUtils.ToUnityColor(0x80D7FF), //4
        DNUtils.ToUnityColor(0xFC926A), //5
        DNUtils.ToUnityColor(0x3AE55B), //6
        DNUtils.ToUnityColor(0xEC7DA7), //7
        DNUtils.ToUnityColor(0x7A90E9), //8
        DNUtils.ToUnityColor(0x55E9BE), //9
        DNUtils.ToUnityColor(0xFABE67), //10
        DNUtils.ToUnityColor(0x5175DE), //11
        DNUtils.ToUnityColor(0x42C45B), //12
        DNUtils.ToUnityColor(0xEC91EA), //13
        DNUtils.ToUnityColor(0x4D8DFF), //14
        DNUtils.ToUnityColor(0xB7E517), //15
        DNUtils.ToUnityColor(0x9378D7), //16
        DNUtils.ToUnityColor(0x54CBFF), //17
    };

    /// <summary>
    /// Has the same 18 entries as the night palette, so a colorIterator value maps to the same slot
    /// in either mode.
    /// </summary>
    private readonly Color[] dayColorSchemes = new Color[]
    {
        DNUtils.ToUnityColor(0xE78181),
        DNUtils.ToUnityColor(0x9AD546),
        DNUtils.ToUnityColor(0xA698C9),
        DNUtils.ToUnityColor(0xF5CE87),
        DNUtils.ToUnityColor(0x85D1F3),
        DNUtils.ToUnityColor(0xF79A78),
        DNUtils.ToUnityColor(0x6AD27E),
        DNUtils.ToUnityColor(0xE989AD),
        DNUtils.ToUnityColor(0x7A90E9),
        DNUtils.ToUnityColor(0x47D8C0),
        DNUtils.ToUnityColor(0x47D8C0),
        DNUtils.ToUnityColor(0x5C97D7),
        DNUtils.ToUnityColor(0x6AF0C9),
        DNUtils.ToUnityColor(0xE2A2E1),
        DNUtils.ToUnityColor(0x7CA7E2),
        DNUtils.ToUnityColor(0xBBD94F),
        DNUtils.ToUnityColor(0x9881D2),
        DNUtils.ToUnityColor(0x66BBF7),
    };

    /// <summary>
    /// Reads night mode at each call, so switching mode mid-round changes the next colour without
    /// resetting colorIterator.
    /// </summary>
    private Color[] GetCurrentColorSchemes()
    {
        if (GameData.GetInstance().IsNightMode())
        {
            return nightColorSchemes;
        }

        return dayColorSchemes;
    }

    /// <summary>
    /// Used both as the preview's fade and scale duration and as the delay InitNextShape waits
    /// before refreshing the preview.
    /// </summary>
    private readonly float nextShapeAnimationTime = 0.15f;
    /// <summary>
    /// Tint for new shapes. It is applied when a shape is spawned and again when it moves to the
    /// hand, because NextColor may advance in between.
    /// </summary>
    private Color colorScheme;
    private ChallengeBase challenge;
    private bool isDailyChallenge;

    public GameObject pedestal;

    public SpriteRenderer nextFigureFrame;
    private SpriteRenderer nextShapeSprite;

    public SpriteRenderer bestScoreCrown;

    public GameObject cloudsLayer;

    /// <summary>
    /// Turned on by the fourth perfect landing in a row and cleared by StopPerfectLandingCounter.
    /// While on, new shapes are lit, collisions throw sparks, and perfect landings pay a coin
    /// instead of showing text.
    /// </summary>
    private bool burnMode;

    /// <summary>
    /// The mode flags here and below are set by the public Set* methods. Each flag only affects
    /// shapes spawned, or gravity applied, after it is set.
    /// </summary>
    private bool windMode;
    private bool randomRotationMode;

    private ChallengeType challengeType;

    /// <summary>
    /// Coin count when RunGame starts. The lose state gets the difference as coins earned this
    /// round.
    /// </summary>
    private int startCoinsCount;

    /// <summary>
    /// waitNextState is set by Lose and CompleteChallenge. It blocks picking up and dropping
    /// shapes, settle handling, DoNextStep and bonus balks until Resurrect,
    /// ResurrectAfterFirstMistake or a booster sets waitInput again.
    /// </summary>
    private GamePlayState state = GamePlayState.waitInput;

    private enum GamePlayState : int
    {
        waitInput = 0,
        waitNextState = 1
    }

    //Sprites
    private SpriteRenderer aim;

    /// <summary>
    /// Prefab pools that SpawnNewShape picks from according to shapesCount and goalsReachedCounter.
    /// </summary>
    public List<GameObject> badShapes = new List<GameObject>();
    public List<GameObject> goodShapes = new List<GameObject>();
    public List<GameObject> balkShapes = new List<GameObject>();
    public List<GameObject> dangerShapes = new List<GameObject>();

    /// <summary>
    /// Used in place of all the other pools when DNConstants.FORBID_TETRIS_SHAPES is set.
    /// </summary>
    public List<GameObject> trailerShapes = new List<GameObject>();

    public List<GameObject> trailerSpecialShapes = new List<GameObject>();

    /// <summary>
    /// SpawnBonusBalk indexes entries 0 to 3 by goalsReachedCounter, so at least four are needed.
    /// </summary>
    public List<GameObject> bonusBalks = new List<GameObject>();

    /// <summary>
    /// Last shape that settled. OnReachGoalHeight blinks it, and OnShapeSleep sets it before
    /// calling DoNextStep.
    /// </summary>
    private ShapeController lastSpawnedShape;
    /// <summary>
    /// Kept inactive until MoveShapeFromNextToHand activates it and replaces it with a fresh one.
    /// </summary>
    private GameObject nextShape; //Фигура в углу, которая будет в руке, после того, как брошенная улетит

    //Score
    private float touchX;
    /// <summary>
    /// Repositioned every frame 45 units above the result flag.
    /// </summary>
    public Text scoreLabel;

    private Camera gameCamera;

    /// <summary>
    /// World Y of the highest collider vertex in allObjects. It is recomputed on each settle, and
    /// the hand position is derived from it.
    /// </summary>
    private float towerOffsetY = 0;
    /// <summary>
    /// Tower top at Init, when allObjects holds only the pedestal. It is the baseline for score,
    /// goal line and best-score crown.
    /// </summary>
    private float startTowerOffsetY = 0;

    /// <summary>
    /// Goal as height above the baseline. It starts at 500 and OnReachGoalHeight raises it after
    /// each goal.
    /// </summary>
    private float goalHeight = 500;

    private int goalsReachedCounter;

    public Transform layer;
    public Transform particlesLayer;
    /// <summary>
    /// Assigned in Init, so GetInstance returns null before the first round initialises.
    /// </summary>
    private static PlayState instance;
    private static readonly float projectMaxLinearCorrection = Physics2D.maxLinearCorrection;

    public List<GameObject> particles;

    /// <summary>
    /// Extents of the held shape relative to its X position, written by InitAim. SpawnBonusBalk
    /// overwrites them, and the next pickup recalculates them.
    /// </summary>
    private float leftEdge;
    private float rightEdge;

    /// <summary>
    /// The shape being dragged. spawnedShape is the shape sitting in hand waiting for a touch.
    /// OnMouseDown moves a shape from the second to the first, and CancelDrag moves it back.
    /// </summary>
    private GameObject currentShape;
    private GameObject spawnedShape;

    /// <summary>
    /// Also used as the linear sleep tolerance, in units per second.
    /// </summary>
    private const float gap = 15;

    private bool rotatingFigures;
    private bool rock;
    private float rockValue;

    private bool noTimeToAimMode;
    /// <summary>
    /// Seconds since the shape reached the hand or was picked up. After 0.85 s in no-time-to-aim
    /// mode the shape is dropped automatically.
    /// </summary>
    private float aimTime;

    /// <summary>
    /// The pedestal first, then each dropped shape and bonus balk in drop order. Shapes join only
    /// when they are dropped, and Lose removes the last entry.
    /// </summary>
    private List<GameObject> allObjects = new List<GameObject>();

    public DNGuiObject buttonPause;
    public DNButtonUpDownIcon buttonBoosters;

    /// <summary>
    /// Countdown to the next character special shape. Only SpawnNewShape decrements it.
    /// </summary>
    private int shapesToNextSpecialShape;

    /// <summary>
    /// Number of settles handled this round. It drives the shape pattern and the tutorial figure
    /// index, and ResurrectAfterFirstMistake resets it.
    /// </summary>
    private int shapesCount;
    private int score;
    /// <summary>
    /// Limits the round to one ad-based resurrection.
    /// </summary>
    private bool wasResurrection;

    private Color[] pappersColors = new Color[]
    {
        DNUtils.ToUnityColor(0xFAE449),
        DNUtils.ToUnityColor(0xF75F6F),
        DNUtils.ToUnityColor(0x00B7F7),
        DNUtils.ToUnityColor(0x0AE572),
        DNUtils.ToUnityColor(0xAF9BF5),
    };

    /// <summary>
    /// Derived from camera height in ShowLoseAnimation, and used as the duration of the zoom and
    /// pan.
    /// </summary>
    private float loseAnimationTime;

    /// <summary>
    /// Init overwrites this with a random start before the first NextColor call.
    /// </summary>
    private int colorIterator = -1;

    /// <summary>
    /// Set by PlayWinSound and cleared at the start of each UpdateLogic, so it mutes perfect chimes
    /// only for the rest of that frame.
    /// </summary>
    private bool forbidPerfectSound;
    /// <summary>
    /// Index of the next rising chime, from correct_1 up to correct_8.
    /// </summary>
    private int soundCounter = 1;
    /// <summary>
    /// Perfect landings in a row. Non-perfect landings reset it to zero.
    /// </summary>
    private int perfectCounter;

    private bool reboundMode;
    private bool superReboundMode;
    private bool slickMode;
    private bool lowGravityMode;

    /// <summary>
    /// Sparrows spawned by upgrades. All of them fly away when the first shape of the round drops.
    /// </summary>
    private List<SparrowController> sparrows = new List<SparrowController>();
    private bool smallShapesMode;
    private bool bigShapesMode;
    private bool highGravityMode;

    //Анимируется или нет?
    private bool cancelMoving;

    /// <summary>
    /// Null unless CreateWater ran. ShowLoseAnimation checks it before rescaling.
    /// </summary>
    private WaterController water;

    private GameObject boat;

    private Clouds clouds;

    private SharkController shark;

    private GameObject lighthouse;

    /// <summary>
    /// Index below which every tower object has already been found off-screen, so
    /// DisableHiddenStaticBodies starts from here.
    /// </summary>
    private int disableIterator;

    /// <summary>
    /// Stops BlinkCoins from stacking a second flash on one that is still running.
    /// </summary>
    private bool priceBlinking;

    private Color[] burnColors = new Color[]
    {
        DNUtils.ToUnityColor(0xFF5A00),
        DNUtils.ToUnityColor(0xFF9A00),
        DNUtils.ToUnityColor(0xFFCE00),
        DNUtils.ToUnityColor(0xFFE808),
    };

    /// <summary>
    /// Ensures at most one best-score plane per round.
    /// </summary>
    private bool wasHighscore;

    public static PlayState GetInstance()
    {
        return instance;
    }

    /// <summary>
    /// Order matters here. The palette start is shuffled before NextColor, and the physics globals
    /// are set before the tower is measured. startTowerOffsetY is read before SetGoalHeight and the
    /// crown placement, because both add to it.
    /// </summary>
    public override void Init()
    {
        buttonPause.SetHandler(OnPauseTouch);
        buttonBoosters.SetHandler(OnBoostersTouch);

        buttonPause.gameObject.SetActive(false);


        instance = this;
        base.Init();

        // UnityEngine.Random's integer Range excludes the maximum, so the first special shape is
        // due after 2 to 5 eligible spawns.
        shapesToNextSpecialShape = Random.Range(2, 6);

        ApplyDayOrNight();
        SmartShuffleColors();
        NextColor();


        gameCamera = GameObject.Find("GameCamera").GetComponent<Camera>();
        gameCamera.orthographicSize = DNStateManager.GetInstance().camera2D.orthographicSize;
        gameCamera.transform.localPosition = Vector3.zero;

        allObjects.Add(pedestal);
        //Создаём объекты, которые входят в "башню"
        Physics2D.gravity = new Vector2(0, -981f) * 1.5f * 1.3f * 1.3f * 1.1f;

        // Extra solver iterations and a sleep tolerance of 15 units/s, 3 °/s and 0.3 s decide how
        // soon a shape at rest counts as asleep.
        Physics2D.positionIterations = 10;
        Physics2D.velocityIterations = 10;

        Physics2D.linearSleepTolerance = gap;
        Physics2D.angularSleepTolerance = 3;
        Physics2D.timeToSleep = 0.3f;

        Physics2D.maxTranslationSpeed = 5000f;
        // 100 times the project value, taken once, so running Init again does not compound it.
        Physics2D.maxLinearCorrection = projectMaxLinearCorrection * 100;

        // Only the pedestal is in allObjects at this point, so both values are the pedestal's top
        // vertex.
        startTowerOffsetY = CalcTopY();
        resultFlagY = startTowerOffsetY;
        towerOffsetY = CalcTopY();
        //Добавляем прицел, который потом словим
        aim = CreateSprite("aim", layer);
        // Moves the aim sprite onto layer 8.
        aim.gameObject.layer = 8;
        SetGoalHeight(goalHeight);
        MoveResultFlag();
        resultFlag.transform.DOComplete();
        resultFlag.DOComplete();

        // The crown stays hidden until the stored best reaches 20 points.
        if (GameData.GetInstance().GetBestScore() < 20)
        {
            bestScoreCrown.gameObject.SetActive(false);
        }

        // The crown sits at the best score turned back into height, for example best 40 → 40 × 25
        // = 1000 units above the baseline.
        bestScoreCrown.transform.localPosition = new Vector3(bestScoreCrown.transform.localPosition.x,
            startTowerOffsetY + ScoreToHeight(GameData.GetInstance().GetBestScore()),
            bestScoreCrown.transform.localPosition.z);
        UpdateBestScoreCrownAlpha();

        // The HUD starts transparent, and RunGame fades it in.
        HideGameplayElements();

        UpdateResultFlagPosition();

        // Preview sprite inside the next-shape frame. The z of -0.1 draws it in front of the
        // frame.
        nextShapeSprite = new GameObject().AddComponent<SpriteRenderer>();
        nextShapeSprite.transform.SetParent(nextFigureFrame.transform);

        nextShapeSprite.transform.localPosition = new Vector3(0, 0, -0.1f);

        buttonBoosters.SetZeroAlpha();


        coinsText.text = GameData.GetInstance().GetCoins().ToString();
        GameData.GetInstance().ApplyUpgrades();

        // A zero-length update positions the flag and score label before the first real frame.
        UpdateLogic(0);

        GameData.GetInstance().ReportCharacterChallengeAction(CharacterChallengeAction.startRound, 0);
    }

    private void UpdateBestScoreCrownAlpha(){
    }

    /// <summary>
    /// Picks a random starting index in the current mode's palette, for example 0 to 17 for 18
    /// entries. Integer Range excludes the maximum.
    /// </summary>
    private void SmartShuffleColors()
    {
        if (GameData.GetInstance().IsNightMode())
        {
            colorIterator = Random.Range(0, nightColorSchemes.Length);
        }
        else
        {
            colorIterator = Random.Range(0, dayColorSchemes.Length);
        }
    }

    /// <summary>
    /// Only alpha is zeroed and RGB is kept, so fading back to 1 restores each element's own tint.
    /// </summary>
    public void HideGameplayElements()
    {
        bestScoreCrown.color = new Color(bestScoreCrown.color.r, bestScoreCrown.color.g, bestScoreCrown.color.b, 0);
        nextFigureFrame.color = new Color(nextFigureFrame.color.r, nextFigureFrame.color.g, nextFigureFrame.color.b, 0);
        goalLine.color = new Color(goalLine.color.r, goalLine.color.g, goalLine.color.b, 0);
        scoreLabel.color = new Color(scoreLabel.color.r, scoreLabel.color.g, scoreLabel.color.b, 0);
        resultFlag.color = new Color(resultFlag.color.r, resultFlag.color.g, resultFlag.color.b, 0);
        buttonPause.GetComponent<SpriteRenderer>().color = new Color(buttonPause.GetComponent<SpriteRenderer>().color.r,
            buttonPause.GetComponent<SpriteRenderer>().color.g, buttonPause.GetComponent<SpriteRenderer>().color.b,
            0);
    }

    public Camera GetGameCamera()
    {
        return gameCamera;
    }

    /// <summary>
    /// Gravity changes compose on the value Init assigned. Low and high together give 0.5 × 3 = 1.5
    /// times the base, and wind adds a sideways push of 300.
    /// </summary>
    public override void BeforeFirstUpdate()
    {
        if (lowGravityMode)
        {
            Physics2D.gravity *= 0.5f;
        }

        if (highGravityMode || DNConstants.PERMANENT_HIGH_GRAVITY)
        {
            Physics2D.gravity *= 3f;
        }

        if (windMode)
        {
            Physics2D.gravity = Physics2D.gravity + new Vector2(300, 0);
        }
    }

    public void RunGame()
    {
        // The analytics call is wrapped so that an exception is only logged and the round still
        // starts.
        try
        {
            VoodooSauce.OnGameStarted();
        }
        catch (Exception exc)
        {
            Debug.LogWarning(exc);
        }

        // The extended flag is enabled but kept transparent until AnimateExtendedResultFlag
        // flashes it.
        resultFlagExtended.gameObject.SetActive(true);
        resultFlagExtended.color = new Color(resultFlagExtended.color.r, resultFlagExtended.color.g,
            resultFlagExtended.color.b, 0);

        buttonBoosters.RunShowWithAlphaAnim(0F);

        buttonPause.GetComponent<SpriteRenderer>().DOFade(1, 0.25f).SetEase(Ease.Linear);
        resultFlag.DOFade(1, 0.3f).SetEase(Ease.Linear);
        nextFigureFrame.DOFade(1, 0.3f).SetEase(Ease.Linear);
        goalLine.DOFade(1, 0.3f).SetEase(Ease.Linear);
        bestScoreCrown.DOFade(1, 0.3f);
        scoreLabel.DOFade(1, 0.3f).SetEase(Ease.Linear);

        // The flag passed to InitNextShape only decides whether the preview waits
        // nextShapeAnimationTime first. Both paths animate the preview, and passing false here
        // puts the first shape in hand and fills the preview at once.
        InitNextShape(false);
        MoveShapeFromNextToHand(false);

        // The tutorial runs only outside challenges. Pause and boosters are hidden so they cannot
        // interrupt it.
        if (GameData.GetInstance().NeedShowTutorial() && challenge == null)
        {
            DNStateManager.GetInstance().PushState("prefabs/states/tutorialanimationstate");
            buttonPause.gameObject.SetActive(false);
            buttonPause.inputEnabled = false;

            buttonBoosters.gameObject.SetActive(false);
        }

        startCoinsCount = GameData.GetInstance().GetCoins();
    }


    public override void UpdateLogic(float dt)
    {
        base.UpdateLogic(dt);

        // Cleared every frame, so a win sound mutes perfect chimes only within the frame it plays.
        forbidPerfectSound = false;

        UpdateResultFlagPosition();

        //Rock
        if (rock && currentShape)
        {
            // The rotation is set absolutely from sin(liveTime × 4) × rockValue degrees. liveTime
            // is reset on pickup, so every grab starts upright, and the aim is refitted because
            // the shape's width changes as it swings.
            currentShape.transform.localRotation = Quaternion.Euler(0,
                0, Mathf.Sin(liveTime * 4) * rockValue);
            OnUpdateInRotateFigure();
        }

        //Rotate figures
        if (rotatingFigures)
        {
            // Rotation acts on the held shape if there is one, otherwise on the shape waiting in
            // hand.
            GameObject go = null;
            if (currentShape)
            {
                go = currentShape;
            }
            else if (spawnedShape)
            {
                go = spawnedShape;
            }

            // The timer keeps counting down even with no shape, so a shape arriving later may turn
            // at once. Each turn adds 90° over 0.3 s and re-arms the timer at 1.6 s.
            timeBeforeRotatingFigure -= dt;
            if (go && timeBeforeRotatingFigure <= 0)
            {
                go.transform.DORotate(new Vector3(0, 0, 90), 0.3f, RotateMode.LocalAxisAdd)
                    .OnUpdate(OnUpdateInRotateFigure);
                timeBeforeRotatingFigure = 1.6f;
            }
        }

        if (noTimeToAimMode)
        {
            aimTime += dt;
            // If nothing is in hand, both calls do nothing and aimTime keeps growing, so this
            // retries every frame until a shape arrives.
            if (aimTime > 0.85f)
            {
                if (!currentShape)
                {
                    OnMouseDown(Vector2.zero);
                }

                FallFigure();
            }
        }
    }

    private void UpdateResultFlagPosition()
    {
        // resultFlagY is a tower Y. Subtracting the camera Y keeps the flag on that height while
        // its parent scrolls with the view.
        resultFlag.transform.localPosition = new Vector3(resultFlag.transform.localPosition.x,
            resultFlagY - gameCamera.transform.localPosition.y,
            resultFlag.transform.localPosition.z);

        scoreLabel.transform.localPosition = new Vector3(scoreLabel.transform.localPosition.x,
            resultFlag.transform.localPosition.y + 45,
            scoreLabel.transform.localPosition.z);
    }

    public override bool OnMouseDown(Vector2 pos)
    {
        bool eaten = base.OnMouseDown(pos);
        // Touches are ignored once the round is locked, or when the base state already consumed
        // them.
        if (!eaten && state != GamePlayState.waitNextState)
        {
            if (spawnedShape)
            {
                touchX = pos.x;
                currentShape = spawnedShape;
                liveTime = 0;
                aimTime = 0;
                // A touch during CancelDrag's return slide kills that slide and the aim tweens, so
                // the shape is grabbed where it currently is.
                if (cancelMoving)
                {
                    currentShape.transform.DOKill();
                    aim.DOKill();
                    aim.transform.DOKill();
                    cancelMoving = false;
                }

                // Jumps any remaining hand tweens, such as the slide-in and scale-up, to their end
                // values before dragging starts.
                currentShape.transform.DOComplete();


                spawnedShape = null;
                ShowAimWithColor();
                SetAimPosition();

                // The nested call runs base.OnMouseDown again with the same position. spawnedShape
                // is now null, so it stops after that one level.
                OnMouseDown(pos);
                DNUtils.Haptic(iOSHapticFeedback.iOSFeedbackType.SelectionChange);
            }
        }

        return eaten;
    }

    public override void OnMouseMove(Vector2 pos)
    {
        if (currentShape && state != GamePlayState.waitNextState)
        {
            // The drag is relative. The shape starts at X 0 and moves by the finger's travel since
            // touchdown, not to the finger's position.
            var offset = pos.x - touchX;
            currentShape.transform.localPosition =
                new Vector3(offset,
                    currentShape.transform.localPosition.y,
                    -0.01f);
            // Keeps the shape's extents inside ±485. For example, with leftEdge -60 and offset
            // -450, -510 is below -485, so X becomes -425.
            if (currentShape.transform.localPosition.x + leftEdge < -485f)
            {
                currentShape.transform.localPosition = new Vector3(-485f - leftEdge,
                    currentShape.transform.localPosition.y, -0.01f);
            }

            if (currentShape.transform.localPosition.x + rightEdge >
                485f)
            {
                currentShape.transform.localPosition = new Vector3(485f - rightEdge,
                    currentShape.transform.localPosition.y, -0.01f);
            }

            float addSpace = 230;
            // Uses the unclamped offset, so dragging far enough that an edge would pass ±745 (515
            // + 230) abandons the drag.
            if (offset + rightEdge > 515f + addSpace || offset + leftEdge < -515f - addSpace)
            {
                CancelDrag();
            }

            SetAimPosition();
        }

        base.OnMouseMove(pos);
    }

    /// <summary>
    /// Applies the mode's final scale (0.45, 1.3 or 1) while measuring, so a shape still scaling up
    /// in hand yields its full-size width. It returns the smallest world-space bound X over all
    /// child sprites, or 1000 when there are none, and restores the scale afterwards.
    /// </summary>
    private float CalcLeftEdge(GameObject shape)
    {
        float result = 1000;

        var oldScale = shape.transform.localScale;

        if (smallShapesMode)
        {
            shape.transform.localScale = Vector3.one * 0.45f;
        }
        else if (bigShapesMode)
        {
            shape.transform.localScale = Vector3.one * 1.3f;
        }
        else
        {
            shape.transform.localScale = Vector3.one;
        }

        foreach (var sprite in shape.GetComponentsInChildren<SpriteRenderer>())
        {
            if (sprite.bounds.min.x < result)
            {
                result = sprite.bounds.min.x;
            }
        }

        shape.transform.localScale = oldScale;

        return result;
    }

    /// <summary>
    /// Mirror of CalcLeftEdge. It returns the largest bound X, or -1000 when there are no sprites.
    /// </summary>
    private float CalcRightEdge(GameObject shape)
    {
        float result = -1000;

        var oldScale = shape.transform.localScale;

        if (smallShapesMode)
        {
            shape.transform.localScale = Vector3.one * 0.45f;
        }
        else if (bigShapesMode)
        {
            shape.transform.localScale = Vector3.one * 1.3f;
        }
        else
        {
            shape.transform.localScale = Vector3.one;
        }

        foreach (var sprite in shape.GetComponentsInChildren<SpriteRenderer>())
        {
            if (sprite.bounds.max.x > result)
            {
                result = sprite.bounds.max.x;
            }
        }

        shape.transform.localScale = oldScale;

        return result;
    }

    public override bool OnMouseUp(Vector2 pos)
    {
        bool eaten = base.OnMouseUp(pos);
        if (!eaten)
        {
            FallFigure();
        }

        return eaten;
    }

    /// <summary>
    /// A shape joins allObjects only at this point, so a shape still in hand never counts toward
    /// tower height.
    /// </summary>
    private void FallFigure()
    {
        if (state != GamePlayState.waitNextState)
        {
            if (currentShape)
            {
                // The first drop of the round sends any sparrows flying 0.4 s later.
                if (shapesCount == 0)
                {
                    AddGameObject(new DNTimer(FlyAwaySparrows, 0.4f, 1));
                }

                aimTime = 0;
                currentShape.GetComponent<ShapeController>().Fall();
                allObjects.Add(currentShape);
                aim.DOKill();
                aim.DOFade(0, 0.3f);
                currentShape = null;
                DNUtils.Haptic(iOSHapticFeedback.iOSFeedbackType.SelectionChange);
            }
        }
    }

    private float timeBeforeRotatingFigure = 1;

    /// <summary>
    /// The shape is placed 300 above the hand point and slides down over 0.3 s, growing from 70 %
    /// to the mode's scale. The hand point is towerOffsetY + 713, so with a top at 100 it moves
    /// from 1113 to 813. It stays kinematic until Fall, and a new preview is created at once, so
    /// one preview always exists.
    /// </summary>
    private void MoveShapeFromNextToHand(bool with_animation = true)
    {
        aimTime = 0;
        timeBeforeRotatingFigure = 1;

        var next = nextShape;
        next.SetActive(true);

        nextShapeSprite.DOFade(0, nextShapeAnimationTime);
        nextShapeSprite.transform.DOScale(nextShapeSprite.transform.localScale * 0.5f, nextShapeAnimationTime);

        next.transform.SetParent(layer);
        next.GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
        next.GetComponent<Rigidbody2D>().simulated = true;

        next.transform.localPosition = new Vector3(0f, towerOffsetY + 1000 + 300 - 287f, -0.01f);
        next.transform.DOLocalMove(new Vector3(0f, towerOffsetY + 1000 - 287f, -0.01f), 0.3f);

        if (smallShapesMode)
        {
            next.transform.localScale = Vector3.one * 0.7f * 0.45f;
            next.transform.DOScale(0.45f, 0.3f);
        }
        else if (bigShapesMode)
        {
            next.transform.localScale = Vector3.one * 0.7f * 1.3f;
            next.transform.DOScale(1.3f, 0.3f);
        }
        else
        {
            next.transform.localScale = Vector3.one * 0.7f;
            next.transform.DOScale(1f, 0.3f);

        }

        ShapeController shapeContr = next.GetComponent<ShapeController>();
        shapeContr.SetColorScheme(colorScheme);
        shapeContr.GoFromNextToHand();

        spawnedShape = next;

        // Runs before Burn so the new preview is spawned even when this shape is lit.
        InitNextShape(with_animation);

        if (burnMode)
        {
            shapeContr.Burn();
        }
    }

    private void InitAim()
    {
        // The edges are stored relative to the shape's X, so SetAimPosition and the drag clamp can
        // add them to any later X.
        leftEdge = CalcLeftEdge(currentShape) - currentShape.transform.localPosition.x;
        rightEdge = CalcRightEdge(currentShape) - currentShape.transform.localPosition.x;
        // Resetting to unit scale first makes aim.bounds report the sprite's own width. For
        // example, a shape 200 wide over a 50-wide aim sprite gives an X scale of 4.
        aim.transform.localScale = Vector3.one;
        aim.transform.localScale = new Vector3((rightEdge - leftEdge) / aim.bounds.size.x, 2.3f, 1);
    }

    /// <summary>
    /// The period goodNumber grows with goals: 5 before the first goal, 6 after one, 7 after two to
    /// five, then 8. It shapes the sequence chosen below.
    /// </summary>
    private GameObject SpawnNewShape()
    {
        int goodNumber;
        switch (goalsReachedCounter)
        {
            case 0:
                goodNumber = 5;
                break;
            case 1:
                goodNumber = 6;
                break;
            case 2:
            case 3:
            case 4:
            case 5:
                goodNumber = 7;
                break;
            default:
                goodNumber = 8;
                break;
        }

        List<GameObject> list;

        // Checked in order. With goodNumber 5, counts 2 and 7 give balks, even counts give good
        // shapes, and 1, 3 and 5 give bad shapes. Danger shapes need an odd multiple of 5 and at
        // least three goals.
        if ((shapesCount + 3) % goodNumber == 0)
        {
            list = balkShapes;
        }
        else if (shapesCount % 2 == 0)
        {
            list = goodShapes;
        }
        else if (shapesCount % 5 == 0 && goalsReachedCounter >= 3)
        {
            list = dangerShapes;
        }
        else
        {
            list = badShapes;
        }

        if (DNConstants.FORBID_TETRIS_SHAPES)
        {
            list = trailerShapes;
        }

        GameObject resource = DNUtils.AnyOf(list);

        // In the special challenge type every shape is a random special shape. Otherwise, a
        // character special shape replaces the choice when it comes due.
        if (challengeType == ChallengeType.special)
        {
            resource = Shapes.GetInstantce().GetRandomSpecialShape();
        }
        else
        {
            int id = GameData.GetInstance().GetSpecialFigureID();

            // The countdown only runs when the special figure id is nonzero or the character is
            // paid.
            if (id != 0 || (id == 0 && GameData.GetInstance().IsPaidCharacter()))
            {
                shapesToNextSpecialShape--;

                bool showSpecialShape = false;
                if (DNConstants.DEBUG_MODE)
                {
                    // Debug builds use a flat percentage per spawn instead of the countdown.
                    if (Random.Range(0, 100) < DNConstants.SPECIAL_SHAPES_PERCENTAGE)
                    {
                        showSpecialShape = true;
                    }
                }
                else
                {
                    if (shapesToNextSpecialShape <= 0)
                    {
                        showSpecialShape = true;
                    }
                }

                if (showSpecialShape)
                {
                    resource = Shapes.GetInstantce().GetCurrentShape();
                    // After a special shape the next one is due in 6 to 8 eligible spawns.
                    shapesToNextSpecialShape = Random.Range(6, 9);
                }
            }
        }


        // Tutorial figures override every other choice for as many spawns as there are figures.
        if (GameData.GetInstance().NeedShowTutorial() && shapesCount < tutorialFigures.Length)
        {
            resource = tutorialFigures[shapesCount];
        }

        var go = Instantiate(resource, layer);
        go.GetComponent<ShapeController>().SetCamera(gameCamera);
        go.GetComponent<ShapeController>().SetColorScheme(colorScheme);

        if (noTimeToAimMode)
        {
            go.GetComponent<ShapeController>().NoTimeToAimBlinking();
        }


        Rigidbody2D rb = go.GetComponent<Rigidbody2D>();

        // The material checks run in sequence, so when several modes are set the last one wins:
        // slick over super rebound over rebound.
        if (reboundMode)
        {
            rb.sharedMaterial = bounceMaterial;
            go.GetComponent<Collider2D>().sharedMaterial = bounceMaterial;
        }

        if (superReboundMode)
        {
            rb.sharedMaterial = superBounceMaterial;
            go.GetComponent<Collider2D>().sharedMaterial = superBounceMaterial;
        }

        if (slickMode)
        {
            rb.sharedMaterial = slickMaterial;
            go.GetComponent<Collider2D>().sharedMaterial = slickMaterial;
        }

        if (randomRotationMode)
        {
            // The integer Range gives whole degrees from 0 to 359.
            go.transform.localRotation = Quaternion.Euler(0, 0, Random.Range(0, 360));
        }

        rb.angularDrag = 0.15f;

        return go;
    }

    /// <summary>
    /// Outside the forced booster path this does nothing in challenges, and it does nothing at all
    /// once the round is locked.
    /// </summary>
    private void SpawnBonusBalk(bool forced = false)
    {
        if (challenge != null && !forced)
        {
            return;
        }

        if (state == GamePlayState.waitNextState)
        {
            return;
        }

        GameObject resource;

        // Bigger balks come with more goals. When called from OnReachGoalHeight's 0.3 s timer, the
        // counter has already been incremented, so the first goal uses entry 0 and the second uses
        // entry 1.
        switch (goalsReachedCounter)
        {
            case 0:
            case 1:
                resource = bonusBalks[0];
                break;
            case 2:
                resource = bonusBalks[1];
                break;
            case 3:
                resource = bonusBalks[2];
                break;
            default:
                resource = bonusBalks[3];
                break;
        }

        var go = Instantiate(resource.gameObject, layer);
        // The balk falls at once, unrotated and white, with no player input.
        go.GetComponent<Rigidbody2D>().freezeRotation = true;
        go.GetComponent<ShapeController>().SetColorScheme(Color.white);
        go.GetComponent<ShapeController>().SetBonus();
        go.GetComponent<ShapeController>().Fall();

        // These overwrite the held-shape edges. InitAim recomputes them at the next pickup.
        leftEdge = CalcLeftEdge(go);
        rightEdge = CalcRightEdge(go);

        // Dropped 1500 above the current tower top, over the area CalcXForBonusBalk picks, then
        // clamped to ±485 like a dragged shape.
        go.transform.localPosition = new Vector3(CalcXForBonusBalk(), towerOffsetY + 1500f, -0.01f);
        if (go.transform.localPosition.x + leftEdge < -485f)
        {
            go.transform.localPosition = new Vector3(-485f - leftEdge,
                go.transform.localPosition.y, -0.01f);
        }

        if (go.transform.localPosition.x + rightEdge >
            485f)
        {
            go.transform.localPosition = new Vector3(485f - rightEdge,
                go.transform.localPosition.y, -0.01f);
        }

        // Counted in the tower from now on, so a CalcTopY call made while the balk is still
        // falling includes its airborne vertices.
        allObjects.Add(go);

        if (burnMode)
        {
            go.GetComponent<ShapeController>().Burn();
        }
    }

    /// <summary>
    /// Settle handler. It runs the colour advance, height and score updates, camera move and
    /// next-step logic in a fixed order. IsGoalReached below reads the towerOffsetY just
    /// recomputed, so that recomputation must stay first.
    /// </summary>
    public void OnShapeSleep(ShapeController shape, bool perfect)
    {
        if (state == GamePlayState.waitNextState)
        {
            return;
        }

        NextColor();

        lastSpawnedShape = shape;

        towerOffsetY = CalcTopY();

        if (!perfect)
        {
            GameData.GetInstance().ReportCharacterChallengeAction(CharacterChallengeAction.nonPerfectLand, 0);
            StopPerfectLandingCounter();
        }
        else
        {
            GameData.GetInstance().ReportCharacterChallengeAction(CharacterChallengeAction.perfectLand, 0);

            ReportChallengeAction(ChallengeAction.perfectLanding);
            OnPerfectLand(shape, IsGoalReached());
        }

        // Stops an earlier camera climb so the new one starts from the current position.
        gameCamera.transform.DOKill();

        shapesCount++;


        // Snaps near-right angles. A rotation of 89.5° is within 0.8° of 90°, so it eases to
        // exactly 90° over 0.15 s, and other angles are left unchanged.
        foreach (float rightAngle in new float[] {0, 90, 180, 270})
        {                       
            if (Mathf.Abs(Mathf.DeltaAngle(shape.transform.localRotation.eulerAngles.z, rightAngle)) < 0.8f)
            {                
                shape.transform.DORotate(new Vector3(0, 0, rightAngle), 0.15f);
                break;
            }
        }
           

        // The camera only moves up, to 150 above the new top over 2.5 s, pruning off-screen
        // colliders on each tween step.
        if (gameCamera.transform.localPosition.y < towerOffsetY + 150)
        {
            gameCamera.transform.DOLocalMoveY(towerOffsetY + 150, 2.5f)
                .OnUpdate(DisableHiddenStaticBodies);
        }

        ReportChallengeAction(ChallengeAction.shapeSleep);

        if (perfect && !IsGoalReached())
        {
            DNUtils.Haptic(iOSHapticFeedback.iOSFeedbackType.Success);
        }

        DoNextStep();

        // For example, a top 260 above the baseline gives floor(260 / 25) = 10 points.
        float score_height = towerOffsetY - startTowerOffsetY;
        int was_score = score;

        score = HeightToScore(score_height);

        AddGameObject(new TextAnimator(was_score, score, scoreLabel, 0.4f));

        // The extended flag flashes only when the score actually rose.
        if (score > was_score)
        {
            AnimateExtendedResultFlag();
        }

        if (score > GameData.GetInstance().GetBestScore())
        {
            ShowNewBestScoreAnimation();
        }

        GameData.GetInstance().ReportCharacterChallengeAction(CharacterChallengeAction.height, score);

        MoveResultFlag();
    }

    /// <summary>
    /// 25 units per point, floored. A negative height floors downward, so -10 gives -1.
    /// </summary>
    public static int HeightToScore(float height)
    {
        return Mathf.FloorToInt(height / 25);
    }

    public static float ScoreToHeight(int score)
    {
        return score * 25;
    }

    private float CalcTopY()
    {
        return CalcTopPoint().y;
    }

    /// <summary>
    /// Returns the highest world vertex of every PolygonCollider2D in allObjects, including
    /// disabled ones because GetComponent still returns them. Destroyed entries are skipped. With
    /// no collider points the result stays (0, -10000).
    /// </summary>
    private Vector2 CalcTopPoint()
    {
        Vector2 result = new Vector2(0, -10000);

        foreach (var go in allObjects)
        {
            if (!go)
            {
                Debug.Log("hmm???");
                continue;
            }

            PolygonCollider2D collider = go.GetComponent<PolygonCollider2D>();
            if (collider)
            {
                foreach (var v in collider.points)
                {
                    var global = (Vector2) go.transform.TransformPoint(v);
                    if (global.y > result.y)
                    {
                        result = global;
                    }
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Mirror of CalcTopPoint. With no points the result stays (0, 10000).
    /// </summary>
    private Vector2 CalcBottomPoint()
    {
        Vector2 result = new Vector2(0, 10000);

        foreach (var go in allObjects)
        {
            if (!go)
            {
                Debug.Log("hmm???");
                continue;
            }

            PolygonCollider2D collider = go.GetComponent<PolygonCollider2D>();
            if (collider)
            {
                foreach (var v in collider.points)
                {
                    var global = (Vector2) go.transform.TransformPoint(v);
                    if (global.y < result.y)
                    {
                        result = global;
                    }
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Averages the X of the highest vertex with every vertex less than 10 below it and within 300
    /// across. For example, with a top of (100, 800) and vertices (160, 795), (40, 792) and (500,
    /// 799), the point at 500 is too far across, so the result is (100 + 160 + 40) / 3 = 100.
    /// </summary>
    private float CalcXForBonusBalk()
    {
        //Находим самый высокий сейчас блок башни
        Vector2 maxPoint = CalcTopPoint();

        foreach (GameObject go in allObjects)
        {
            PolygonCollider2D collider = go.GetComponent<PolygonCollider2D>();
            if (collider)
            {
                foreach (Vector2 v in collider.points)
                {
                    var global = (Vector2) go.transform.TransformPoint(v);
                    if (global.y > maxPoint.y)
                    {
                        maxPoint = global;
                    }
                }
            }
        }

        //Находим все другие точки, которые выше определённой
        float belowPointsZone = 300;
        float belowPointsHeight = 10;

        List<Vector2> maxPointAndBelowPoints = new List<Vector2>();
        maxPointAndBelowPoints.Add(maxPoint);
        foreach (GameObject go in allObjects)
        {
            PolygonCollider2D collider = go.GetComponent<PolygonCollider2D>();
            if (collider)
            {
                foreach (Vector2 v in collider.points)
                {
                    var point = (Vector2) go.transform.TransformPoint(v);
                    // A vertex with exactly the top's coordinates is excluded, so the top point is
                    // counted only once.
                    if (point != maxPoint
                        && maxPoint.y - point.y < belowPointsHeight
                        && Mathf.Abs(maxPoint.x - point.x) < belowPointsZone)
                    {
                        maxPointAndBelowPoints.Add(point);
                    }
                }
            }
        }

        //Ищем среднее арифметическое
        float result = 0;
        foreach (Vector2 v in maxPointAndBelowPoints)
        {
            result += v.x;
        }

        result /= maxPointAndBelowPoints.Count;

        return result;
    }

    /// <summary>
    /// Only the first call per locked period acts. It removes the last tower entry: either the
    /// whole object is destroyed, or, after a splash, only its water physics and shape controller
    /// are removed so it stays visible.
    /// </summary>
    public void Lose(bool need_destroy_last_figure)
    {
        if (state != GamePlayState.waitNextState)
        {
            state = GamePlayState.waitNextState;

            if (need_destroy_last_figure)
            {
                if (allObjects.Count > 0)
                {
                    Destroy(allObjects[allObjects.Count - 1]);
                    allObjects.RemoveAt(allObjects.Count - 1);
                }

                DNSoundManager.GetInstance().PlaySound("fall", 0.2f);
            }
            else
            {
                if (allObjects.Count > 0)
                {
                    Destroy(allObjects[allObjects.Count - 1].GetComponentInChildren<WaterPhysicsController>());
                    Destroy(allObjects[allObjects.Count - 1].GetComponentInChildren<ShapeController>());
                    allObjects.RemoveAt(allObjects.Count - 1);
                }
            }

            // A miss before any shape has settled gets a free retry instead of the lose flow.
            if (shapesCount == 0)
            {
                ResurrectAfterFirstMistake();
            }
            else
            {
                DNUtils.Haptic(iOSHapticFeedback.iOSFeedbackType.Failure);

                // When a resurrection is allowed, the continue state gets Resurrect for accept and
                // the normal lose sequence for decline.
                if (CanResurrect())
                {
                    (DNStateManager.GetInstance().PushState("prefabs/states/continueforadsstate") as ContinueForAdsState)
                        .SetCallBack(Resurrect, ShowLoseAnimationAndFailEffect);
                }
                else
                {
                    ShowLoseAnimationAndFailEffect();
                }
            }
        }
    }

    /// <summary>
    /// Challenges skip the roof flag and camera sweep and end 2 s after the fail effect.
    /// </summary>
    private void ShowLoseAnimationAndFailEffect()
    {
        if (challenge != null)
        {
            ShowChallengeFailedEffect();
            WaitForLose(2);
        }
        else
        {
            SpawnFlag();
        }
    }

    private void OnLoseTimerTick()
    {
        try
        {
            VoodooSauce.OnGameFinished(score);
        }
        catch (Exception exc)
        {
            Debug.LogWarning(exc);
        }

        GoNextGameState();
    }

    /// <summary>
    /// Pushes the challenge transition state or the lose state, passing the score and the coins
    /// gained since RunGame.
    /// </summary>
    private void GoNextGameState()
    {
        Debug.LogError("展示下一关插屏"+ this.transform.name);

        AdSDK.showInter();

        if (challenge != null)
        {
            DNStateManager.GetInstance().PushState<BackToChallengesTransitionState>().SetData(false,
                challenge.GetNumber(), challenge.IsDaily(), false, challengeType);
        }
        else
        {
            (DNStateManager.GetInstance().PushState("prefabs/states/losestate") as LoseState).InitData(score,
                GameData.GetInstance().GetCoins() - startCoinsCount);
        }
    }

    /// <summary>
    /// Requires the challenge, if any, to permit it, at least three settles, no earlier
    /// resurrection this round, and an available ad button.
    /// </summary>
    private bool CanResurrect()
    {
        if (challenge == null || challenge.CanResurrect())
        {
            if (shapesCount >= 3 && !wasResurrection)
            {
                return AdSDK.IsShowAdButton();
            }
        }

        return false;
    }

    private void Resurrect()
    {
        wasResurrection = true;
        nextFigureFrame.DOFade(1, 0.25f).SetEase(Ease.Linear);
        nextShapeSprite.DOFade(1, 0.25f).SetEase(Ease.Linear);

        if (challenge != null)
        {
            challenge.Unfail();
            challenge.Resurrect();
        }

        // Must come before SpawnBonusBalk, which does nothing while the round is locked.
        state = GamePlayState.waitInput;


        // Outside challenges a free bonus balk is dropped. In a challenge the balk call would
        // return early, so a shape is handed over directly.
        if (challenge == null)
        {
            SpawnBonusBalk();
        }
        else
        {
            MoveShapeFromNextToHand();
        }
    }

    /// <summary>
    /// Does not set wasResurrection. Resetting shapesCount to zero keeps this free retry available
    /// and restarts the tutorial and shape pattern.
    /// </summary>
    private void ResurrectAfterFirstMistake()
    {
        nextFigureFrame.DOFade(1, 0.25f).SetEase(Ease.Linear);
        nextShapeSprite.DOFade(1, 0.25f).SetEase(Ease.Linear);
        MoveShapeFromNextToHand();
        shapesCount = 0;

        state = GamePlayState.waitInput;
    }


    private void ShowLoseAnimation()
    {
        bestScoreCrown.DOFade(0, 0.25f).SetEase(Ease.Linear);
        goalLine.DOFade(0, 0.25f).SetEase(Ease.Linear);
        scoreLabel.DOFade(0, 0.25f).SetEase(Ease.Linear);
        resultFlag.DOFade(0, 0.25f).SetEase(Ease.Linear);
        nextFigureFrame.DOFade(0, 0.25f).SetEase(Ease.Linear);
        nextShapeSprite.DOFade(0, 0.25f).SetEase(Ease.Linear);
        buttonPause.GetComponent<SpriteRenderer>().DOFade(0, 0.25f).SetEase(Ease.Linear);


        buttonBoosters.RunHideWithAlphaAnim(0f);

        // Duration scales with camera height, and values between 0.25 and 0.5 are raised to 0.5.
        // For example, Y 600 gives 0.4 s, which becomes 0.5 s, while Y 3000 gives 2 s.
        loseAnimationTime = gameCamera.transform.localPosition.y / 1500f;

        if (loseAnimationTime > 0.25f
            && loseAnimationTime < 0.5f)
        {
            loseAnimationTime = 0.5f;
        }

        // Tower span plus 300 of margin. If that exceeds the screen height, the camera zooms out
        // by span / screen × 1.07 so the whole tower fits.
        float heightAllPoint = CalcTopY() - CalcBottomPoint().y + 300;
        float finalCameraPosY = 0;

        if (heightAllPoint > DNConstants.SCREEN_HEIGHT)
        {
            float scaleAllPoints = heightAllPoint / DNConstants.SCREEN_HEIGHT * 1.07f;
            float bottomPointY = CalcBottomPoint().y;

            if (bottomPointY / scaleAllPoints > -DNConstants.SCREEN_HEIGHT / 2)
            {
                // This equals SCREEN_HEIGHT / 2 × scale + bottomPointY. When the condition fails,
                // the camera ends at Y 0.
                finalCameraPosY = (DNConstants.SCREEN_HEIGHT / 2 + bottomPointY / scaleAllPoints) * scaleAllPoints;
            }

            gameCamera.DOOrthoSize(gameCamera.orthographicSize * scaleAllPoints, loseAnimationTime).SetDelay(0.6f);
            // The shark is hidden before the zoom, and water and clouds get the same scale so they
            // keep matching the camera.
            OnChangeCameraScale();

            if (water != null)
            {
                water.SetCameraScale(scaleAllPoints);
            }

            if (clouds != null)
            {
                clouds.SetCameraScale(scaleAllPoints);
            }


            gameCamera.transform.DOLocalMoveY(finalCameraPosY, loseAnimationTime).SetDelay(0.6f)
                .OnComplete(() => { WaitForLose(0.5f); });
        }
        else if (gameCamera.transform.localPosition.y > 350)
        {
            gameCamera.transform.DOLocalMoveY(0, loseAnimationTime)
                .SetDelay(0.6f)
                .OnComplete(() => { WaitForLose(0.5f); });
        }
        else
        {
            WaitForLose(0.1f);
        }
    }

    private void WaitForLose(float tm)
    {
        AddGameObject(new DNTimer(OnLoseTimerTick, tm, 1));
    }


    public void OnCollisionAt(Vector2 point, Color color)
    {
        // Two bursts per contact. Lit shapes throw three sparks per burst, and other shapes throw
        // one physics particle per burst.
        for (int i = 0; i < 2; i++)
        {
            if (burnMode)
            {
                for (int j = 0; j < 3; j++)
                {
                    float tm = Random.Range(0.25f, 0.5f);
                    GameObject spark = CreateResource("spark");
                    spark.transform.position = point;
                    spark.transform.localPosition = new Vector3(spark.transform.localPosition.x,
                        spark.transform.localPosition.y, 0.1f);
                    spark.GetComponent<SpriteRenderer>().color = burnColors[Random.Range(0, burnColors.Length)];
                    float dist = Random.Range(100f, 350f);
                    // The angle spans 0 to π, so sparks always fly into the upper half, 100 to 350
                    // units out. Each fades during its last 0.25 s and is then destroyed.
                    float angle = Random.Range(-Mathf.PI / 2, Mathf.PI / 2) + Mathf.PI / 2;
                    Vector3 target =
                        point + new Vector2(Mathf.Cos(angle), 
                        Mathf.Sin(angle)) * dist;
                    target.z = spark.transform.position.z;
                    spark.transform.DOMove(target, tm);
                    spark.transform.localRotation =
                        Quaternion.Euler(0, 0, DNUtils.RadToGrad(angle));
                    spark.GetComponent<SpriteRenderer>().DOFade(0, 0.25f)
                        .SetEase(Ease.Linear).SetDelay(tm - 0.25f)
                        .OnComplete(() => { Destroy(spark); });
                }
            }
            else
            {
                GameObject particle = Instantiate(DNUtils.AnyOf(particles), layer);
                // The particle colour lightens the shape's colour by 0.15 per channel.
                particle.GetComponent<SpriteRenderer>().color = color + new Color(0.15f, 0.15f, 0.15f);
                particle.GetComponent<OutOfBoundsDestructor>().SetCamera(gameCamera);

                particle.transform.position = point;
                var rb = particle.GetComponent<Rigidbody2D>();

                // Upward speed is 170 to 850, doubled under permanent high gravity so particles
                // rise about as high.
                rb.velocity = new Vector3(Random.Range(-300f, 300f), Random.Range(100f, 500f) * 1.7f
                                                                                          * (DNConstants.PERMANENT_HIGH_GRAVITY ? 2 : 1), 0);
                rb.angularVelocity = Random.Range(-500f, 500f);
            }
        }
    }

    private bool IsGoalReached()
    {
        // Allows 3 units of slack, so with a goal of 500 a rise of 497.01 already counts.
        return towerOffsetY - startTowerOffsetY > goalHeight - 3;
    }

    public void DoNextStep()
    {
        if (state == GamePlayState.waitNextState)
        {
            return;
        }

        if (challenge != null)
        {
            if (challenge.IsFailed() || challenge.IsCompleted())
            {
                return;
            }
        }

        // The goal branch does not hand a new shape over here.
        if (IsGoalReached())
        {
            OnReachGoalHeight();
        }
        else
        {
            MoveShapeFromNextToHand();
        }
    }

    private void OnReachGoalHeight()
    {
        if (GameData.GetInstance().IsVibrationEnabled())
        {
            if (DNStateManager.GetInstance().hapticFeedback.IsSupported())
            {
                DNUtils.Haptic(iOSHapticFeedback.iOSFeedbackType.Success);
            }
            else
            {
                Handheld.Vibrate();
            }
        }

        lastSpawnedShape.BlinkGoalReached();

        PlayWinSound();


        // k is the goal count before this goal. k = 0 adds 600 (500 → 1100), k = 1 adds 680, k = 2
        // adds 760, and from k = 3 on it adds 800.
        goalHeight += 600 + Mathf.Min(goalsReachedCounter * 80, 200);
        BlinkGoalLine();
        if (challenge == null)
        {
            // The goal line moves only in free play.
            goalLine.transform.DOLocalMoveY(startTowerOffsetY + goalHeight, 0.5f).SetDelay(0.6f);
        }

        NextColor();

        AddGameObject(new DNTimer(() => { SpawnBonusBalk(); }, 0.3f, 1));

        goalsReachedCounter++;

        // Read before reporting goalReached, so challenge coins are paid only on the first
        // completion of that challenge.
        var was_challenge_completed = false;
        if (challenge != null)
        {
            was_challenge_completed = isDailyChallenge
                ? GameData.GetInstance().IsDaylyChallengeCompleted(challenge.GetNumber())
                : GameData.GetInstance().IsChallengeCompleted(challenge.GetNumber(), challengeType);
        }

        ReportChallengeAction(ChallengeAction.goalReached);
        if (challenge == null)
        {
            AddCoinsForReachGoal();

            ShowPappersEffect();
        }
        else
        {
            if (challenge.IsCompleted())
            {
                if (!was_challenge_completed)
                {
                    AddCoinsForReachGoal();
                }

                ShowSuperPappersEffect();
            }
        }
    }

    private void AddCoinsForReachGoal()
    {
        // goalsReachedCounter has already been incremented by the caller, so free-play goals pay
        // 5, 7, 9 and so on, while a challenge pays 20.
        int coins = challenge != null ? 20 : 5 + 2 * (goalsReachedCounter - 1);
        AddCoins(coins);
    }

    /// <summary>
    /// Pays one coin per perfect landing in burn mode. The effect appears 200 above the shape with
    /// X clamped to ±350 and starts after 0.1 s.
    /// </summary>
    public void AddCoinsForPerfectChain(ShapeController shape)
    {
        int coins = 1;
        float delay = 0.1f;

        if (DNConstants.AB_EXPLAIN_MONEY_FOR_PERFECTS)
        {
            // In this A/B variant the shape turns yellow and the coin effect flies to the coin
            // counter at the top right instead of rising in place.
            Vector2 pos = shape.transform.localPosition + new Vector3(0, 200);

            var x = Mathf.Clamp(pos.x, -350, 350);

            shape.HighlightToYellow();
            AddGameObject(new DNTimer(() =>
            {
                ShowCoinsEffectExplainPerfects(
                    new Vector3(x,
                        pos.y - gameCamera.transform.localPosition.y + 50, -0.5f), coins);
            }, delay, 1));
        }
        else
        {
            Vector2 pos = shape.transform.localPosition + new Vector3(0, 200);
            var x = Mathf.Clamp(pos.x, -350, 350);

            AddGameObject(new DNTimer(() =>
            {
                ShowCoinsEffect(
                    new Vector3(x,
                        pos.y - gameCamera.transform.localPosition.y + 50, -0.5f), coins);
            }, delay, 1));
        }

        // The animator is created before the stored coins change, so it counts from the old total
        // to old + coins.
        AddGameObject(new TextAnimator(GameData.GetInstance().GetCoins(), GameData.GetInstance().GetCoins() + coins,
            coinsText, delay));
        GameData.GetInstance().AddCoins(coins);
    }

    private void AddCoins(int coins)
    {
        float delay;
        // Goal coins show immediately in challenges and after 0.35 s in free play. Either way the
        // effect appears 50 above the tower top, converted into the camera's frame.
        if (challenge != null)
        {
            delay = 0;
        }
        else
        {
            delay = 0.35f;
        }

        Vector2 pos = CalcTopPoint();
        var x = Mathf.Clamp(pos.x, -350, 350);

        AddGameObject(new DNTimer(() =>
        {
            ShowCoinsEffect(
                new Vector3(x,
                    pos.y - gameCamera.transform.localPosition.y + 50, -0.5f), coins);
        }, delay, 1));

        AddGameObject(new TextAnimator(GameData.GetInstance().GetCoins(), GameData.GetInstance().GetCoins() + coins,
            coinsText, delay));
        GameData.GetInstance().AddCoins(coins);
    }

    private void ShowCoinsEffect(Vector3 pos, int coins)
    {
        var go = CreateResource("coins_effect", layer);
        var effect = go.GetComponent<CoinsEffect>();
        effect.SetText(coins);

        go.transform.localPosition = pos;

        // Rises 130 units over one second.
        go.transform.DOLocalMoveY(go.transform.localPosition.y + 130, 1);
    }

    private void ShowCoinsEffectExplainPerfects(Vector3 pos, int coins)
    {
        var go = CreateResource("coins_effect", layer);
        var effect = go.GetComponent<CoinsEffect>();
        effect.SetText(coins);

        go.transform.localPosition = pos;

        // Flies to a fixed point at the top right, shrinking to 0.9 after 0.3 s.
        go.transform.DOLocalMove(new Vector3(395, DNConstants.SCREEN_HEIGHT / 2 - 55), 1);
        go.transform.DOScale(0.9f, 0.7f).SetDelay(0.3f);
    }

    private void BlinkGoalLine()
    {
        // Captured first so both flashes return to the line's own colour. The sequence flashes
        // green twice over 0.6 s.
        var was_color = goalLine.color;

        goalLine.DOColor(Color.green, 0.15f).SetEase(Ease.Linear);
        goalLine.DOColor(was_color, 0.15f).SetEase(Ease.Linear).SetDelay(0.15f);
        goalLine.DOColor(Color.green, 0.15f).SetEase(Ease.Linear).SetDelay(0.3f);
        goalLine.DOColor(was_color, 0.15f).SetEase(Ease.Linear).SetDelay(0.45f);
    }

    private void ShowPappersEffect()
    {
        // Thirty pieces appear in a band above the view centre, fall 120 to 360 units over 0.8 to
        // 1.1 s, fade in and out over 0.4 s each, then are destroyed.
        int cnt = 30;
        for (int i = 0; i < cnt; i++)
        {
            var tm = Random.Range(0.8f, 1.1f);
            var paper = CreateResource("win_paper", layer).GetComponent<SpriteRenderer>();
            paper.color = pappersColors[Random.Range(0, pappersColors.Length)];
            paper.transform.localScale = Vector3.one * Random.Range(0.5f, 0.8f);
            paper.transform.localPosition = new Vector3(Random.Range(-500f, 500f), Random.Range(100f, 500f), -0.6f)
                                            + gameCamera.transform.localPosition;

            paper.transform.DOLocalMoveY(paper.transform.localPosition.y - Random.Range(200f, 600f) * 0.6f, tm)
                .SetEase(Ease.Linear);
            paper.transform.DORotate(new Vector3(0, 0, Random.Range(-700f, 700f)), tm, RotateMode.LocalAxisAdd)
                .SetEase(Ease.Linear);
            paper.color = new Color(paper.color.r, paper.color.g, paper.color.b, 0);

            paper.DOFade(1, 0.4f).SetEase(Ease.Linear);
            paper.DOFade(0, 0.4f).SetEase(Ease.Linear).SetDelay(tm - 0.4f).OnComplete(() =>
            {
                Destroy(paper.gameObject);
            });
        }
    }

    private void ShowSuperPappersEffect()
    {
        // The same five colours as the field, declared locally.
        Color[] pappersColors = new Color[]
        {
            DNUtils.ToUnityColor(0xFAE449),
            DNUtils.ToUnityColor(0xF75F6F),
            DNUtils.ToUnityColor(0x00B7F7),
            DNUtils.ToUnityColor(0x0AE572),
            DNUtils.ToUnityColor(0xAF9BF5),
        };

        // Sixty pieces that last 1.7 to 3.5 s and fall the full 200 to 600 units.
        int cnt = 60;
        for (int i = 0; i < cnt; i++)
        {
            var tm = Random.Range(1.7f, 3.5f);
            var paper = CreateResource("win_paper", layer).GetComponent<SpriteRenderer>();
            paper.color = pappersColors[Random.Range(0, pappersColors.Length)];
            paper.transform.localScale = Vector3.one * Random.Range(0.5f, 0.8f);
            paper.transform.localPosition = new Vector3(Random.Range(-500f, 500f), Random.Range(0f, 800f), -0.6f)
                                            + gameCamera.transform.localPosition;

            paper.transform.DOLocalMoveY(paper.transform.localPosition.y - Random.Range(200f, 600f), tm)
                .SetEase(Ease.Linear);
            paper.transform.DORotate(new Vector3(0, 0, Random.Range(-1000f, 1000f)), tm, RotateMode.LocalAxisAdd)
                .SetEase(Ease.Linear);
            paper.color = new Color(paper.color.r, paper.color.g, paper.color.b, 0);

            paper.DOFade(1, 0.4f).SetEase(Ease.Linear);
            paper.DOFade(0, 0.4f).SetEase(Ease.Linear).SetDelay(tm - 0.4f).OnComplete(() =>
            {
                Destroy(paper.gameObject);
            });
        }
    }

    /// <summary>
    /// The index grows without bound and is reduced modulo the palette length. With 18 entries, 17
    /// maps to 17 and 18 maps back to 0.
    /// </summary>
    public void NextColor()
    {
        colorIterator++;

        var colors = GetCurrentColorSchemes();
        colorScheme = colors[colorIterator % colors.Length];
    }

    public void OnPerfectLand(ShapeController shape, bool goal_reached)
    {
        // The chime rises from correct_1 to correct_8 and stays at 8. Bonus shapes, goal landings
        // and frames where the win sound already played make no chime.
        if (!forbidPerfectSound && !goal_reached && !shape.IsBonus())
        {
            DNSoundManager.GetInstance().PlaySound("correct_" + soundCounter, 0.8f);
            soundCounter++;
            if (soundCounter > 8)
            {
                soundCounter = 8;
            }
        }

        // Bonus balks never add to the perfect chain or to burn mode.
        if (!shape.IsBonus())
        {
            perfectCounter++;
            if (!goal_reached)
            {
                shape.ShowPerfectBlinking();
            }

            if (!goal_reached)
            {
                // On the fourth perfect landing burnMode is still off here, so PERFECT_4 text
                // shows once before burn mode begins paying coins.
                if (burnMode)
                {
                    AddCoinsForPerfectChain(shape);
                }
                else
                {
                    ShowPerfectEffect(shape);
                }
            }

            shape.ShowPerfectWave();

            if (perfectCounter >= 4)
            {
                EnterBurnMode();
            }
        }
    }

    private void EnterBurnMode()
    {
        if (!burnMode)
        {
            burnMode = true;
        }
    }

    /// <summary>
    /// Places the label 200 above the shape's highest vertex and raises it 250 more over 1.4 s
    /// before destroying it.
    /// </summary>
    private void ShowPerfectEffect(ShapeController shape)
    {
        var collider = shape.GetComponent<PolygonCollider2D>();
        float shapeHigh = -10000;
        if (collider)
        {
            foreach (var v in collider.points)
            {
                var global = (Vector2) shape.transform.TransformPoint(v);
                if (global.y > shapeHigh)
                {
                    shapeHigh = global.y;
                }
            }
        }

        var perfect = CreateResource("perfect_effect", layer);

        string locStr;

        // perfectCounter is already incremented, so the first perfect landing shows PERFECT_1 and
        // the fourth and later show PERFECT_4.
        switch (perfectCounter)
        {
            case 0:
            case 1:
                locStr = "PERFECT_1";
                break;
            case 2:
                locStr = "PERFECT_2";
                break;
            case 3:
                locStr = "PERFECT_3";
                break;
            default:
                locStr = "PERFECT_4";
                break;
        }

        var perfectUI = perfect.GetComponent<PerfectEffect>();
        perfectUI.SetColor(shape.GetColor());
        perfectUI.label.text = DNStringManager.GetInstance().GetString(locStr);
        perfectUI.SetPower(perfectCounter);

        var length = CalculateLengthOfMessage(perfect.GetComponent<PerfectEffect>().label);
        // Keeps the whole label within ±500 using 0.55 of its width on each side. For example, a
        // 300-wide label is clamped to X between -335 and 335.
        var x = Mathf.Clamp(shape.transform.localPosition.x, -500 + length * 0.55f, 500 - length * 0.55f);
        perfect.transform.localPosition = new Vector3(x, shapeHigh + 200, -0.3f);

        perfect.transform.DOLocalMoveY(shapeHigh + 450, 1.4f).OnComplete(() => { Destroy(perfect); });
    }

    /// <summary>
    /// Sums glyph advances at the font's native size, then rescales them. For example, advances
    /// totalling 300 at font size 60 drawn at size 40 give 300 × 40 / 60 = 200.
    /// </summary>
    private float CalculateLengthOfMessage(Text text)
    {
        var totalLength = 0f;
        var info = new CharacterInfo();

        foreach (char character in text.text.ToCharArray())
        {
            text.font.GetCharacterInfo(character, out info);
            totalLength += info.advance;
        }

        return totalLength * text.fontSize / text.font.fontSize;
    }


    /// <summary>
    /// Resets the chime pitch, the perfect chain and burn mode together.
    /// </summary>
    public void StopPerfectLandingCounter()
    {
        soundCounter = 1;
        perfectCounter = 0;
        burnMode = false;
    }

    private void ShowAimWithColor()
    {
        // Fits the aim to the current shape before fading it in to 0.25 alpha over 0.5 s.
        InitAim();
        aim.DOKill();
        var color = currentShape.GetComponent<ShapeController>().GetAimColor();
        aim.color = new Color(color.r, color.g, color.b, 0);
        if (GameData.GetInstance().IsNightMode())
        {
            aim.DOFade(0.25f, 0.5f);
        }
        else
        {
            aim.DOFade(0.25f, 0.5f);
        }
    }

    private void SetAimPosition()
    {
        if (currentShape)
        {
            // Centres the aim on the midpoint of the shape's extents, offset vertically by the
            // shape's aimOffsetY, at z 0.15 behind the shape.
            aim.transform.localPosition = new Vector3(currentShape.transform.localPosition.x + (rightEdge + leftEdge) / 2,
                currentShape.transform.localPosition.y + currentShape.GetComponent<ShapeController>().aimOffsetY,
                0.15f);
        }
    }

    public void InitNextShape(bool with_animation)
    {
        // The shape is spawned now with the current shapesCount and kept inactive. Only the
        // preview sprite refresh is delayed.
        nextShape = SpawnNewShape();
        nextShape.gameObject.SetActive(false);
        if (with_animation)
        {
            AddGameObject(new DNTimer(() =>
            {
                ShowNextShapeAnim(with_animation);
            }, nextShapeAnimationTime, 1));
        }
        else
        {
            ShowNextShapeAnim(true);
        }
    }

    private void ShowNextShapeAnim(bool with_animation)
    {
        // Copies the shape's sprite and rotation into the preview.
        var originalSprite = nextShape.GetComponent<ShapeController>().shapePic;
        nextShapeSprite.sprite = originalSprite.sprite;
        nextShapeSprite.transform.localRotation = originalSprite.transform.localRotation;

        // The sprite is measured at unit scale, and the preview then scales to 75 % of the tighter
        // fit. For example, a 120 × 120 frame and a 200 × 100 sprite give min(0.6, 1.2) × 0.75 =
        // 0.45.
        var was_scale = nextShapeSprite.transform.localScale;
        nextShapeSprite.transform.localScale = Vector3.one;
        var spr_size = nextShapeSprite.bounds;
        nextShapeSprite.transform.localScale = was_scale;

        float xScale = nextFigureFrame.bounds.size.x / spr_size.size.x;
        float yScale = nextFigureFrame.bounds.size.y / spr_size.size.y;

        // Keeps any mirroring of the source sprite by carrying the signs of its world scale.
        float signX = DNUtils.Sign(originalSprite.transform.lossyScale.x);
        float signY = DNUtils.Sign(originalSprite.transform.lossyScale.y);

        float finalScale = Mathf.Min(xScale, yScale) * 0.75f;

        if (with_animation)
        {
            nextShapeSprite.DOKill();

            // Night mode and special shapes show the preview white. Otherwise it uses a fixed
            // grey-blue.
            if (GameData.GetInstance().IsNightMode())
            {
                nextShapeSprite.color = new Color(1f, 1f, 1f, 0);
            }
            else if (nextShape.GetComponent<ShapeController>().special)
            {
                nextShapeSprite.color = new Color(1f, 1f, 1f, 0);
            }
            else
            {
                nextShapeSprite.color = DNUtils.ToUnityColor(0xC7D2D7, 0);
            }

            nextShapeSprite.DOFade(1, nextShapeAnimationTime).SetEase(Ease.Linear);

            nextShapeSprite.transform.DOKill();
            // Starts at half size and grows to the fitted size while fading in.
            nextShapeSprite.transform.localScale = new Vector3(finalScale * signX * 0.5f, finalScale * signY * 0.5f, 1);
            nextShapeSprite.transform.DOScale(new Vector3(finalScale * signX, finalScale * signY, 1),
                nextShapeAnimationTime);
        }
    }

    private void OnPauseTouch()
    {
        DNSoundManager.GetInstance().PlaySound("click");
        DNStateManager.GetInstance().PushState("prefabs/states/pausestate");
    }

    private void OnBoostersTouch()
    {
        var boostersState = DNStateManager.GetInstance().PushState("prefabs/states/boostersstate") as BoostersState;
        // The boosters screen receives the current challenge, which is null in free play.
        boostersState.InitData(challenge);
    }

    public void RunChallenge(int challenge_number, bool daily, ChallengeType challenge_type)
    {
        challengeType = challenge_type;
        if (daily)
        {
            // Daily challenges come from GameData. Others are taken by index from a new Challenges
            // list for the given type.
            challenge = GameData.GetInstance().GetDaylyChallenge(challenge_number);
        }
        else
        {
            switch (challenge_type)
            {
                case ChallengeType.normal:
                    challenge = new Challenges().all[challenge_number];
                    break;
                case ChallengeType.special:
                    challenge = new Challenges().special[challenge_number];
                    break;
            }
        }

        isDailyChallenge = daily;

        GameData.GetInstance().OnPlayChallenge();

        challenge.SetNumber(challenge_number, daily);

        StatisticsManager.GetInstance().Report("run challenge", challenge_number);
        GameAnalyticsSDK.Events.GA_Progression.NewEvent(GAProgressionStatus.Start,
            "game_in_challenge_mode", challenge_number.ToString());

        // Runs after the number is set and receives this round. Mode flags only affect shapes
        // spawned and gravity applied after they are set.
        challenge.OnRun(this);
    }

    private void UpdateChallengeStatus()
    {
    }

    public void ReportChallengeAction(ChallengeAction action, int data = 0)
    {
        if (challenge != null)
        {
            // Once a challenge is completed or failed, further actions are ignored.
            if (!challenge.IsCompleted() && !challenge.IsFailed())
            {
                ChallengeResult result = challenge.ReportAction(action, data);

                if (result == ChallengeResult.completed)
                {
                    CompleteChallenge();
                    challenge.Complete();
                }
                else if (result == ChallengeResult.failed)
                {
                    FailChallenge();
                    challenge.Fail();
                }

                UpdateChallengeStatus();
            }
        }
    }

    private void CompleteChallenge()
    {
        // Locks input at once. The win effect shows after 0.7 s and the transition state after 3
        // s.
        state = GamePlayState.waitNextState;

        bool all_completed = GameData.GetInstance().CompleteChallenge(challenge.GetNumber(), isDailyChallenge, challengeType);

        StatisticsManager.GetInstance().Report("complete challenge", challenge.GetNumber());
        GameAnalyticsSDK.Events.GA_Progression.NewEvent(GAProgressionStatus.Complete,
            "game_in_challenge_mode", challenge.GetNumber().ToString());

        AddGameObject(new DNTimer(ShowChallengeCompletedEffect, 0.7f, 1));
        AddGameObject(new DNTimer(() =>
        {
            OnCompleteChallengeDelayEnded(true, all_completed);
        }, 3, 1));
    }

    /// <summary>
    /// The transition state is pushed after 3 s with win and all-completed set to false.
    /// </summary>
    private void FailChallenge()
    {
        if (challenge != null)
        {
            StatisticsManager.GetInstance().Report("fail challenge", challenge.GetNumber());
            GameAnalyticsSDK.Events.GA_Progression.NewEvent(GAProgressionStatus.Fail,
                "game_in_challenge_mode", challenge.GetNumber().ToString());
        }

        ShowChallengeFailedEffect();
        AddGameObject(new DNTimer(() =>
        {
            OnCompleteChallengeDelayEnded(false, false);
        }, 3, 1));
    }

    private void OnCompleteChallengeDelayEnded(bool win, bool all_completed)
    {
        DNStateManager.GetInstance().PushState<BackToChallengesTransitionState>().SetData(win, challenge.GetNumber(),
            challenge.IsDaily(), all_completed, challengeType);
    }

    public void SetGoalHeight(float height)
    {
        goalHeight = height;
        // The line sits at baseline + goal, at z 0.1.
        goalLine.transform.localPosition = new Vector3(goalLine.transform.localPosition.x,
            startTowerOffsetY + goalHeight, 0.1f);
    }

    public void SetRebound()
    {
        reboundMode = true;
    }

    public void SetSuperRebound()
    {
        superReboundMode = true;
    }

    public void SetSlick()
    {
        slickMode = true;
    }

    public void SetLowGravity()
    {
        lowGravityMode = true;
    }

    public void SetSmallShapesMode()
    {
        smallShapesMode = true;
    }

    public void SetBigShapesMode()
    {
        bigShapesMode = true;
    }

    public void SetRandomRotationMode()
    {
        randomRotationMode = true;
    }

    /// <summary>
    /// Wind also shows 20 drifting particles. The sideways gravity itself is added in
    /// BeforeFirstUpdate.
    /// </summary>
    public void SetWindMode()
    {
        windMode = true;

        for (int i = 0; i < 20; i++)
        {
            CreateResource("wind_particle", layer);
        }
    }

    public void SetHighGravity()
    {
        highGravityMode = true;
    }

    /// <summary>
    /// World Y the result flag tracks. MoveResultFlag tweens it, and UpdateResultFlagPosition
    /// applies it every frame.
    /// </summary>
    private float resultFlagY;

    private void MoveResultFlag()
    {
        // Eases the flag to the current tower top linearly over 0.4 s.
        DOTween.To(() => resultFlagY, x => resultFlagY = x, CalcTopY(), 0.4f).SetEase(Ease.Linear);
    }

    private void AnimateExtendedResultFlag()
    {
        // Kills an earlier flash so rapid gains restart from the current alpha: 0.3 s up to 0.6,
        // then 0.8 s back to 0.
        resultFlagExtended.DOKill();
        resultFlagExtended.DOFade(0.6f, 0.3f).SetEase(Ease.Linear);
        resultFlagExtended.DOFade(0.0f, 0.8f).SetEase(Ease.Linear).SetDelay(0.3f);
    }

    private void CancelDrag()
    {
        // Flags the return slide so a new touch during it can kill the tween. The shape goes back
        // to spawnedShape and slides to hand X 0 over 0.25 s.
        cancelMoving = true;

        spawnedShape = currentShape;
        currentShape.transform.DOLocalMoveX(0, 0.25f).OnComplete(() => { cancelMoving = false; });
        currentShape = null;

        aim.DOFade(0, 0.25f).SetEase(Ease.Linear);
        aim.transform.DOLocalMoveX(0, 0.25f);
    }

    public void Rock(float rock_value)
    {
        rock = true;
        rockValue = rock_value;
    }

    public void SetRotatingFigures()
    {
        rotatingFigures = true;
    }

    public void NoTimeToAim()
    {
        noTimeToAimMode = true;
    }

    private void ShowChallengeCompletedEffect()
    {
        CreateResource("win_challenge_effect", transform).transform.localPosition = new Vector3(0, 0, 0);
    }

    private void ShowChallengeFailedEffect()
    {
        PlayFailChallengeSound();
        CreateResource("fail_challenge_effect", transform).transform.localPosition = new Vector3(0, 0, 0);
    }

    public void ScrollGameCameraUp()
    {
        gameCamera.transform.DOKill();
        // Tweens the camera to Y 500 over 0.4 s. ScrollGameCameraDown instead snaps it to 500 and
        // eases it back to 0.
        gameCamera.transform.DOLocalMoveY(500, 0.4f);
    }

    public void ScrollGameCameraDown()
    {
        gameCamera.transform.DOKill();
        gameCamera.transform.localPosition = new Vector3(gameCamera.transform.localPosition.x,
            500, gameCamera.transform.localPosition.z);
        gameCamera.transform.DOLocalMoveY(0, 0.4f);
    }

    public void CreateWater()
    {
        water = CreateResource("water", layer).GetComponent<WaterController>();
        water.transform.localPosition = new Vector3(0, 0);
    }

    public void CreateWaterSplash(GameObject go)
    {
        var rb = go.GetComponent<Rigidbody2D>();

        if (rb)
        {
            var vel = rb.velocity;
            Vector3 pos = go.transform.localPosition;

            Transform t = go.transform.parent;
            // Adds parent offsets up to the layer to get the object's position in the layer's
            // space.
            while (t != null && t != layer.transform)
            {
                pos += t.transform.localPosition;
                t = t.parent;
            }

            DNSoundManager.GetInstance().PlaySound("water_splash", 0.4f);
            // Seven splashes are spread ±50 around the object and sized by its speed. The round is
            // then lost with the object kept visible.
            for (int i = 0; i < 7; i++)
            {
                GameObject splash = CreateResource("water_splash", layer);
                splash.transform.localPosition = new Vector3(pos.x + Random.Range(-50f, 50f), pos.y, -0.2f);
                splash.GetComponent<SplashController>().SetVelocity(vel.magnitude);
            }
        }

        Lose(false);
    }

    public void ShowWaterUpgrade()
    {
        // The tween target is captured before the 500-unit drop, so the water falls out of view
        // and rises back after 0.7 s over 1.5 s.
        water.transform.DOLocalMoveY(water.transform.localPosition.y, 1.5f).SetDelay(0.7f);
        water.transform.localPosition += new Vector3(0, -500);
        AddGameObject(new DNTimer(OnShowNewUpgradeCompleted, 2f, 1));
    }

    /// <summary>
    /// Common finish for upgrade reveals: confetti and a completion effect now, then the
    /// tap-to-continue state 2 s later.
    /// </summary>
    private void OnShowNewUpgradeCompleted()
    {
        ShowSuperPappersEffect();
        CreateResource("upgrade_completed_effect", transform).transform.localPosition = new Vector3(0, 0, 0);
        AddGameObject(new DNTimer(ShowTapTocontinueState, 2f, 1));
    }

    private void ShowTapTocontinueState()
    {
        DNStateManager.GetInstance().PushState("prefabs/states/taptocontinuestate");

        // The app rating prompt is offered after the 2nd, 4th, 6th, 10th and 15th upgrade
        // purchase.
        switch (GameData.GetInstance().GetUpgradesPurchased())
        {
            case 2:
            case 4:
            case 6:
            case 10:
            case 15:
                VoodooSauce.TryToShowAppRater();
                break;
        }
    }

    public void SpawnAirship()
    {
        var ship = CreateResource("airship", layer).GetComponent<BirdController>();
        // Starts off the left side at its own preset height.
        ship.transform.localPosition = new Vector3(-750, ship.startY, 0.2f);
    }

    public void ShowAirshipUpgrade()
    {
        // Reveals pan the camera to the object's height first, then spawn and blink it in the
        // tween's OnComplete.
        gameCamera.transform.DOLocalMoveY(1200, 0.8f).OnComplete(() => { ShowAirshipUpgradeStep2(); });
    }


    private void ShowAirshipUpgradeStep2()
    {
        var ship = CreateResource("airship", layer).GetComponent<BirdController>();
        ship.transform.localPosition = new Vector3(-300, ship.startY, 0.2f);
        BlinkSpawnedUpgrade(ship.gameObject);
        AddGameObject(new DNTimer(OnShowNewUpgradeCompleted, 2.3f, 1));
    }

    public void SpawnBirds1()
    {
        BirdController bird1 = CreateResource("birds_1/bird_1_1", layer).GetComponent<BirdController>();
        // Each bird starts on the side it flies away from: X -600 when its velocity points right
        // or is zero, otherwise 600.
        bird1.transform.localPosition = new Vector3(bird1.velocity.x >= 0 ? -600 : 600, bird1.startY, 0.2f);

        BirdController bird2 = CreateResource("birds_1/bird_1_2", layer).GetComponent<BirdController>();
        bird2.transform.localPosition = new Vector3(bird2.velocity.x >= 0 ? -600 : 600, bird2.startY, 0.2f);

        BirdController bird3 = CreateResource("birds_1/bird_1_3", layer).GetComponent<BirdController>();
        bird3.transform.localPosition = new Vector3(bird3.velocity.x >= 0 ? -600 : 600, bird3.startY, 0.2f);
    }

    public void ShowBird1Upgrade()
    {
        gameCamera.transform.DOLocalMoveY(300, 0.8f).OnComplete(() => { ShowBird1UpgradeStep2(); });
    }

    private void ShowBird1UpgradeStep2()
    {
        // Fixed poses for the reveal. Each bird is paused while it blinks and resumes when the
        // blink ends.
        Vector3[] positions = new Vector3[]
        {
            new Vector3(285, 411),
            new Vector3(0, 232),
            new Vector3(316, 80)
        };

        for (int i = 0; i < 3; i++)
        {
            Vector3 pos = positions[i];
            var bird = CreateResource("birds_1/tutorial_bird_1_" + (i + 1), layer).GetComponent<BirdController>();
            bird.transform.localPosition = pos;
            bird.PauseAnimation();
            BlinkSpawnedUpgrade(bird.gameObject, () => { bird.ResumeAnimation(); });
        }

        AddGameObject(new DNTimer(OnShowNewUpgradeCompleted, 2.3f, 1));
    }

    public void SpawnBirds2()
    {
        BirdController bird1 = CreateResource("birds_2/bird_2_1", layer).GetComponent<BirdController>();
        bird1.transform.localPosition = new Vector3(bird1.velocity.x >= 0 ? -600 : 600, bird1.startY, 0.2f);

        BirdController bird2 = CreateResource("birds_2/bird_2_2", layer).GetComponent<BirdController>();
        bird2.transform.localPosition = new Vector3(bird2.velocity.x >= 0 ? -600 : 600, bird2.startY, 0.2f);

        BirdController bird3 = CreateResource("birds_2/bird_2_3", layer).GetComponent<BirdController>();
        bird3.transform.localPosition = new Vector3(bird3.velocity.x >= 0 ? -600 : 600, bird3.startY, 0.2f);
    }

    public void ShowBird2Upgrade()
    {
        gameCamera.transform.DOLocalMoveY(300, 0.8f).OnComplete(() => { ShowBird2UpgradeStep2(); });
    }

    private void ShowBird2UpgradeStep2()
    {
        // Mirror image of the first flock's reveal positions.
        Vector3[] positions = new Vector3[]
        {
            new Vector3(-285, 411),
            new Vector3(0, 232),
            new Vector3(-316, 80)
        };

        for (int i = 0; i < 3; i++)
        {
            Vector3 pos = positions[i];
            var bird = CreateResource("birds_2/tutorial_bird_2_" + (i + 1), layer).GetComponent<BirdController>();
            bird.transform.localPosition = pos;
            bird.PauseAnimation();
            BlinkSpawnedUpgrade(bird.gameObject, () => { bird.ResumeAnimation(); });
        }

        AddGameObject(new DNTimer(OnShowNewUpgradeCompleted, 2.3f, 1));
    }

    public void SpawnBoat1()
    {
        boat = CreateResource("boat_1", layer);
        boat.transform.localPosition = new Vector3(-370, DNConstants.BOAT_Y);
        // boats comes from ApplyDayOrNight, so that must have run first. Init calls it.
        boat.GetComponent<SpriteRenderer>().sprite = boats[0];
    }

    public void UpdateBoat1()
    {
        boat.GetComponent<SpriteRenderer>().sprite = boats[0];
    }

    public void ShowBoatUpgrade1()
    {
        SpawnBoat1();

        BlinkSpawnedUpgrade(boat);
        AddGameObject(new DNTimer(OnShowNewUpgradeCompleted, 2.3f, 1));
    }

    public void SpawnBoat2()
    {
        boat.GetComponent<SpriteRenderer>().sprite = boats[1];
    }

    public void ShowBoatUpgrade2()
    {
        // Alternates between the two sprites and ends on the upgraded one, finishing with the
        // upgrade reveal at 1.7 s.
        BlinkSprite(boat, boats[0], boats[1]);
    }

    public GameObject SpawnSpaceStation()
    {
        var go = CreateResource("space_station", layer);
        go.transform.localPosition = new Vector3(-207, 4324, 0.25f);

        return go;
    }

    /// <summary>
    /// Same reveal pattern as the other upgrades: a 0.8 s pan, a 0.3 s pause, then spawn and blink,
    /// with completion 2.3 s later.
    /// </summary>
    public void ShowSpaceStationUpgrade()
    {
        gameCamera.transform.DOLocalMoveY(3900, 0.8f).OnComplete(() => { ShowSpaceStationUpgradeStep2(); });
    }

    private void ShowSpaceStationUpgradeStep2()
    {
        AddGameObject(new DNTimer(ShowSpaceStationUpgradeStep3, 0.3f, 1));
    }

    private void ShowSpaceStationUpgradeStep3()
    {
        var go = SpawnSpaceStation();

        BlinkSpawnedUpgrade(go);
        AddGameObject(new DNTimer(OnShowNewUpgradeCompleted, 2.3f, 1));
    }

    public GameObject SpawnMoon()
    {
        var go = CreateResource("moon", layer);
        go.transform.localPosition = new Vector3(-350, 2400, 0.25f);

        return go;
    }

    public void ShowMoonUpgrade()
    {
        gameCamera.transform.DOLocalMoveY(2000, 0.8f).OnComplete(() => { ShowMoonUpgradeStep2(); });
    }

    private void ShowMoonUpgradeStep2()
    {
        AddGameObject(new DNTimer(ShowMoonUpgradeStep3, 0.3f, 1));
    }

    private void ShowMoonUpgradeStep3()
    {
        var go = SpawnMoon();

        BlinkSpawnedUpgrade(go);
        AddGameObject(new DNTimer(OnShowNewUpgradeCompleted, 2.3f, 1));
    }

    public GameObject SpawnSaturn()
    {
        var go = CreateResource("saturn", layer);
        go.transform.localPosition = new Vector3(350, 3500, 0.25f);

        return go;
    }

    public void ShowSaturnUpgrade()
    {
        gameCamera.transform.DOLocalMoveY(3050, 0.8f).OnComplete(() => { ShowSaturnUpgradeStep2(); });
    }

    private void ShowSaturnUpgradeStep2()
    {
        AddGameObject(new DNTimer(ShowSaturnUpgradeStep3, 0.3f, 1));
    }

    private void ShowSaturnUpgradeStep3()
    {
        var go = SpawnSaturn();

        BlinkSpawnedUpgrade(go);
        AddGameObject(new DNTimer(OnShowNewUpgradeCompleted, 2.3f, 1));
    }

    public GameObject SpawnAerostat()
    {
        var go = CreateResource("aerostat", layer);
        go.transform.localPosition = new Vector3(350, 1200, 0.25f);

        return go;
    }

    public void ShowAerostatUpgrade()
    {
        gameCamera.transform.DOLocalMoveY(700, 0.8f).OnComplete(() => { ShowAerostatUpgradeStep2(); });
    }

    private void ShowAerostatUpgradeStep2()
    {
        AddGameObject(new DNTimer(ShowAerostatUpgradeStep3, 0.3f, 1));
    }

    private void ShowAerostatUpgradeStep3()
    {
        var aerostat = SpawnAerostat().GetComponent<AerostatController>();

        aerostat.PauseAnimation();
        BlinkSpawnedUpgrade(aerostat.gameObject, () => { aerostat.ResumeAnimation(); });
        AddGameObject(new DNTimer(OnShowNewUpgradeCompleted, 2.3f, 1));
    }

    public void ShowSparrowsUpgrade1()
    {
        BlinkSpawnedUpgrade(SpawnSparrows1());
        AddGameObject(new DNTimer(OnShowNewUpgradeCompleted, 2.3f, 1));
    }

    public void ShowSparrowsUpgrade2()
    {
        BlinkSpawnedUpgrade(SpawnSparrows2());
        AddGameObject(new DNTimer(OnShowNewUpgradeCompleted, 2.3f, 1));
    }

    public GameObject SpawnSparrows1()
    {
        // Recorded in sparrows so FlyAwaySparrows can send every one away at the first drop.
        var sparrow = CreateResource("sparrow_1", layer).GetComponent<SparrowController>();
        sparrow.transform.localPosition = new Vector3(-112, -438, -0.2f);
        sparrows.Add(sparrow);

        return sparrow.gameObject;
    }

    public GameObject SpawnSparrows2()
    {
        var sparrow = CreateResource("sparrow_2", layer).GetComponent<SparrowController>();
        sparrow.transform.localPosition = new Vector3(150, -438, -0.2f);

        sparrows.Add(sparrow);
        return sparrow.gameObject;
    }

    public void FlyAwaySparrows()
    {
        if (sparrows != null)
        {
            foreach (var sp in sparrows)
            {
                sp.FlyAway();
            }
        }
    }

    public void SpawnFish()
    {
        CreateResource("fish", layer);
    }

    public void ShowFishUpgrade()
    {
        var fish = CreateResource("fish", layer).GetComponent<FishController>();
        fish.StopMovingAnimation();
        BlinkSpawnedUpgrade(fish.gameObject, () => { fish.ResumeMovingAnimation(); });
        AddGameObject(new DNTimer(OnShowNewUpgradeCompleted, 2.3f, 1));
    }

    public void CreateClouds()
    {
        // The Clouds object joins the update loop through AddGameObject before its starting clouds
        // are spawned.
        clouds = new Clouds();
        clouds.SetCamera(gameCamera);
        clouds.SetLayer(cloudsLayer.transform);

        AddGameObject(clouds);
        clouds.SpawnStartClouds();
    }

    public void ShowCloudsUpgrade()
    {
        gameCamera.transform.DOLocalMoveY(300, 0.6f).OnComplete(() => { ShowCloudsUpgrade2(); });
    }

    private void ShowCloudsUpgrade2()
    {
        CreateClouds();

        // Only the starting clouds blink during the reveal.
        foreach (var c in clouds.GetClouds())
        {
            BlinkSpawnedUpgrade(c.gameObject);
        }

        AddGameObject(new DNTimer(OnShowNewUpgradeCompleted, 2.3f, 1));
    }

    public void SpawnShark()
    {
        shark = CreateResource("shark", layer).GetComponent<SharkController>();
    }

    public void ShowSharkUpgrade()
    {
        shark = CreateResource("shark", layer).GetComponent<SharkController>();
        shark.PauseMovingAnimation();
        BlinkSpawnedUpgrade(shark.gameObject, () =>
        {
            shark.ResumeMovingAnimation();
        });
        AddGameObject(new DNTimer(OnShowNewUpgradeCompleted, 2.3f, 1));
    }

    public void SetPedestalID(int id)
    {
        // The id indexes pedestals directly and must be within the array.
        pedestal.GetComponent<SpriteRenderer>().sprite = pedestals[id];
    }

    public void ShowChangePedestalAnimation(int id)
    {
        // Swaps between id and id - 1 every 0.2 s from 0.5 s to 1.7 s and ends on id, so id must
        // be at least 1.
        AddGameObject(new DNTimer(() => { SetPedestalID(id); }, 0.5f, 1));
        AddGameObject(new DNTimer(() => { SetPedestalID(id - 1); }, 0.7f, 1));
        AddGameObject(new DNTimer(() => { SetPedestalID(id); }, 0.9f, 1));
        AddGameObject(new DNTimer(() => { SetPedestalID(id - 1); }, 1.1f, 1));
        AddGameObject(new DNTimer(() => { SetPedestalID(id); }, 1.3f, 1));
        AddGameObject(new DNTimer(() => { SetPedestalID(id - 1); }, 1.5f, 1));
        AddGameObject(new DNTimer(() => { SetPedestalID(id); }, 1.7f, 1));
        AddGameObject(new DNTimer(OnShowNewUpgradeCompleted, 1.7f, 1));
    }

    public void BlinkSprite(GameObject go, Sprite sprite_1, Sprite sprite_2)
    {
        // Same 0.2 s alternation as the pedestal blink, ending on sprite_2, with the reveal finish
        // queued at 1.7 s.
        AddGameObject(new DNTimer(() => { go.GetComponent<SpriteRenderer>().sprite = sprite_2; }, 0.5f, 1));
        AddGameObject(new DNTimer(() => { go.GetComponent<SpriteRenderer>().sprite = sprite_1; }, 0.7f, 1));
        AddGameObject(new DNTimer(() => { go.GetComponent<SpriteRenderer>().sprite = sprite_2; }, 0.9f, 1));
        AddGameObject(new DNTimer(() => { go.GetComponent<SpriteRenderer>().sprite = sprite_1; }, 1.1f, 1));
        AddGameObject(new DNTimer(() => { go.GetComponent<SpriteRenderer>().sprite = sprite_2; }, 1.3f, 1));
        AddGameObject(new DNTimer(() => { go.GetComponent<SpriteRenderer>().sprite = sprite_1; }, 1.5f, 1));
        AddGameObject(new DNTimer(() => { go.GetComponent<SpriteRenderer>().sprite = sprite_2; }, 1.7f, 1));
        AddGameObject(new DNTimer(OnShowNewUpgradeCompleted, 1.7f, 1));
    }

    public void ShowUpgradeAnimation(IUpgrade upgrade)
    {
        PlayUpgradeCompletedSound(0.8f);
        // The chime scale starts 0.8 s in, and the upgrade's own animation starts at the same
        // moment.
        AddGameObject(new DNTimer(() => { upgrade.ShowApplyAnimation(); }, 0.8f, 1));
    }

    public void BlinkSpawnedUpgrade(GameObject upgradeObject, Action on_blink_ended = null)
    {
        float blinkTime = 0.35f;

        // Hides the object at 0.35 s, 1.05 s and 1.75 s and shows it again at 0.7 s, 1.4 s and 2.1
        // s. It ends visible before the callback runs, shortly before callers schedule completion
        // at 2.3 s.
        AddGameObject(new DNTimer(() => { upgradeObject.SetActive(false); }, blinkTime * 1, 1));
        AddGameObject(new DNTimer(() => { upgradeObject.SetActive(true); }, blinkTime * 2, 1));
        AddGameObject(new DNTimer(() => { upgradeObject.SetActive(false); }, blinkTime * 3, 1));
        AddGameObject(new DNTimer(() => { upgradeObject.SetActive(true); }, blinkTime * 4, 1));
        AddGameObject(new DNTimer(() => { upgradeObject.SetActive(false); }, blinkTime * 5, 1));
        AddGameObject(new DNTimer(() =>
        {
            upgradeObject.SetActive(true);

            if (on_blink_ended != null)
            {
                on_blink_ended();
            }
        }, blinkTime * 6, 1));
    }

    public GameObject SpawnFog()
    {
        var go = CreateResource("fog", layer);
        go.transform.localPosition = new Vector3(37, -162, 0.3f);

        return go;
    }

    public void ShowFogUpgrade()
    {
        var fog = SpawnFog();
        BlinkSpawnedUpgrade(fog);
        AddGameObject(new DNTimer(OnShowNewUpgradeCompleted, 2.3f, 1));
    }

    public void SpawnLighthouse1()
    {
        lighthouse = CreateResource("lighthouse_1", layer);
        lighthouse.transform.localPosition = new Vector3(350, -384, 0.2f);
        lighthouse.GetComponent<SpriteRenderer>().sprite = lighthouses[0];
    }

    public void UpdateLightHouse1()
    {
        lighthouse.GetComponent<SpriteRenderer>().sprite = lighthouses[0];
    }

    public void ShowLighthouseUpgrade1()
    {
        SpawnLighthouse1();
        // Same trick as the water: the target Y is captured before the 250-unit drop, so the
        // lighthouse rises back in from 0.7 s while fading in.
        lighthouse.transform.DOLocalMoveY(lighthouse.transform.localPosition.y, 2).SetDelay(0.7f);
        lighthouse.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0);
        lighthouse.GetComponent<SpriteRenderer>().DOFade(1, 0.5f).SetDelay(0.7f);
        lighthouse.transform.localPosition += new Vector3(0, -250);
        AddGameObject(new DNTimer(OnShowNewUpgradeCompleted, 2.5f, 1));
    }

    public void SpawnLighthouse2()
    {
        // The lighthouse stages index entries 0 to 3, so the chosen array needs four sprites.
        lighthouse.GetComponent<SpriteRenderer>().sprite = lighthouses[1];
    }

    public void ShowLighthouseUpgrade2()
    {
        BlinkSprite(lighthouse, lighthouses[0], lighthouses[1]);
    }

    public void SpawnLighthouse3()
    {
        lighthouse.GetComponent<SpriteRenderer>().sprite = lighthouses[2];
    }

    public void ShowLighthouseUpgrade3()
    {
        BlinkSprite(lighthouse, lighthouses[1], lighthouses[2]);
    }

    public void SpawnLighthouse4()
    {
        lighthouse.GetComponent<SpriteRenderer>().sprite = lighthouses[3];
    }

    public void ShowLighthouseUpgrade4()
    {
        BlinkSprite(lighthouse, lighthouses[2], lighthouses[3]);
    }

    private void OnChangeCameraScale()
    {
        // The shark is hidden whenever the lose zoom changes the camera scale.
        if (shark)
        {
            shark.gameObject.SetActive(false);
        }
    }

    private void DisableHiddenStaticBodies()
    {
        // The last entry is never pruned. An object whose sprite top is below the camera's bottom
        // edge loses its collider. The start index moves forward only while such objects are
        // contiguous from it.
        for (int i = disableIterator; i < allObjects.Count - 1; i++)
        {
            GameObject towerObject = allObjects[i];
            if (towerObject)
            {
                SpriteRenderer spr = towerObject.GetComponentInChildren<SpriteRenderer>();
                if (spr)
                {
                    if (spr.bounds.max.y <
                        -DNConstants.SCREEN_HEIGHT / 2 + gameCamera.transform.localPosition.y)
                    {
                        if (i == disableIterator)
                        {
                            disableIterator++;
                        }

                        if (towerObject.GetComponent<PolygonCollider2D>())
                        {
                            towerObject.GetComponent<PolygonCollider2D>().enabled = false;
                        }
                    }
                }
            }
        }
    }

    public void BlinkCoins()
    {
        if (!priceBlinking)
        {
            priceBlinking = true;

            // Finishing earlier tweens first makes the colour and scale captured below the settled
            // values. The blink is a 0.15 s red flash and a 1.5× pulse.
            coinsText.DOComplete();
            coinsText.transform.DOComplete();

            coinsText.DOColor(Color.red, 0.15f);
            coinsText.DOColor(coinsText.color, 0.15f).SetDelay(0.15f);

            coinsText.transform.DOScale(coinsText.transform.localScale * 1.5f, 0.15f);
            coinsText.transform.DOScale(coinsText.transform.localScale, 0.15f).SetDelay(0.15f)
                .OnComplete(() => { priceBlinking = false; });
        }
    }

    public void AnimateCoinsForBuyUprade()
    {
        // Animates the label down by the next upgrade price without changing the stored coins.
        AddGameObject(new TextAnimator(GameData.GetInstance().GetCoins(),
            GameData.GetInstance().GetCoins() - GameData.GetInstance().GetNextUpgradePrice(), coinsText, 0.8f));
    }

    public void AnimateCoinsTo(int was_coins, int is_coins)
    {
        AddGameObject(new ForcedTextAnimator(was_coins, is_coins, coinsText, 0.8f));
    }

    private void PlayFailChallengeSound()
    {
        DNSoundManager.GetInstance().PlaySound("correct_" + 1, 0.6f);
        DNSoundManager.GetInstance().PlaySound("correct_" + 4, 0.6f);
        DNSoundManager.GetInstance().PlaySound("correct_" + 5, 0.6f);
    }

    private void PlayWinSound()
    {
        // Muting perfect chimes for the rest of this frame keeps the win chord clean.
        forbidPerfectSound = true;

        DNSoundManager.GetInstance().PlaySound("correct_" + 1, 0.6f);
        DNSoundManager.GetInstance().PlaySound("correct_" + 3, 0.6f);
        DNSoundManager.GetInstance().PlaySound("correct_" + 5, 0.6f);
    }

    private void PlayUpgradeCompletedSound(float delay)
    {
        float tm = 0.24f;

        // Eight rising notes 0.24 s apart, so with a delay of 0.8 the last one plays at 0.8 + 7 ×
        // 0.24 = 2.48 s.
        AddGameObject(new DNTimer(() => { DNSoundManager.GetInstance().PlaySound("correct_" + 1, 0.5f); }, tm * 0 + delay, 1));
        AddGameObject(new DNTimer(() => { DNSoundManager.GetInstance().PlaySound("correct_" + 2, 0.5f); }, tm * 1 + delay, 1));
        AddGameObject(new DNTimer(() => { DNSoundManager.GetInstance().PlaySound("correct_" + 3, 0.5f); }, tm * 2 + delay, 1));
        AddGameObject(new DNTimer(() => { DNSoundManager.GetInstance().PlaySound("correct_" + 4, 0.5f); }, tm * 3 + delay, 1));
        AddGameObject(new DNTimer(() => { DNSoundManager.GetInstance().PlaySound("correct_" + 5, 0.5f); }, tm * 4 + delay, 1));
        AddGameObject(new DNTimer(() => { DNSoundManager.GetInstance().PlaySound("correct_" + 6, 0.5f); }, tm * 5 + delay, 1));
        AddGameObject(new DNTimer(() => { DNSoundManager.GetInstance().PlaySound("correct_" + 7, 0.5f); }, tm * 6 + delay, 1));
        AddGameObject(new DNTimer(() => { DNSoundManager.GetInstance().PlaySound("correct_" + 8, 0.5f); }, tm * 7 + delay, 1));
    }

    public Color GetCurrentFigureColor()
    {
        // Returns the first palette entry, not the current colorScheme.
        return GetCurrentColorSchemes()[0];
    }

    public void ApplyDayOrNight()
    {
        bool is_night = GameData.GetInstance().IsNightMode();
        // Chooses the day or night sprite sets that the boat and lighthouse methods index.
        lighthouses = is_night ? nightLighthouses : dayLightHouses;
        boats = is_night ? nightBoats : dayBoats;
    }

    public void OnChangeNightMode()
    {
        ApplyDayOrNight();

        GameData.GetInstance().ApplyNightToUpgrades(GameData.GetInstance().IsNightMode());
    }

    public void SpawnBurnParticle(ShapeController shape)
    {
        // Pooled particles go under particlesLayer so Cleanup can return them to the pool.
        GameObject particle = Pool.Spawn("star_particle").gameObject;

        particle.transform.SetParent(particlesLayer);

        int color_iterator = Random.Range(0, burnColors.Length);
        particle.GetComponent<SpriteRenderer>().color = burnColors[color_iterator];

        // Night mode uses the additive material for a glow, and day mode uses the default
        // material.
        if (!GameData.GetInstance().IsNightMode())
        {
            particle.GetComponent<SpriteRenderer>().material = defaultMaterial;
        }
        else
        {
            particle.GetComponent<SpriteRenderer>().material = additiveMaterial;
        }

        PolygonCollider2D polygon = shape.GetComponent<PolygonCollider2D>();

        // Picks a random collider path, a random edge on it and a random point along that edge,
        // then lifts the point 20 units.
        Vector2[] path = polygon.GetPath(Random.Range(0, polygon.pathCount));

        int fromPoint = Random.Range(0, path.Length);

        Vector2 p1 = path[fromPoint];
        Vector2 p2 = path[(fromPoint + 1) % path.Length];
        Vector2 point = shape.transform.TransformPoint(Vector2.Lerp(p1, p2, Random.Range(0.0f, 1))) +
                        new Vector3(0, 20);
        // Depth steps by colour index from 0.1 to 0.07, so particles of one colour always layer
        // the same way against the others.
        particle.transform.localPosition = new Vector3(point.x, point.y, 0.1f - 0.01f * color_iterator);
    }

    private void OnUpdateInRotateFigure()
    {
        // Refits the aim on every rotation step, but only while the shape is being held.
        if (currentShape)
        {
            InitAim();
            SetAimPosition();
        }
    }

    public override void OnLostFocus()
    {
        // Losing focus mid-drag sends the shape back to the hand instead of leaving it held.
        if (currentShape)
        {
            CancelDrag();
        }
    }

    public override void Cleanup()
    {
        Transform tr = Pool.GetPoolTransform();

        // Pooled particles move back under the pool before DespawnAll. The camera rotation is
        // reset, which undoes mirror mode.
        while (particlesLayer.transform.childCount != 0)
        {
            particlesLayer.transform.GetChild(0).SetParent(tr);
        }

        Pool.DespawnAll();

        gameCamera.transform.DOKill();
        gameCamera.transform.localRotation = Quaternion.Euler(0, 0, 0);
    }

    public void RunRainbowBooster()
    {
        // Like the other boosters, it acts only on a shape in hand.
        if (spawnedShape == null)
        {
            return;
        }
        // Both HideFigure and SpawnBonusBalk do nothing in waitNextState. The forced spawn also
        // ignores the challenge check.
        state = GamePlayState.waitInput;
        HideFigure();
        SpawnBonusBalk(true);
        GameData.GetInstance().SpentRainbowBooster();
    }

    public void RunDropBooster()
    {
        if (spawnedShape != null)
        {
            // The hand shape is hidden, and the next one is brought in 0.45 s later.
            HideFigure();
            AddGameObject(new DNTimer(() =>
            {
                MoveShapeFromNextToHand();
                
            }, 0.45f, 1));

            GameData.GetInstance().SpentDropBooster();
        }
    }

    public void RunRotateBooster()
    {
        if (spawnedShape != null)
        {
            // Adds -90°, a clockwise quarter turn, over 0.3 s and refits the aim on each step.
            spawnedShape.transform.DORotate(new Vector3(0, 0, -90), 0.3f, RotateMode.LocalAxisAdd)
                .OnUpdate(OnUpdateInRotateFigure);
            GameData.GetInstance().SpentRotateBooster();
        }
    }

    private void HideFigure()
    {
        if (state != GamePlayState.waitNextState && spawnedShape != null)
        {
            spawnedShape.GetComponent<ShapeController>().Hide();
            spawnedShape = null;
        }
    }

    private void EnterMirrorMode()
    {
        // The camera is turned 180°, so the flag height is negated to land on the tower base as
        // seen upside down.
        gameCamera.transform.localRotation = Quaternion.Euler(0, 0, 180);
        resultFlagY = -startTowerOffsetY;
        MoveResultFlag();
        resultFlag.transform.DOComplete();
    }

    public override void OnBuyCoins()
    {
        coinsText.text = GameData.GetInstance().GetCoins().ToString();
    }

    private void SpawnFlag()
    {
        var top = CalcTopPoint();

        var flag = CreateResource("roof_flag", layer).GetComponent<FlagController>();

        // Flipped when the top sits right of 300.
        if (top.x > 300)
        {
            flag.Flip();
        }

        float tm = 0.6f;
        flag.sprite.color = new Color(1, 1, 1, 0);
        flag.sprite.DOFade(1, tm).SetEase(Ease.Linear).SetDelay(0.2f);

        // Drops from 400 above the top with an InBack ease over 0.6 s after 0.1 s. The score text
        // fades in with it, and ShowLoseAnimation follows 1.4 s later.
        flag.transform.localPosition = new Vector3(top.x, top.y + 400, 0.1f);
        flag.transform.DOLocalMove(new Vector3(top.x, top.y, 0.1f), tm)
            .SetDelay(0.1f)
            .SetEase(Ease.InBack);

        flag.text.SetText(score.ToString());
        flag.text.SetColor(new Color(1, 1, 1, 0));
        flag.text.DOFade(1, tm, 0.1f);

        AddGameObject(new DNTimer(ShowLoseAnimation, 1.4f, 1));
    }

    private void ShowNewBestScoreAnimation()
    {
        if (!wasHighscore)
        {
            // Skipped when no earlier best exists. Otherwise a single plane starts at X -1000, 150
            // above the tower top.
            if (GameData.GetInstance().GetBestScore() > 0)
            {
                wasHighscore = true;
                var plane = CreateResource("best_score_plane");
                plane.transform.localPosition = new Vector3(-1000, CalcTopY() + 150, -0.3f);
            }
        }
    }
}
