/*
 * Implements one screen or mode of the game that the state manager stacks, updates and feeds
 * pointer input to. It keeps two lists. Updatables are advanced by UpdateLogic and
 * ForceUpdateLogic each frame and pruned when null or dead. GUI objects are offered mouse down,
 * move and up in list order until one reports a hit. A buttons-disabled flag, set when the hide
 * tweens start, blocks all pointer input. The manager calls CreateRoot before Init, and subclasses
 * override the empty virtual hooks for pause, focus, the back button, stack changes and coin
 * purchases.
 */
using UnityEngine;
using System.Collections.Generic;
using System;


public class DNGameState : MonoBehaviour {

    /// <summary>
    /// Advanced only by UpdateLogic, which the manager runs on the top state alone, so it stands
    /// still while another state covers this one; ForceUpdateLogic advances forceLiveTime instead.
    /// </summary>
    protected float liveTime;
    protected float forceLiveTime;

    /// <summary>
    /// Parent object made by CreateRoot; the manager reparents this state's object under it, so
    /// destroying it in Clear takes the whole state hierarchy with it.
    /// </summary>
    protected GameObject  root;

    List<IUpdatable>      gameObjects = new List<IUpdatable>();
    List<DNGuiObject>     gui         = new List<DNGuiObject>();

    /// <summary>
    /// Once set by RunHideGuiTweens it stays set until EnableAllButtons is called, and meanwhile no
    /// input handler reaches the GUI objects or the modal check.
    /// </summary>
    private bool allButtonsDisabled;
    /// <summary>
    /// Set by OnFirstUpdate so that the manager calls BeforeFirstUpdate exactly once for this
    /// state.
    /// </summary>
    private bool wasFirstUpdate;

    /// <summary>
    /// Optional; when set, a mouse-down that no GUI object claims and that lands outside its bounds
    /// is treated as a back press.
    /// </summary>
    public SpriteRenderer modal;

    protected void DisableAllButtons()
    {
        allButtonsDisabled = true;
    }

    protected void EnableAllButtons()
    {
        allButtonsDisabled = false;
    }

    public virtual void Init() {}
    public virtual void BeforeFirstUpdate() {}

    public bool WasFirstUpdate()
    {
        return wasFirstUpdate;
    }

    public void OnFirstUpdate()
    {
        wasFirstUpdate = true;
    }

    /// <summary>
    /// Depth-first walk: runs every hide tween on a child, then recurses into that child before
    /// moving on to the next sibling.
    /// </summary>
    void RunHideGuiTweens(Transform transform)
    {
        if (transform.childCount > 0)
        {
            foreach (Transform child in transform)
            {
                foreach (DNHideGuiTweenBase component in child.GetComponents<DNHideGuiTweenBase>())
                {
                    component.Run();
                }

                RunHideGuiTweens(child.transform);
            }


        }
    }

    /// <summary>
    /// Input is disabled first so buttons can't be pressed while the hide tweens play; the walk
    /// itself only happens when this object also has a Canvas.
    /// </summary>
    protected void RunHideGuiTweens()
    {
        DisableAllButtons();
        Canvas canvas = GetComponent<Canvas>();

        if (canvas)
        {
            RunHideGuiTweens(transform);
        }
    }

    public void CreateRoot()
    {
        root = new GameObject();
        root.name = GetType().Name;
    }
    public GameObject GetRoot()
    {
        return root;
    }

    /// <summary>
    /// The manager makes the root this state's parent, so destroying it removes the state's
    /// objects; the manager calls Cleanup just before this.
    /// </summary>
    public virtual void Clear()
    {
        Destroy(root);
        Destroy(this);
    }

    /// <summary>
    /// Returns true at the first GUI object that claims the press, which skips both the later
    /// objects and the modal check. The test point takes the modal's own z, so only x and y decide
    /// containment; for example, pos (600, 0) against a modal spanning x from -400 to 400 triggers
    /// OnOutOfModalTouch.
    /// </summary>
    public virtual bool OnMouseDown(Vector2 pos)
    {
        if (!allButtonsDisabled)
        {
            foreach (DNGuiObject guiObject in gui)
            {
                if (guiObject != null)
                {
                    bool over = guiObject.OnMouseDown(pos);
                    if (over)
                    {
                        return true;
                    }
                }
            }
            if (modal)
            {
                Bounds modal_bounds = modal.bounds;
                if (!(modal_bounds.Contains(new Vector3(pos.x, pos.y, modal.transform.position.z))))
                {
                    OnOutOfModalTouch();
                }
            }
        }

        return false;
    }

    /// <summary>
    /// By default a touch outside the modal acts exactly like the back button.
    /// </summary>
    public virtual void OnOutOfModalTouch()
    {
        OnAndroidBackTouch();
    }

    /// <summary>
    /// Stops offering the move at the first GUI object that reports the pointer over it.
    /// </summary>
    public virtual void OnMouseMove(Vector2 pos)
    {
        if (!allButtonsDisabled)
        {
            foreach (DNGuiObject guiObject in gui)
            {
                if (guiObject != null)
                {
                    bool over = guiObject.OnMouseMove(pos);
                    if (over)
                    {
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Same first-hit order as OnMouseDown, but with no modal check.
    /// </summary>
    public virtual bool OnMouseUp(Vector2 pos)
    {
        if (!allButtonsDisabled)
        {
            foreach (DNGuiObject guiObject in gui)
            {
                if (guiObject != null)
                {
                    if (guiObject.OnMouseUp(pos))
                    {
                        return true;
                    }
                }
            }
        }

        return false;
    }

    public void AddGuiObject(DNGuiObject gui_object)
    {
        gui.Add(gui_object);
    }

    /// <summary>
    /// Skips null entries without removing them; only UpdateLogic and ForceUpdateLogic prune the
    /// list.
    /// </summary>
    public virtual void LateUpdateLogic(float dt)
    {
        for (int i = 0; i < gameObjects.Count; i++)
        {
            if (gameObjects[i] != null)
            {
                gameObjects[i].LateUpdateLogic(dt);
            }
        }
    }

    /// <summary>
    /// After RemoveAt(i), decrementing i makes the loop revisit the slot the next element slid
    /// into. For example, with [a, null, b], removing null at index 1 puts b there, and b is
    /// updated next. OnDead runs before the dead entry is removed.
    /// </summary>
    public virtual void UpdateLogic(float dt)
    {
        liveTime += dt;

        for (int i = 0; i < gameObjects.Count; i++)
        {
            IUpdatable updatable = gameObjects[i];
            if (updatable == null)
            {
                gameObjects.RemoveAt(i);
                i--;

                continue;
            }

            updatable.UpdateLogic(dt);
            if (updatable.IsDead())
            {
                updatable.OnDead();
                gameObjects.RemoveAt(i);
                i--;

                continue;
            }
        }

    }

    /// <summary>
    /// Same pruning as UpdateLogic but calls ForceUpdate; the manager runs this on every stacked
    /// state each frame, including covered ones.
    /// </summary>
    public virtual void ForceUpdateLogic(float dt)
    {
        forceLiveTime += dt;

        for (int i = 0; i < gameObjects.Count; i++)
        {
            IUpdatable updatable = gameObjects[i];
            if (updatable == null)
            {
                gameObjects.RemoveAt(i);
                i--;

                continue;
            }

            updatable.ForceUpdate(dt);
            if (updatable.IsDead())
            {
                updatable.OnDead();
                gameObjects.RemoveAt(i);
                i--;

                continue;
            }
        }
    }

    /// <summary>
    /// Init runs immediately on adding; nothing prevents the same object from being added twice.
    /// </summary>
    public void AddGameObject(IUpdatable updatable)
    {
        gameObjects.Add(updatable);
        updatable.Init();
    }

    public virtual void OnPause() 
    {

    }

    public virtual void OnResume()
    {

    }

    public virtual void OnAndroidBackTouch()
    {
        
    }

    public virtual void OnLostFocus()
    {

    }

    public virtual void OnFocus()
    {

    }

    public virtual void OnPushStateOver()
    {

    }
    public virtual void OnPopStateOver()
    {

    }

    /// <summary>
    /// Finds the child by name relative to this transform; when the child or its DNGuiObject is
    /// missing it only logs a warning and leaves the handler unset.
    /// </summary>
    protected void SetHandler(string gui_obj_name, System.Action action)
    {
        Transform trans = transform.Find(gui_obj_name);
        if (trans)
        {
            DNGuiObject gui_obj = trans.GetComponent<DNGuiObject>();
            if (gui_obj)
            {
                gui_obj.SetHandler(action);
            }
            else
            {
                Debug.LogWarning("Gui object has no DNGuiObject script component.");
                return;
            }
        }
        else
        {
            Debug.LogWarning("Can't find gui object with name: +\"" + gui_obj_name + "\"");
            return;
        }
    }

    public virtual void Cleanup()
    {
        
    }

    public GameObject CreateResource(string name)
    {
        return DNUtils.CreateResource(name, this);
    }

    /// <summary>
    /// The resource is created first and reparented afterwards with SetParent's default of keeping
    /// its world position.
    /// </summary>
    public GameObject CreateResource(string name, Transform trans)
    {
        GameObject result = DNUtils.CreateResource(name, this);
        result.transform.SetParent(trans);
        return result;
    }

    public SpriteRenderer CreateSprite(string name)
    {
        return DNUtils.CreateSprite(name, this);
    }

    public SpriteRenderer CreateSprite(string name, Transform trans)
    {
        SpriteRenderer sp = CreateSprite(name);
        sp.transform.SetParent(trans);
        return sp;
    }

    /// <summary>
    /// Jumps every show tween under this object straight to its end, using the same Canvas check
    /// and depth-first walk as the hide tweens.
    /// </summary>
    public void CompleteAllShowGuiTweens() {
        Canvas canvas = GetComponent<Canvas>();

        if(canvas) {
            CompleteAllShowGuiTweens(transform);
        }
    }

    private void CompleteAllShowGuiTweens(Transform transform) {
        if(transform.childCount > 0) {
            foreach(Transform child in transform) {
                foreach(DNShowGuiTweenBase component in child.GetComponents<DNShowGuiTweenBase>()) {
                    component.Complete();
                }

                CompleteAllShowGuiTweens(child.transform);
            }
        }
    }

    public virtual void OnBuyCoins()
    {
        
    }
}
