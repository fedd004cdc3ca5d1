/*
 * Drives one falling block of the AR tower game and decides when it has landed or fallen. Fall
 * turns on physics. Each fixed step, FixedUpdate keeps the block flat in its local XY plane and
 * checks whether it has reached the floor, which triggers ARPlayState.Lose. After the first
 * collision it samples position and Z angle every step. When the last samples barely differ, it
 * freezes the block and reports it to ARPlayState.OnShapeSleep. The allowed movement grows with
 * the time spent in contact. Collision sounds, the perfect-landing wave and the losing blink are
 * effects run through DOTween and the sound manager.
 */
using DG.Tweening;
using UnityEngine;
using System.Collections.Generic;
using System;

public class ARShapeController : MonoBehaviour
{
    public SpriteRenderer shapePic;

    /// <summary>
    /// Seconds of contact time that must pass after the first collision before any sleep check
    /// runs.
    /// </summary>
    float sleepTime = 0.12f;
    /// <summary>
    /// One local position and one Z angle are appended per fixed step after the first collision;
    /// the checks read only the newest seven of each.
    /// </summary>
    List<Vector3> positions = new List<Vector3>();
    List<float> rotations = new List<float>();
    /// <summary>
    /// Multiplies both speed tolerances; CheckSleep raises it in tiers as waitTime grows.
    /// </summary>
    float correction = 1f; //time correction depends on stay time
    /// <summary>
    /// Starts far in the past so the first qualifying collision always plays a sound.
    /// </summary>
    float lastSoundTime = -10000f;

    Rigidbody body;
    Vector3 lastCollisionPosition = Vector3.zero;
    Color colorScheme;

    /// <summary>
    /// Seconds since the first collision; it only grows and selects the correction tier.
    /// </summary>
    float waitTime;
    float timeBeforeCanCheckSleep;
    bool spawned;
    float liveTime = 0;
    Camera gameCamera;

    bool convertedToStatic;
    public Dictionary<GameObject, GameObject> objectsTest;
    bool noTimeToAimBlinking;
    float blinkTime;

    bool burned;
    float nextParticleTime;
    float burnTime;
    const float customLinearSpeedTolerance = 0.001f;
    /// <summary>
    /// Measured in degrees, because it is compared with Mathf.DeltaAngle results. The linear
    /// tolerance is in local position units.
    /// </summary>
    const float customAngularSpeedTolerance = 0.013333334f;

    /// <summary>
    /// Counted from the first collision; ConvertToStatic calls the landing perfect if it is still
    /// under 0.18 s.
    /// </summary>
    float collisionTime = 0f;
    bool wasCollision;

    /// <summary>
    /// Saved before each physics step, so OnCollisionEnter reads the speed from before the impact
    /// changed it.
    /// </summary>
    Vector3 previousVelocity;
    Vector3 previousAngularVelocity;

    Collision lastCollision;

    bool isBonus = false;

    /// <summary>
    /// Set by CheckLose; it stops ConvertToStatic from reporting a lost block as settled.
    /// </summary>
    bool loseShape;

    public void Burn()
    {
        burned = true;
    }

    public void SetColorScheme(Color scheme)
    {
        colorScheme = scheme;
    }

    public Color GetColor()
    {
        return colorScheme;
    }

    public void SetCamera(Camera cam)
    {
        gameCamera = cam;
    }

    private void Start()
    {
        body = GetComponent<Rigidbody>();
    }

    /// <summary>
    /// Until this sets spawned, FixedUpdate does nothing, so no sampling, loss or sleep checks
    /// happen.
    /// </summary>
    public void Fall()
    {
        spawned = true;
        GetComponent<Rigidbody>().isKinematic = false;
    }

    private void FixedUpdate()
    {
        if (convertedToStatic)
        {
            return;
        }

        if (!spawned)
        {
            return;
        }

        //коррекция объекта
        body.transform.localEulerAngles = new Vector3(0.0f, 0.0f, body.transform.localEulerAngles.z);
        // Together with the line above, this lets the block turn only about Z. The next line pins
        // it to local z 0.
        body.angularVelocity = new Vector3(0f, 0f, body.angularVelocity.z);
        body.transform.localPosition = new Vector3(body.transform.localPosition.x, body.transform.localPosition.y , 0.0f);

        previousVelocity = body.velocity;
        previousAngularVelocity = body.angularVelocity;

        liveTime += Time.fixedDeltaTime;

        // Loss is checked before sleep, so a block that reaches the floor this step sets loseShape
        // before ConvertToStatic can run.
        CheckLose();

        CheckSleep();

        // This is added after CheckSleep, so during a check collisionTime lags one step behind
        // waitTime.
        if (wasCollision)
            collisionTime += Time.fixedDeltaTime;
    }

    /// <summary>
    /// Runs only after OnCollisionEnter has fired. It records a sample each step and, once past
    /// sleepTime, measures how far the newest sample is from up to six earlier ones. It freezes the
    /// block when both spreads are under the scaled tolerances.
    /// </summary>
    void CheckSleep()
    {
        if (wasCollision)
        {
            waitTime += Time.fixedDeltaTime;
            timeBeforeCanCheckSleep += Time.fixedDeltaTime;
            //collsion correction
            // A collision with no contacts keeps the block from settling in the check below.
            int contactCount = lastCollision.contacts.Length;
            //set time correction
            if (waitTime > 5.7f)
            {
                // Example: with waitTime 2.0 s the >1.7 tier gives correction 5, so the block
                // settles at under 0.005 units and about 0.067 degrees of spread. Below 0.6 s the
                // earlier value, 1 at start, stays.
                correction = 30f;
            }
            else if (waitTime > 3.7f)
            {
                correction = 20f;
            }
            else if (waitTime > 2.7f)
            {
                correction = 10f;
            }
            else if (waitTime > 1.7f)
            {
                correction = 5f;
            }
            else if (waitTime > 1.2f)
            {
                correction = 2.5f;
            }
            else if (waitTime > 0.9f)
            {
                correction = 2f;
            }
            else if (waitTime > 0.6f)
            {
                correction = 1f;
            }
            //save poin
            positions.Add(transform.localPosition);
            rotations.Add(transform.localRotation.eulerAngles.z);
            //sleep
            if (timeBeforeCanCheckSleep > sleepTime)
            {
                //linear speed
                float maxDist = 0f;
                // Index Count-2-i walks back from the second-newest sample. With three samples, i
                // = 0 and 1 are used and i = 2 breaks out.
                for (int i = 0; i < 6; i++)
                {
                    if (positions.Count - 2 - i < 0)
                        break;
                    float dist = Vector3.Distance(positions[positions.Count - 2 - i], positions[positions.Count - 1]);
                    if (dist > maxDist)
                        maxDist = dist;
                }

                //angular speed
                float maxAngle = 0;
                for (int i = 0; i < 6; i++)
                {
                    if (rotations.Count - 2 - i < 0)
                        break;
                    // DeltaAngle keeps the difference within -180 to 180, so going from 359 to 1
                    // counts as 2 degrees; its size is taken, so turning either way counts.
                    float angle = Mathf.Abs(Mathf.DeltaAngle(rotations[rotations.Count - 2 - i], rotations[rotations.Count - 1]));
                    if (angle > maxAngle)
                        maxAngle = angle;
                }

                //check
                if (maxDist < customLinearSpeedTolerance * correction
                    && maxAngle < customAngularSpeedTolerance * correction
                    && contactCount > 0)
                {
                    // Once frozen, FixedUpdate returns at its first check, so a block is reported
                    // settled at most once this way.
                    ConvertToStatic();
                }
            }
        }
    }

    /// <summary>
    /// Builds combined world bounds of all child colliders around the block's position. It loses
    /// when local y minus half that height is under 0.01; for example, y 0.05 with height 0.1 gives
    /// 0.0, a loss.
    /// </summary>
    void CheckLose()
    {
        Bounds bounds = new Bounds(transform.position, Vector3.zero);
        foreach (Collider collider in GetComponentsInChildren<Collider>())
        {
            if (collider)
                bounds.Encapsulate(collider.bounds);
        }

        foreach (Collider collider in GetComponentsInChildren<Collider>())
        {

            var position = transform.localPosition;
            if ((position.y - bounds.extents.y) < 0.01f)
            {
                ARPlayState.GetInstance().Lose(this);
                loseShape = true;
                return;
            }
        }
    }

    public bool isConvertedToStatic()
    {
        return convertedToStatic;
    }

    /// <summary>
    /// Makes the body kinematic and stops all further FixedUpdate work before notifying
    /// ARPlayState.
    /// </summary>
    void ConvertToStatic()
    {
        if (loseShape)
        {
            return;
        }
        body.isKinematic = true;
        convertedToStatic = true;

        bool isPerfect = false;
        // Example: a block that settles 0.1 s after first touch is perfect; one that settles after
        // 0.3 s is not.
        isPerfect = collisionTime < 0.18f;

        ARPlayState.GetInstance().OnShapeSleep(this, isPerfect);
    }

    /// <summary>
    /// Freezes the block like ConvertToStatic but clears loseShape and tells ARPlayState nothing.
    /// </summary>
    public void ConvertToCommonShape()
    {
        loseShape = false;
        body.isKinematic = true;
        convertedToStatic = true;
    }

    /// <summary>
    /// Spawns the "ar_perfect" effect as a child, lying flat under the block. It is sized from the
    /// block's collider bounds, then grows fourfold while fading out over 0.9 s, and is destroyed
    /// when the Y scale tween ends.
    /// </summary>
    public void ShowPerfectWave()
    {
        GameObject effect = DNUtils.CreateResource("ar_perfect");
        effect.gameObject.layer = gameObject.layer;
        effect.transform.SetParent(transform);

        effect.GetComponent<Renderer>().material.color = new Color(effect.GetComponent<Renderer>().material.color.r,
                                                                    effect.GetComponent<Renderer>().material.color.g,
                                                                    effect.GetComponent<Renderer>().material.color.b,
                                                                    0.8f);
        effect.transform.localRotation = Quaternion.Euler(90, 0, 0);
        Bounds bounds = new Bounds(transform.position, Vector3.zero);
        foreach (Collider collider in GetComponentsInChildren<Collider>())
        {
            if (collider)
                bounds.Encapsulate(collider.bounds);
        }

        // Example: bounds 0.04 wide and 0.02 high give local y -0.198 and a start scale of 1.0 by
        // 0.4, which tweens to 4.0 by 1.6.
        effect.transform.localPosition = new Vector3(0f, -bounds.size.y * 10f + 0.002f, 0);
        effect.transform.localScale = new Vector3(bounds.size.x * 25f, bounds.size.y * 20f, 1f);
        float scaleX = effect.transform.localScale.x * 4;
        float scaleY = effect.transform.localScale.y * 4;
        

        effect.GetComponent<MeshRenderer>().material.DOFade(0f, 0.9f);
        effect.transform.DOScaleX(scaleX, 0.9f);
        effect.transform.DOScaleY(scaleY, 0.9f).OnComplete(() => { Destroy(effect); });
    }

    public void ShowPerfectBlinking()
    {
        
    }

    /// <summary>
    /// Marks the first contact for CheckSleep even when the collision has no contact points; only
    /// the sound logic needs a contact.
    /// </summary>
    void OnCollisionEnter(Collision collision)
    {
        wasCollision = true;
        lastCollision = collision;

        if (collision.contacts.Length == 0)
            return;

        ContactPoint point = collision.contacts[0];
        var distance = point.point - lastCollisionPosition;
        // Contacts within 0.1 units of the last one that passed this check are ignored, so resting
        // re-touches stay quiet.
        if (distance.magnitude < 0.1f)
            return;
        lastCollisionPosition = point.point;

        float linearSpeed = previousVelocity.magnitude;
        float angularSpeed = 0;
        bool linear = linearSpeed > 0.18f;
        bool angular = false;

        if (linear || angular)
        {
            // Sounds are spaced at least 0.1 s of live time apart. Random.Range with int bounds 1
            // and 3 picks collision_1 or collision_2.
            if (liveTime - lastSoundTime > 0.1f)
            {
                if (linear)
                    DNSoundManager.GetInstance().PlaySound("collision_" + UnityEngine.Random.Range(1, 3), 0.8f);
                else
                    DNSoundManager.GetInstance().PlaySound("collision_" + 3, 0.8f);
                lastSoundTime = liveTime;
            }
        }
    }
    
    /// <summary>
    /// Tints the sprite with the current scheme, so SetColorScheme must come first for the bonus
    /// colour to show.
    /// </summary>
    public void SetBonus()
    {
        shapePic.color = colorScheme;
        isBonus = true;
    }

    public bool IsBonus()
    {
        return isBonus;
    }

    public void BlinkGoalReached()
    {

    }

    /// <summary>
    /// Keeps the scheme's RGB but sets alpha to 0, hiding the sprite.
    /// </summary>
    public void GoFromNextToHand(){
        shapePic.color = new Color(colorScheme.r, colorScheme.g, colorScheme.b, 0f);
    }

    public bool IsBurning(){
        return burned;
    }

    /// <summary>
    /// Each tween scales to the current scale, so it only acts as a timer. Callbacks fire every 0.2
    /// s from 0.2 s to 1.4 s, alternating red and white and ending red.
    /// </summary>
    public void BlinkLose()
    {
        transform.DOScale(transform.localScale, 0.2f).SetDelay(0f).OnComplete(SetRedColor);
        transform.DOScale(transform.localScale, 0.2f).SetDelay(0.2f).OnComplete(SetWhiteColor);
        transform.DOScale(transform.localScale, 0.2f).SetDelay(0.4f).OnComplete(SetRedColor);
        transform.DOScale(transform.localScale, 0.2f).SetDelay(0.6f).OnComplete(SetWhiteColor);
        transform.DOScale(transform.localScale, 0.2f).SetDelay(0.8f).OnComplete(SetRedColor);
        transform.DOScale(transform.localScale, 0.2f).SetDelay(1.0f).OnComplete(SetWhiteColor);
        transform.DOScale(transform.localScale, 0.2f).SetDelay(1.2f).OnComplete(SetRedColor);
    }

    public void SetRedColor()
    {
        foreach (Renderer r in GetComponentsInChildren<Renderer>())
        {
            // Assigns a copy of each renderer's material with "_Color" replaced, tinting every
            // child renderer.
            Material m = Material.Instantiate(r.material);
            m.SetColor("_Color", Color.red);
            r.material = m;
        }
    }

    public void SetWhiteColor()
    {
        foreach (Renderer r in GetComponentsInChildren<Renderer>())
        {
            Material m = Material.Instantiate(r.material);
            m.SetColor("_Color", Color.white);
            r.material = m;
        }
    }
}
