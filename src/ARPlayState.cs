/*
 * Runs one round of an AR tower-stacking game. A shape appears above the tower, follows horizontal
 * drags, and drops on release; each time a landed shape comes to rest, the score rises and the
 * next shape spawns. allObjects holds the pedestal at index 0 and then each dropped shape, and it
 * drives three things: the tower top found by CalcTopPoint, the downward shifts that keep that top
 * at 0.35, and the per-frame cutting that hides or re-queues blocks as they cross y = 0. The
 * waiting shape moves from spawnedShape to currentShape on touch, and only in the normal state. A
 * loss in the normal state switches to showTower, raises the tower back by the total shift, then
 * pushes the lose screen.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using System;

public class ARPlayState : DNGameState
{
    private Transform arLayer;

    /// <summary>
    /// Queue 1980, just before Unity's Geometry queue of 2000, is given to blocks that straddle the
    /// cut line; blocks wholly above it use HIDE_RENDER_QUEUE.
    /// </summary>
    public static int SHOW_RENDER_QUEUE = 2000 - 20;
    public static int HIDE_RENDER_QUEUE = 2000;
    
    public DNGuiObject buttonLeaveAR;

    public SpriteRenderer buttonLeaveARShadow;

    public SpriteRenderer nextFigureFrame;
    private SpriteRenderer nextShapeSprite;

    /// <summary>
    /// Highest point of the landed tower in arLayer local space, refreshed before every spawn and
    /// shift.
    /// </summary>
    private Vector3 topPoint = Vector3.zero;
    /// <summary>
    /// Landings counted in the normal state; SpawnNewShape picks the next pool from it.
    /// </summary>
    private int shapesCount = 0;

    private int score = 0;
    /// <summary>
    /// Selects the balk spacing (shiftGoal) in SpawnNewShape and lets danger shapes appear once it
    /// reaches 3.
    /// </summary>
    private int goalsReachedCounter = 0;

    private GameObject greenPlane;

    private enum GamePlayState
    {
        normal,
        waitNextState,
        showTower
    }

    private GamePlayState state = GamePlayState.normal;
    

    public List<GameObject> badShapes;
    public List<GameObject> goodShapes;
    public List<GameObject> balkShapes;
    public List<GameObject> dangerShapes;

    private ShapeController lastSpawnedShape;
    private GameObject nextShape = null;

    public List<GameObject> bonusBalks = new List<GameObject>();

    private float touchX;

    public Text scoreLabel;
    public Text scoreLabelShadow;

    public GameObject cuttingPlane;

    static private ARPlayState instance = null;

    /// <summary>
    /// Index 0 is the pedestal added in Init, and UpdateLogic and CalcCutting read that entry, so
    /// the list must stay non-empty with the pedestal first; dropped shapes follow in drop order.
    /// </summary>
    private List<GameObject> allObjects = new List<GameObject>();
    /// <summary>
    /// Every spawned shape, destroyed in Cleanup; the pedestal is not listed here and outlives the
    /// state.
    /// </summary>
    private List<GameObject> toDestroyOnEnd = new List<GameObject>();
    private List<GameObject> allFigures = new List<GameObject>();
    public List<GameObject> particles = new List<GameObject>();

    /// <summary>
    /// Shape under the finger: taken from spawnedShape on touch, cleared on release or by
    /// CancelDrag.
    /// </summary>
    private GameObject currentShape;
    /// <summary>
    /// Shape waiting above the tower for a touch; it is not yet in allObjects, so it is neither
    /// shifted nor counted in the top point.
    /// </summary>
    private GameObject spawnedShape;


    private GameObject arPedestal = null;

    /// <summary>
    /// 18 colours used in turn, one per landing: SpawnNewShape reads index colorIterator % 18 and
    /// NextColor advances it.
    /// </summary>
    private Color[] blockColors = new Color[]
    {
        DNUtils.ToUnityColor(0xEC7070),
        DNUtils.ToUnityColor(0x91CD3A),
        DNUtils.ToUnityColor(0xA995D9),
        DNUtils.ToUnityColor(0xE5E249),
        DNUtils.ToUnityColor(0x80D7FF),
        DNUtils.ToUnityColor(0xFC926A),
        DNUtils.ToUnityColor(0x3AE55B),
        DNUtils.ToUnityColor(0xEC7DA7),
        DNUtils.ToUnityColor(0x7A90E9),
        DNUtils.ToUnityColor(0x55E9BE),
        DNUtils.ToUnityColor(0xFABE67),
        DNUtils.ToUnityColor(0x5175DE),
        DNUtils.ToUnityColor(0x42C45B),
        DNUtils.ToUnityColor(0xEC91EA),
        DNUtils.ToUnityColor(0x4D8DFF),
        DNUtils.ToUnityColor(0xB7E517),
        DNUtils.ToUnityColor(0x9378D7),
        DNUtils.ToUnityColor(0x54CBFF)
    };
    private int colorIterator = 0;

    public override void Init()
    {
        instance = this;
        base.Init();

        greenPlane = ArManager.GetInstance().greenPlane;
        // Cleared first so that HideGreenPlane, which acts only when the flag is false, really
        // fades out and deactivates the plane.
        greenPlaneHidden = false;
        HideGreenPlane();

        buttonLeaveAR.SetHandler(OnLeaveARTouch);

        // Half of standard gravity, so dropped shapes fall more slowly.
        Physics.gravity = new Vector3(0, -4.9f, 0);

        arPedestal = ArManager.GetInstance().pedestal;
        // Added first so it becomes allObjects[0], the entry that decides the green plane.
        allObjects.Add(arPedestal);
        arPedestal.transform.localPosition = new Vector3(0, 0.05f, 0);
        // Spawned shapes are parented here, so every height in this class is in the pedestal's
        // parent space.
        arLayer = arPedestal.transform.parent;
        arPedestal.SetActive(true);

        // Must come before SpawnNewShape, which places the shape 0.18 above this point.
        topPoint = CalcTopPoint();


        SpawnNewShape();
        

        // A failure of the external start notification is only logged, so the round still starts.
        try
        {
            VoodooSauce.OnGameStarted();
        }
        catch (Exception e)
        {
            Debug.LogWarning(e);
        }
    }

    private void OnLeaveARTouch()
    {
        try
        {
            ArManager.GetInstance().LeaveARMode();
    
            // Replaces this state with the normal play state and stacks the main menu above it.
            DNStateManager.GetInstance().ChangeState("prefabs/states/playstate");
            DNStateManager.GetInstance().PushState("prefabs/states/mainmenustate");
        }
        catch (Exception e)
        {
            Debug.Log(e);
        }
    }

    public override bool OnMouseDown(Vector2 pos)
    {
        var handled = base.OnMouseDown(pos);

        if (!handled)
        {
            if (state == GamePlayState.normal)
            {

                if (spawnedShape)
                {

                    // The drag is measured from this x for the whole touch, not move by move.
                    touchX = pos.x;
                    currentShape = spawnedShape;
                    spawnedShape = null;
                    liveTime = 0;

                    // A touch during CancelDrag's slide-back kills the slide where it is, so the
                    // shape keeps its part-way x.
                    if (cancelMoving)
                    {
                        currentShape.transform.DOKill();
                        cancelMoving = false;
                    }
                    // Finishes any other tween at once, such as the spawn scale-in, so a quick
                    // grab still gets the full 0.05 scale.
                    currentShape.transform.DOComplete();

                    // Runs again with spawnedShape now null, so this call only repeats the base
                    // handling.
                    OnMouseDown(pos);

                    DNUtils.Haptic(iOSHapticFeedback.iOSFeedbackType.SelectionChange);
                }
            }
            
        }


        return handled;
    }

    public override void OnMouseMove(Vector2 pos)
    {
        if (currentShape && state == GamePlayState.normal)
        {
            // Offset from the touch start, not a per-move delta: x = dx * 0.0004, so a 250-pixel
            // drag to the right puts the shape at x 0.1, and bringing the finger back to its start
            // puts it at 0.
            var dx = pos.x - touchX;

            currentShape.transform.localPosition = new Vector3(
                dx * 0.0004f, currentShape.transform.localPosition.y, currentShape.transform.localPosition.z);
        }

        base.OnMouseMove(pos);
    }

    public override bool OnMouseUp(Vector2 pos)
    {
        var handled = base.OnMouseUp(pos);

        if (!handled)
        {
            // A release the base class did not consume drops the held shape, if there is one.
            FallFigure();
        }

        return handled;
    }

    private void FallFigure()
    {
        if (state == GamePlayState.normal && currentShape)
        {
            currentShape.GetComponent<ARShapeController>().Fall();
            // Joins allObjects only now, so from here on it counts toward the top point and moves
            // with tower shifts.
            allObjects.Add(currentShape);
            currentShape = null;
            DNUtils.Haptic(iOSHapticFeedback.iOSFeedbackType.SelectionChange);
        }
    }

    private bool cancelMoving = false;
    /// <summary>
    /// Gives the held shape back to spawnedShape so a later touch can pick it up again. The flag
    /// stays set until the slide back to x = 0 ends or a touch takes the shape again.
    /// </summary>
    private void CancelDrag()
    {
        cancelMoving = true;
        spawnedShape = currentShape;
        // The slide back takes 0.25 s; OnMouseDown kills it if the shape is taken again mid-way.
        currentShape.transform.DOLocalMoveX(0, 0.25f).OnComplete(()=> 
        {
            cancelMoving = false;
        });

        currentShape = null;
    }

    public override void OnLostFocus()
    {
        // Besides the ArManager pause, a shape held when focus is lost is handed back instead of
        // being left mid-drag.
        ArManager.GetInstance().PauseVuforia();
        if (currentShape)
            CancelDrag();
    }

    private GameObject SpawnNewShape()
    {
        // shiftGoal is the spacing of balk shapes: 5 with no goals, 6 after one, 7 for two to
        // five, 8 beyond that.
        int shiftGoal = 0;

        switch (goalsReachedCounter)
        {
        case 0:
                shiftGoal = 5;
            break;
        case 1:
                shiftGoal = 6;
            break;
        case 2:
        case 3:
        case 4:
        case 5:
                shiftGoal = 7;
            break;
        default:
                shiftGoal = 8;
            break;
        }

        List<GameObject> poolToSpawn;
        // Checks run in order and the first match wins. With shiftGoal 5, shapesCount 2 and 7 give
        // balks because (2 + 3) % 5 = 0; 0 and 4 give good shapes; 1 and 3 give bad ones; an odd
        // multiple of 5 such as 15 gives danger only when goalsReachedCounter is at least 3, and
        // bad otherwise.
        if ((shapesCount + 3) % shiftGoal == 0)
        {
            poolToSpawn = balkShapes;
        }
        else if (shapesCount % 2 == 0)
        {
            poolToSpawn = goodShapes;
        }
        else if ((shapesCount % 5 == 0 && goalsReachedCounter >= 3))
        {
            poolToSpawn = dangerShapes;
        }
        else
        {
            poolToSpawn = badShapes;
        }
        
        var shape = GameObject.Instantiate(DNUtils.AnyOf(poolToSpawn), arLayer);

        // Kinematic, so it hangs in place, ignoring gravity, until Fall.
        shape.GetComponent<Rigidbody>().isKinematic = true;

        // x 0 is the drag centre that OnMouseMove offsets from.
        shape.transform.localPosition = new Vector3(0, topPoint.y + 0.18f, 0);

        spawnedShape = shape;

        var color = blockColors[colorIterator % blockColors.Length];

        foreach (var r in shape.GetComponentsInChildren<Renderer>())
        {
            // Each renderer gets its own material copy, so setting the colour leaves the shared
            // material unchanged.
            var material = GameObject.Instantiate(r.material);
            material.SetColor("_Color", color);
            r.material = material;
        }

        // Pops in from zero to 0.05 over 0.25 s.
        shape.transform.localScale = Vector3.zero;
        shape.transform.DOScale(0.05f, 0.25f);

        allFigures.Add(shape);
        toDestroyOnEnd.Add(shape);

        return shape;
    }

    public void OnPerfectLand(ARShapeController shape)
    {
        if (!shape.IsBonus())
        {
            // The first perfect landing plays correct_1 and the next correct_2, rising to
            // correct_8, which then repeats until StopPerfectLandingCounter sets the counter back
            // to 1.
            DNSoundManager.GetInstance().PlaySound("correct_" + soundCounter, 0.8f);

            soundCounter++;

            if (soundCounter > 8)
                soundCounter = 8;
        }



        if (!shape.IsBonus())
        {
            // Streak of perfect landings by non-bonus shapes; StopPerfectLandingCounter zeroes it.
            perfectCounter++;
            shape.ShowPerfectWave();
        }
    }

    public void StopPerfectLandingCounter()
    {
        soundCounter = 1;
        perfectCounter = 0;
    }

    public void OnShapeSleep(ARShapeController shape, bool perfect)
    {
        // Landings reported after a loss are ignored, so score and spawning stop.
        if(state != GamePlayState.normal)
        {
            return;
        }

        NextColor();
        score++;
        scoreLabel.text = score.ToString();
        scoreLabelShadow.text = score.ToString();

        if (!perfect)
            StopPerfectLandingCounter();
        else
        {
            OnPerfectLand(shape);
        }

        // Incremented before DoNextStep so that the next pool choice counts this landing.
        shapesCount++;
        DoNextStep();
    }

    private void DoNextStep()
    {
        if (state != GamePlayState.normal)
        {
            return;
        }

        // Order matters: the new top point sets the spawn height and then decides whether the
        // tower shifts.
        topPoint = CalcTopPoint();
        SpawnNewShape();
        TryToShiftTower();
    }

    private Vector3 CalcTopPoint()
    {
        // Starts far below any block so the first collider wins; with no valid objects, y stays at
        // -10000.
        Vector3 result = new Vector3(0, -10000);
        foreach (var shape in allObjects)
        {
            // Destroyed entries are skipped, such as a losing shape destroyed by Resurrect.
            if (!shape)
            {
                Debug.Log("hmm???");
                continue;
            }

            var colliders = shape.GetComponentsInChildren<Collider>();
            foreach (var collider in colliders)
            {
                float y;
                // The object's local y plus half of the collider's bounds height: y 0.05 with a
                // half-height of 0.05 gives 0.1.
                y = shape.transform.localPosition.y + collider.bounds.extents.y;
                {
                    if (y > result.y)
                    {
                        result = new Vector3(0, y, 0);
                    }
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Sum of every downward shift this round; ShiftBack raises the tower by this amount.
    /// </summary>
    private float totalShift = 0;
    private void TryToShiftTower()
    {
        if (state != GamePlayState.normal)
        {
            return;
        }


        // Keeps the top at 0.35: a top of 0.42 shifts every object down 0.07 over 0.5 s and adds
        // 0.07 to totalShift.
        if (topPoint.y > 0.35f)
        {
            var shift = topPoint.y - 0.35f;
            totalShift += shift;
            for(int i = 0; i < allObjects.Count; ++i)
            {
                var block = allObjects[i];

                // Stops an earlier shift so the new target is taken from the current height.
                block.transform.DOKill();

                block.transform
                .DOLocalMoveY(block.transform.localPosition.y - shift, 0.5f)
                .OnUpdate(() =>
                {
                    // Re-evaluated on every frame of the move, so blocks hide or change queue as
                    // they pass y = 0.
                    CalcCutting(block);
                });
            }
        }
    }

    private void CalcCutting(GameObject shape)
    {
        // Start values that any renderer replaces; with no MeshRenderer, topY stays far below 0
        // and the shape is hidden.
        float topY = -10000;
        float bottomY = 10000;

        // A hidden block has no renderers to measure, so it is shown again first; a block that
        // the tower raises back above the cut then stays shown.
        shape.SetActive(true);
        var renders = shape.GetComponentsInChildren<MeshRenderer>();
        foreach (var renderer in renders)
        {
            float top;
            float low;

            // The largest half-height serves as both top and bottom, centred on the object's local
            // y.
            top = renderer.bounds.extents.y;
            low = -renderer.bounds.extents.y;

            if (top > topY)
                topY = top;
            if (low < bottomY)
                bottomY = low;
        }

        topY += shape.transform.localPosition.y;
        bottomY += shape.transform.localPosition.y;

        // Active only while some part is above y = 0. For example, y 0.02 with a half-height of
        // 0.05 gives a top of 0.07 and a bottom of -0.03, so the block stays active and straddles
        // the cut.
        shape.SetActive(topY > 0);

        // Straddling blocks get the earlier queue; blocks wholly above the cut go back to 2000.
        if (topY > 0 && bottomY < 0)
        {
            //show shading
            foreach (var r in shape.GetComponentsInChildren<Renderer>())
            {
                r.material.renderQueue = SHOW_RENDER_QUEUE;
            }
        }
        else
        {
            foreach (var r in shape.GetComponentsInChildren<Renderer>())
            {
                r.material.renderQueue = HIDE_RENDER_QUEUE;
            }
            //hide shading
        }

        // The green plane appears once the pedestal at index 0 is wholly below the cut, and fades
        // out while the pedestal is visible.
        if (allObjects[0].activeInHierarchy)
        {
            HideGreenPlane();
        }
        else
        {
            ShowGreenPlane();
        }
    }

    /// <summary>
    /// True while the plane is hidden or fading out; both methods check it, so per-frame calls do
    /// not restart the fades.
    /// </summary>
    private bool greenPlaneHidden = true;

    private void ShowGreenPlane()
    {
        if (greenPlaneHidden)
        {
            greenPlaneHidden = false;

            //show shading
            greenPlane.SetActive(true);
            // Starts as fully transparent white; the DOKill cancels a pending hide whose
            // completion would deactivate the plane again.
            greenPlane.GetComponent<Renderer>().material.color = new Color(1, 1, 1, 0);
            greenPlane.GetComponent<Renderer>().material.DOKill();
            greenPlane.GetComponent<Renderer>().material.DOFade(1, 0.3f).SetEase(Ease.OutQuad);
        }
    }

    private void HideGreenPlane()
    {
        if (!greenPlaneHidden)
        {
            greenPlaneHidden = true;
            //hide shading
            greenPlane.GetComponent<Renderer>().material.DOKill();
            // Deactivated only after the 0.3 s fade ends.
            greenPlane.GetComponent<Renderer>().material.DOFade(0, 0.3f).SetEase(Ease.OutQuad).OnComplete(()=> 
            {
                greenPlane.SetActive(false);
            });
        }
    }

    private ARShapeController loseShape;
    private bool wasResurrection = false;
    public void Lose(ARShapeController shape)
    {
        // Kept even outside the normal state, for the resurrect and lose paths to use later.
        loseShape = shape;
        if (state == GamePlayState.normal)
        {
            DNUtils.Haptic(iOSHapticFeedback.iOSFeedbackType.Failure);
            // While the continue screen is up the state is still normal and wasResurrection is
            // set, so a second loss goes straight to ShowLoseAnimation.
            if (CanResurrect())
            {
                loseShape.ConvertToCommonShape();
                wasResurrection = true;
                
                var continueState = DNStateManager.GetInstance().PushState("prefabs/states/continueforadsstate") as ContinueForAdsState;
                // Resurrect runs if the player continues, ShowLoseAnimation if not.
                continueState.SetCallBack(Resurrect, ShowLoseAnimation);
            }
            else
            {
                ShowLoseAnimation();
            }
        }
    }

    private void ShiftBack()
    {
        // The rise lasts totalShift * 10 seconds, clamped to 0.5–4: 0.2 gives 2 s, 0.03 gives 0.5
        // s, 1.0 gives 4 s.
        var time = Mathf.Clamp(totalShift * 10, 0.5f, 4);
        // Moves each object but the last in the list up by totalShift, back to its height before
        // the shifts, with cutting recalculated so hidden blocks reappear.
        for (int i = 0; i < allObjects.Count - 1; ++i)
        {
            var block = allObjects[i];

            block.transform.DOKill();

            block.transform
            .DOLocalMoveY(block.transform.localPosition.y + totalShift, time)
            .OnUpdate(() =>
            {
                CalcCutting(block);
            });
        }
        // The lose screen opens when the rise finishes.
        AddGameObject(new DNTimer(GoLoseState, time));

    }

    public override void UpdateLogic(float dt)
    {
        base.UpdateLogic(dt);

        // Runs every frame so the green plane follows the pedestal even when no shift tween is
        // running; relies on Init having added the pedestal.
        CalcCutting(allObjects[0]);
    }

    private void GoLoseState()
    {
        // A failure in the finish notification or the ad call is only logged, so the lose screen
        // still opens.
        try
        {
            VoodooSauce.OnGameFinished(score);
            Debug.LogError("展示失败插屏" + transform.name);
            AdSDK.showInter();
        }
        catch (Exception e)
        {
            Debug.LogWarning(e);
        }
        scoreLabel.DOFade(0, 0.3f);
        scoreLabelShadow.DOFade(0, 0.3f);
        var loseState = DNStateManager.GetInstance().PushState("prefabs/states/ar_losestate") as ArLoseState;
        loseState.InitData(score);
    }

    public override void Cleanup()
    {
        base.Cleanup();
        foreach(var o in toDestroyOnEnd)
        {
            GameObject.Destroy(o);
        }
    }

    private void ShowLoseAnimation()
    {
        buttonLeaveAR.RunHideWithAlphaAnim(0);
        // Faded out, it takes no more taps, so the run ends on the lose screen with its score.
        buttonLeaveAR.inputEnabled = false;
        buttonLeaveARShadow.DOFade(0, 0.3f);
        loseShape.BlinkLose();
        // Leaves the normal state, after which touches, landings, spawns, shifts and further Lose
        // calls no longer act.
        state = GamePlayState.showTower;
        ShiftBack();
    }

    

    private bool HAVE_RESSURECT = false;

    private bool CanResurrect()
    {
        // Allows at most one continue per round, and only when a rewarded video is available;
        // while HAVE_RESSURECT stays false, as initialized, this returns false.
        return HAVE_RESSURECT && !wasResurrection && AdsManger.GetInstance().CanShowRewardedVideoAds();
    }

    private void Resurrect()
    {
        // The state is still normal, so a new shape spawns above the tower while the losing shape
        // shrinks over 0.5 s and is then destroyed.
        DoNextStep();
        loseShape.transform
        .DOScale(Vector3.zero, 0.5f)
        .OnComplete(()=> 
        {
            GameObject.Destroy(loseShape.gameObject);
        });
        
    }

    /// <summary>
    /// Starts at 1 so the first perfect landing plays correct_1.
    /// </summary>
    int soundCounter = 1;
    private int perfectCounter = 0;

    public void NextColor()
    {
        colorIterator++;
    }

    public override void OnFocus()
    {
        ArManager.GetInstance().SuspendVuforia();
    }

    /// <summary>
    /// Returns the most recently initialized instance, or null before any Init.
    /// </summary>
    static public ARPlayState GetInstance()
    {
        return instance;
    }
}
