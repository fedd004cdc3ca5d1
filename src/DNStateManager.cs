/*
 * Owns the stack of game states. The top state gets logic updates, late updates, pointer input and
 * pause or focus events, while every state gets ForceUpdateLogic each frame and coin purchases.
 * Start sets up the camera, the services and saved data, then pushes the play state with the main
 * menu on top. A push notifies the old top before instantiating the new state, and a pop runs
 * Cleanup and Clear on the removed state before notifying the new top. Pointer positions are
 * converted to a space 1000 units wide with the origin at the screen centre.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;
using GameAnalyticsSDK;

public class DNStateManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in Start, so GetInstance returns null until this object's Start has run.
    /// </summary>
    private static DNStateManager g_instance;

    private GameObject statesGameObject;

    public Camera camera2D;
    public iOSHapticFeedback hapticFeedback;
    public Font mainFont;

    List<DNGameState>     states = new List<DNGameState>();
    private float         timeScale = 1f;

    public static DNStateManager GetInstance()
    {
        return g_instance;
    }

    public DNGameState GetTopState()
    {
        if (states.Count == 0)
        {
            return null;
        }

        return states[states.Count - 1];
    }

    /// <summary>
    /// Order matters: GameData is loaded before sound and night mode are read from it, and the play
    /// state is pushed before the menu so that the menu ends up on top.
    /// </summary>
    void Start()
    {
        g_instance = this;

        statesGameObject = new GameObject();
        statesGameObject.name = "all_states";
        InitCamera();
        InitAPIs();

        CheckABTests();

        if (!DNConstants.DEBUG_MODE)
        {
            Destroy(GameObject.Find("Reporter"));
        }
        GameData.GetInstance().Load();
        GameData.GetInstance().OnVisitGame();

        DNSoundManager.GetInstance().SetSoundEnabled(GameData.GetInstance().IsSoundOn());
        GameData.GetInstance().SetNightMode(GameData.GetInstance().IsNightMode());


        PushState("prefabs/states/playstate");
        PushState("prefabs/states/mainmenustate");

        GameData.GetInstance().CheckDaylyReward();
        AdSDK.ShowBanner();

    }

    /// <summary>
    /// World width is fixed at 1000 units and the height follows the aspect ratio. For a 1080x1920
    /// screen the ratio is about 1.778, which gives an orthographic size of about 888.9,
    /// SCREEN_HEIGHT about 1777.8, H_DIFF about 222.4, LONG_DEVICE true and a share image height of
    /// 888.
    /// </summary>
    void InitCamera()
    {
        camera2D = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<Camera>();
        DNConstants.ASPECT_RATIO = (float)Screen.height / Screen.width;
        camera2D.orthographicSize = 1000f * DNConstants.ASPECT_RATIO * 0.5f;
        DNConstants.SCREEN_HEIGHT = 1000f * DNConstants.ASPECT_RATIO;
        DNConstants.H_DIFF = (DNConstants.SCREEN_HEIGHT - 1333f) * 0.5f;
        DNConstants.LONG_DEVICE = DNConstants.ASPECT_RATIO >= 1.5f;
        DNConstants.SHARE_IMAGE_HEIGHT = (int)(500f * DNConstants.ASPECT_RATIO);
    }

    void InitAPIs()
    {
        DNStringManager.GetInstance().SelectLanguage();
        Pool.Init();
        DOTween.Init();
        AchievementsManager.GetInstance().Init();
        GameAnalytics.Initialize();
        try
        {
            NativeShare.GetInstance().Init();
        }
        catch(System.Exception)
        {
            Debug.Log("Native share error");
        }
    }

    /// <summary>
    /// x is scaled to 0..1000 and y to 0..SCREEN_HEIGHT, then both are shifted so the screen centre
    /// is (0, 0); on a 1080-wide screen, pixel x 540 maps to 500 and then to 0. The first touch,
    /// when present, overrides the mouse position.
    /// </summary>
    void Update()
    {
        Vector2 mouse_pos = new Vector3(1000f / Screen.width * Input.mousePosition.x, 
                                        DNConstants.SCREEN_HEIGHT / Screen.height * Input.mousePosition.y, 0);

        if (Input.touchCount > 0)
        {
            mouse_pos = new Vector3(1000f / Screen.width * Input.GetTouch(0).position.x, 
                                    DNConstants.SCREEN_HEIGHT / Screen.height * Input.GetTouch(0).position.y, 0);
        }

        mouse_pos -= new Vector2(500, DNConstants.SCREEN_HEIGHT * 0.5f);

        if (Input.GetMouseButtonDown(0))
        {
            OnMouseDown(mouse_pos);
        }

        if (Input.GetMouseButtonUp(0))
        {
            OnMouseUp(mouse_pos);
        }

        // Move events fire only while the button is held and the mouse axes report motion.
        if (Input.GetMouseButton(0))
        {
            if (Input.GetAxis("Mouse X") != 0 || Input.GetAxis("Mouse Y") != 0) {
                OnMouseMove(mouse_pos);
            }
        }

        if (Input.GetKeyDown(KeyCode.Escape)
            && states.Count != 0)
        {
            GetTopState().OnAndroidBackTouch();
        }



        // Holding A scales every delta given to the states down to 20%.
        if (Input.GetKeyDown("a")) {
            timeScale = 0.2f;
        }

        if (Input.GetKeyUp("a")) {
            timeScale = 1f;
        }

        DNSoundManager.GetInstance().UpdateSoundsData();

        // Every state, including ones pushed since the last frame, gets BeforeFirstUpdate once,
        // before any logic update in that frame.
        for (int i = 0; i < states.Count; i++)
        {
            if(!states[i].WasFirstUpdate()) {
                states[i].BeforeFirstUpdate();
                states[i].OnFirstUpdate();
            }
        }

        // Only the top state gets UpdateLogic, while the loop below runs ForceUpdateLogic on all
        // states, covered ones included.
        if (states.Count != 0)
        {
            GetTopState().UpdateLogic(Time.deltaTime * timeScale);
        }

        for (int i = 0; i < states.Count; i++)
        {
            states[i].ForceUpdateLogic(Time.deltaTime * timeScale);
        }
    }

    public float GetGlobalTimeScale() {
        return timeScale;
    }

    private void LateUpdate()  
    {
        if (states.Count != 0)
        {
            GetTopState().LateUpdateLogic(Time.deltaTime * timeScale);
        }
    }

    /// <summary>
    /// Each pop notifies the state below it with OnPopStateOver before the next pop removes that
    /// state too.
    /// </summary>
    public DNGameState ChangeState(string asset_name)
    {
        while (states.Count > 0) {
            PopState();
        }

        return PushState(asset_name);
    }

    /// <summary>
    /// Unlike the generic overload, GUI setup runs before Init, so Init sees the collected GUI
    /// objects and the started show tweens. The state ends up under its root, which sits under the
    /// all_states object.
    /// </summary>
    public DNGameState PushState(string asset_name)
    {
        DNGameState top_state = GetTopState();
        if (top_state)
        {
            top_state.OnPushStateOver();
        }

        // If loading fails, a log is written but stateObject is null and the next line throws.
        GameObject stateObject = Instantiate(Resources.Load(asset_name), Vector3.zero, Quaternion.identity) as GameObject;
        if (!stateObject)
        {
            Debug.Log("can't create state " + asset_name);
        }
        DNGameState state = stateObject.GetComponent<DNGameState>();
        states.Add(state);
        state.CreateRoot();
        state.GetRoot().transform.parent = statesGameObject.transform;
        state.transform.SetParent(state.GetRoot().transform);
        InitGui(state);
        state.Init();

        return state;
    }

    /// <summary>
    /// Adds T to an empty object, with no canvas or GUI setup; Init runs before the state is
    /// reparented under its root.
    /// </summary>
    public T PushState<T>() where T : DNGameState
    {
        DNGameState top_state = GetTopState();
        if (top_state)
        {
            top_state.OnPushStateOver();
        }

        GameObject stateObject = new GameObject();
        T state = stateObject.AddComponent<T>();
        states.Add(state);
        state.CreateRoot();
        state.GetRoot().transform.parent = statesGameObject.transform;
        state.Init();
        state.transform.SetParent(state.GetRoot().transform);

        return state;
    }

    /// <summary>
    /// The new state is already in the list, so GetTopStateZ counts it. The first state gets a
    /// plane distance of 19 and the second 18, which puts later states nearer the camera.
    /// </summary>
    void InitGui(DNGameState state)
    {
        Canvas canvas = state.GetComponent<Canvas>();
        if (canvas)
        {
            canvas.worldCamera = camera2D;
            canvas.planeDistance = 10 + GetTopStateZ() - 1;

            CollectAllGuiObjects(state.transform, state);
            RunAllShowTweens(state.transform);
        }
    }

    /// <summary>
    /// Each DNGuiObject is registered both as an updatable (so its Init runs) and as an input
    /// receiver, in depth-first order; this is the order in which input is later offered.
    /// </summary>
    void CollectAllGuiObjects(Transform transform, DNGameState state)
    {
        if (transform.childCount > 0)
        {
            foreach (Transform child in transform)
            {
                DNGuiObject gui_object = child.GetComponent<DNGuiObject>();
                if (gui_object)
                {
                    state.AddGameObject(gui_object);
                    state.AddGuiObject(gui_object);
                }

                CollectAllGuiObjects(child.transform, state);
            }
        }
    }

    void RunAllShowTweens(Transform transform)
    {
        if (transform.childCount > 0)
        {
            foreach (Transform child in transform)
            {
                foreach (DNShowGuiTweenBase component in child.GetComponents<DNShowGuiTweenBase>())
                {
                    component.Run();
                }

                RunAllShowTweens(child.transform);
            }
        }
    }

    /// <summary>
    /// Cleanup runs before Clear. On an empty stack nothing is removed and nothing is notified.
    /// </summary>
    public void PopState()
    {
        if (states.Count != 0)
        {
            GetTopState().Cleanup();
            GetTopState().Clear();
            states.RemoveAt(states.Count - 1);
        }

        DNGameState top_state = GetTopState();
        if (top_state)
        {
            top_state.OnPopStateOver();
        }
    }

    void OnMouseDown(Vector2 pos)
    {
        if (states.Count != 0)
        {
            GetTopState().OnMouseDown(pos);
        }
    }

    void OnMouseMove(Vector2 pos)
    {
        if (states.Count != 0)
        {
            GetTopState().OnMouseMove(pos);
        }
    }

    void OnMouseUp(Vector2 pos)
    {
        if (states.Count != 0)
        {
            GetTopState().OnMouseUp(pos);
        }
    }

    public void OnPause()
    {
        if (states.Count != 0)
        {
            states[states.Count - 1].OnPause();
        }
    }

    public void OnResume()
    {
        if (states.Count != 0)
        {
            states[states.Count - 1].OnResume();
        }
    }

    public void OnFocus()
    {
        if (states.Count != 0)
        {
            states[states.Count - 1].OnFocus();
        }
    }

    public void OnLostFocus()
    {
        if (states.Count != 0)
        {
            states[states.Count - 1].OnLostFocus();
        }
    }

    void OnApplicationFocus(bool focused)
    {
        if (focused)
        {
            OnFocus();
        }
        else
        {
            OnLostFocus();
        }
    }

    void Awake()
    {
        Application.targetFrameRate = 60;
    }

    /// <summary>
    /// Returns 10 for one state and one less for each extra state, or 11 when the stack is empty.
    /// </summary>
    public float GetTopStateZ()
    {
        return 10 - (states.Count - 1) * 1;
    }

    public int GetStatesCount()
    {
        return states.Count;
    }

    /// <summary>
    /// A time scale of 0 makes Time.deltaTime 0, which halts every state update while the game is
    /// hidden.
    /// </summary>
    void OnHideUnity(bool isGameShown)
    {
        if (!isGameShown)
        {
            Time.timeScale = 0;
        }
        else
        {
            Time.timeScale = 1;
        }
    }

    /// <summary>
    /// Only the listed cohort names set a flag; any other cohort leaves every flag unchanged.
    /// </summary>
    private void CheckABTests()
    {
        string cohort = VoodooSauce.GetPlayerCohort();
        switch (cohort)
        {
            case "challenge_with_wind":
                DNConstants.AB_CHALLENGE_WIND = true;
                break;
            case "challenge_with_random_rotation":
                DNConstants.AB_CHALLENGE_RANDOM_ROTATED = true;
                break;
            case "explain_money_for_perfects":
                DNConstants.AB_EXPLAIN_MONEY_FOR_PERFECTS = true;
                break;
            case "upgrades_cooldown":
                DNConstants.AB_UPGRADES_COOLDOWN = true;
                break;
            case "rainbow_trail":
                DNConstants.AB_RAINBOW_TRAIL = true;
                break;
        }
    }

    public void OnBuyCoins()
    {
        for (int i = 0; i < states.Count; i++)
        {
            states[i].OnBuyCoins();
        }
    }
}
