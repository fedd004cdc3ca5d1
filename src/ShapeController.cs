/*
 * Drives one falling game piece and its sprite effects. Fall switches the Rigidbody2D to Dynamic.
 * After the first collision, each physics step samples position and rotation, and the body is
 * frozen to Static once recent motion stays under tolerances that widen the longer it has been
 * touching; that freeze is reported to PlayState.OnShapeSleep. Each step also reports a loss to
 * PlayState when the sprite drops below the camera's lower edge, which needs SetCamera first.
 * Collisions play throttled sounds and, when fast enough, report contact points. The remaining
 * public methods run DOTween colour and scale animations on shapePic.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class ShapeController : MonoBehaviour
{

	public Color buttonColor;

	public float aimOffsetY;
	public SpriteRenderer shapePic;

	private Rigidbody2D body;
	/// <summary>
	/// Base tint used for blinking, highlights and the wave copy; special shapes use white or
	/// specialColor in several of those places instead.
	/// </summary>
	private Color colorScheme;
	/// <summary>
	/// Seconds since the first collision, advanced only inside CheckSleep; it selects the
	/// correction tier.
	/// </summary>
	private float waitTime = 0;
	/// <summary>
	/// Grows like waitTime; the sleep test is skipped until it passes sleepTime (0.12 s), so a few
	/// samples exist before it runs.
	/// </summary>
	private float timeBeforeCanCheckSleep = 0;
	/// <summary>
	/// Set by Fall; until then FixedUpdate stops after the blink and burn handling, so there is no
	/// sampling, sleep or lose check.
	/// </summary>
	private bool spawned = false;
	private float liveTime = 0;
	private Camera gameCamera;
	/// <summary>
	/// Once set, FixedUpdate returns at once, which ends blinking, burn particles and all checks
	/// for good.
	/// </summary>
	private bool convertedToStatic = false;
	public Dictionary<GameObject, GameObject> objectsTest;
	private bool noTimeToAimBlinking = false;
	private float blinkTime = 0;
	private bool burned = false;
	public bool special = false;
	public Color specialColor;
    private float nextParticleTime = 0;
    private float burnTime = 0;
	private float sleepTime = 0.12f;
	/// <summary>
	/// One sample per physics step after the first collision; the lists are never trimmed and only
	/// the last seven entries are read.
	/// </summary>
	private List<Vector3> positions = new List<Vector3>();
	private List<float> rotations = new List<float>();
	private float correction = 1f;
	/// <summary>
	/// Starts far negative so the first loud collision always clears the 0.1 s gap in
	/// OnCollisionEnter2D.
	/// </summary>
	private float lastSoundTime = -10000f;
	/// <summary>
	/// Starts at float max so the first contact is always more than 50 units away and is never
	/// ignored.
	/// </summary>
	private Vector2 lastCollisionPosition = new Vector2(float.MaxValue, float.MaxValue);
	private bool trailDestroying;
	private float collisionTime;
	private bool wasCollision;
	/// <summary>
	/// Saved in FixedUpdate before the physics step, so the collision callback reads the speed from
	/// before the impact changed it.
	/// </summary>
	private Vector3 previousVelocity;
	private float previousAngularVelocity;
	
	/// <summary>
	/// Per-sample limits on movement (local units) and turning (degrees), both scaled by
	/// correction; with correction 1 a shape must stay within about 0.167 units.
	/// </summary>
	private const float customLinearSpeedTolerance = 0.16666667f;
	private const float customAngularSpeedTolerance = 0.013333334f;

	public void Burn ()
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
	
	// Use this for initialization
	void Start ()
	{
		body = GetComponent<Rigidbody2D>();
	}
	
	/// <summary>
	/// Removes the Rigidbody2D at once so the shape stops moving, then grows it to 1.2 while fading
	/// it over 0.3 s and destroys the object when the fade ends.
	/// </summary>
	public void Hide()
	{
		
		transform.DOScale(1.2f,0.3f);
		Destroy(GetComponent<Rigidbody2D>());
		shapePic.DOFade(0, 0.3f).SetEase(Ease.Linear).OnComplete(()=>{Destroy(gameObject);});
	}
	
	/// <summary>
	/// Uses GetComponent rather than the cached body; an active no-time-to-aim blink is ended by
	/// tweening back to white for special shapes or to colorScheme otherwise.
	/// </summary>
	public void Fall()
	{
		spawned = true;
		
		GetComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Dynamic;
		if(noTimeToAimBlinking)
		{
			if(special)
			{
				shapePic.DOColor(Color.white,0.1f).SetEase(Ease.Linear);
			}
			else
			{
				shapePic.DOColor(colorScheme,0.1f).SetEase(Ease.Linear);
			}
			noTimeToAimBlinking = false;
		}
	}
	
	void FixedUpdate()
	{
		if(convertedToStatic)
		{
			return;
		}
		if(noTimeToAimBlinking)
		{
			blinkTime += Time.deltaTime;
			
			// Adds up to ±0.13 to red, green and blue with alpha unchanged; at 12 rad/s one pulse
			// lasts about 0.52 s.
			shapePic.color = colorScheme + new Color(1, 1, 1, 0)*0.13f*Mathf.Sin(blinkTime*12);
		}
		if(burned && !wasCollision)
		{
			// A burning shape emits one particle per 0.03 s of burn time, at most one per physics
			// step, and stops emitting after its first collision.
			burnTime += Time.fixedDeltaTime;
            if (burnTime >= nextParticleTime)
            {
                nextParticleTime += 0.03f;
                SpawnBurnParticle();
			}

		}
		if(!spawned){return;}
		
        previousVelocity = body.velocity;
        previousAngularVelocity = body.angularVelocity;
		
		liveTime += Time.fixedDeltaTime;
		CheckSleep();
		CheckLose();
		
		if (wasCollision)
		    collisionTime += Time.fixedDeltaTime;
	}
	private void CheckSleep()
	{
		// Nothing is sampled or tested before the first collision, so a shape still in free fall
		// can never be frozen.
		if (wasCollision)
		{
			waitTime += Time.fixedDeltaTime;
			timeBeforeCanCheckSleep += Time.fixedDeltaTime;
			// At most 10 contacts fit in the buffer; any further contacts are not counted.
			ContactPoint2D[] cont = new ContactPoint2D[10];
			int numCont = GetComponent<Collider2D>().GetContacts(cont);
			// A bonus shape's trail is moved to the shape's parent on first contact so it outlives
			// the shape, fades for 0.3 s and is destroyed; trailDestroying keeps this from
			// repeating.
			if (numCont > 0 && isBonus)
			{
				if (trailRenderer && !trailDestroying)
				{
					trailDestroying = true;
					trailRenderer.transform.SetParent(gameObject.transform.parent);
					trailRenderer.material
						.DOFade(0, 0.3f).OnComplete(()=>{Destroy(trailRenderer.gameObject);});
				}
			}
			// Two contacts on the same collider less than 30 units apart are counted as a single
			// touch, so they get the single-contact handling below.
			if(numCont == 2 && cont[0].otherCollider == cont[1].otherCollider && Vector2.Distance(cont[0].point, cont[1].point) < 30)
			{
				numCont = 1;
			}

			// Tolerances loosen the longer the shape has been touching; for example waitTime 1.2
			// gives correction 5, allowing about 0.83 units and 0.067 degrees per sample.
			if (waitTime > 5.5f)
			{
				correction = 60f;
			}
			else
			if (waitTime > 3.5f)
			{
				correction = 40f;
			}
			else
			if (waitTime > 2.5f)
			{
				correction = 20f;
			}
			else
			if (waitTime > 1.5f)
			{
				correction = 10f;
			}
			else
			if (waitTime > 1f)
			{
				correction = 5f;
			}
			else
			if (waitTime > 0.7f)
			{
				correction = 3f;
			}
			else
			if (waitTime > 0.4f)
			{
				correction = 1.5f;
			}
			else
			{
				correction = 1f;
			}
			// Within 1 degree of zero rotation (either side of 360) the tolerance doubles; a
			// tilted non-bonus shape on one contact gets a third, e.g. waitTime 0.5 gives 1.5 / 3
			// = 0.5.
			bool isVertical = Mathf.Abs(Mathf.DeltaAngle(0, transform.localRotation.eulerAngles.z)) < 1;
			if (isVertical)
			{
				correction *= 2f;
			}
			else
			{
				if (numCont < 2 && !isBonus)
				{
					correction /= 3f;
				}
			}
			if (DNConstants.PERMANENT_HIGH_GRAVITY)
			{
				correction *= 3f;
			}
			positions.Add(transform.localPosition);
			rotations.Add(transform.localRotation.eulerAngles.z);
			// The newest sample is compared with up to six earlier ones and the largest gap is
			// kept, so motion anywhere in roughly the last seven steps blocks sleeping.
			if (timeBeforeCanCheckSleep > sleepTime)
			{
				float biggestDelta = 0;
				for (int i = 0; i < 6; i++)
				{
					if (positions.Count - 2 - i < 0)
					{
						break;
					}
					float d = Vector3.Distance(positions[positions.Count - 2 - i], positions[positions.Count - 1]);
					if (d > biggestDelta)
					{
						biggestDelta = d;
					}
				}
				
				float biggestAngleDelta = 0;
				for (int i = 0; i < 6; i++)
				{
					if (rotations.Count - 2 - i < 0)
					{
						break;
					}
					// DeltaAngle is signed, so its size is taken: turning either way raises this
					// maximum.
					float d = Mathf.Abs(Mathf.DeltaAngle(rotations[rotations.Count - 2 - i], rotations[rotations.Count - 1]));
					if (d > biggestAngleDelta)
					{
						biggestAngleDelta = d;
					}
				}
				
				// Both gaps must be under their scaled limits and the shape must be touching
				// something; a slow but airborne shape stays dynamic.
				if (biggestDelta < customLinearSpeedTolerance * correction &&
				    biggestAngleDelta < customAngularSpeedTolerance * correction &&
						numCont > 0)
				{
					ConvertToStatic();
					
				}
			}
		}
		
	}
	
	private void CheckLose ()
	{
		if(gameCamera)
		{
			// The bottom edge is the camera's local y minus half SCREEN_HEIGHT; while the sprite's
			// top is below it, Lose(true) is called on every physics step.
			if(shapePic.bounds.max.y < -DNConstants.SCREEN_HEIGHT/2f + gameCamera.transform.localPosition.y)
			{
				PlayState.GetInstance().Lose(true);
			}
		}
	}
	
	private void ConvertToStatic()
	{
		body.bodyType = RigidbodyType2D.Static;
		convertedToStatic = true;
		// A shape that sleeps within 0.25 s of its first collision is reported as having just
		// fallen into place.
		bool justFalling = collisionTime < 0.25f;
		PlayState.GetInstance().OnShapeSleep(this, justFalling);
	}
	
	/// <summary>
	/// Makes a tinted copy of the sprite under the same parent and layer, offset slightly in z,
	/// then fades it and widens it for 1.1 s before destroying it.
	/// </summary>
	public void ShowPerfectWave()
	{
		SpriteRenderer ren = shapePic;

		GameObject newOne = new GameObject();
		SpriteRenderer new_sprite = newOne.AddComponent<SpriteRenderer> ();
		new_sprite.sprite = ren.sprite;
		new_sprite.transform.SetParent(transform.parent);
		new_sprite.transform.position = new Vector3 (ren.transform.position.x, ren.transform.position.y, ren.transform.position.z - 0.0001f);
		float parentScaleAbsX = Mathf.Abs(transform.localScale.x);
		new_sprite.transform.localRotation = ren.transform.rotation;
		new_sprite.transform.localScale = ren.transform.localScale * parentScaleAbsX;
		new_sprite.gameObject.layer = gameObject.layer;
		// Non-special copies are the base colour lightened (more in night mode) at partial alpha;
		// special copies are semi-transparent white.
		if (!special)
		{
			if (GameData.GetInstance().IsNightMode())
			{
				new_sprite.color = new Color(colorScheme.r + 0.3f, colorScheme.g + 0.3f, colorScheme.b + 0.3f, 0.6f);
			}
			else
			{
				new_sprite.color = new Color(colorScheme.r + 0.05f, colorScheme.g + 0.05f, colorScheme.b + 0.05f, 0.5f);
			}
		}
		else
		{
			new_sprite.color = new Color(1,1,1,0.5f);
		}

		float duration = 1.1f; 
		new_sprite.DOFade(0, duration);
		// The factor 1 + 140/size widens the copy by roughly 140 world units whatever its size; a
		// 70-unit-wide sprite gets a factor of 3. The sign keeps any mirroring.
		new_sprite.transform.DOScaleX((1 + 140f / ren.bounds.size.x) * DNUtils.Sign(new_sprite.transform.localScale.x) * parentScaleAbsX, duration);
		new_sprite.transform.DOScaleY((1 + 140f / ren.bounds.size.y) * DNUtils.Sign(new_sprite.transform.localScale.y) * parentScaleAbsX, duration).OnComplete(()=>{Destroy(new_sprite.gameObject);});
	}
	
	public void ShowPerfectBlinking()
	{
		// Only non-special shapes in night mode pulse: they brighten by 0.5 for 0.2 s, and a
		// second tween delayed by 0.2 s brings them back.
		if (!special && GameData.GetInstance().IsNightMode())
		{
			float tintTime = 0.2f;
			float tintOffset = 0.5f;
			shapePic.DOColor(colorScheme + new Color(tintOffset, tintOffset, tintOffset), tintTime).SetEase(Ease.Linear);
			shapePic.DOColor(colorScheme, tintTime).SetEase(Ease.Linear).SetDelay(tintTime);
		}
	}
	

    private void OnCollisionEnter2D(Collision2D collision)
    {
		// Set before any early return, so even a contact-less or ignored collision starts the
		// sleep sampling.
		wasCollision = true;


        float linearSpeed;
		float angularSpeed;
		if(collision.contacts.Length == 0)
		{
			return;
		}
		ContactPoint2D firstContact = collision.contacts[0];
		Vector2 contactPosition = firstContact.point;
		Vector2 distance = contactPosition - lastCollisionPosition;
		// Contacts within 50 units of the last counted one are ignored, so resting contact does
		// not replay sounds or effects.
		if (distance.magnitude < 50)
		{
			return;
		}

		lastCollisionPosition = contactPosition;
        linearSpeed = previousVelocity.magnitude;
        angularSpeed = Mathf.Abs(previousAngularVelocity);
		// Sounds need more than 200 units/s or 10 deg/s of spin and at least 0.1 s of liveTime
		// since the last one.
		if((linearSpeed > 200 || angularSpeed > 10) && (liveTime - lastSoundTime > 0.1f))
		{
            if (linearSpeed > 200)
            {
                // The integer Random.Range excludes its upper bound, so this picks collision_1 or
                // collision_2; spin-only impacts use collision_3.
                DNSoundManager.GetInstance().PlaySound("collision_" + Random.Range(1, 3), 0.8f);
            }
            else
            {
                DNSoundManager.GetInstance().PlaySound("collision_3", 0.8f);
            }
			lastSoundTime = liveTime;
		}
        
		// Only impacts above 800 units/s report every contact point, in the aim colour.
		if (linearSpeed > 800)
        {

            for (int i = 0; i < collision.contacts.Length; i++)
            {
                PlayState.GetInstance().OnCollisionAt(collision.contacts[i].point, GetAimColor());
            }
        }
    }

    private bool isBonus;
    private TrailRenderer trailRenderer;
    /// <summary>
    /// Bonus shapes keep their trail until first contact and skip the one-contact tolerance cut in
    /// CheckSleep; the trail's width matches the sprite's and it sits 0.1 behind the shape in z.
    /// </summary>
    public void SetBonus()
    {
		shapePic.color = colorScheme;
		isBonus = true;
		if (DNConstants.AB_RAINBOW_TRAIL)
		{
			GameObject res = DNUtils.CreateResource("bonus_trail");
			trailRenderer = res.GetComponent<TrailRenderer>();
			trailRenderer.endWidth = trailRenderer.startWidth = shapePic.bounds.size.x;
			res.transform.SetParent(gameObject.transform);
			res.transform.localPosition = new Vector3(0,0, 0.1f);
		}
    }



    public bool IsBonus()
    {
        return isBonus;
    }

    #region Color animations

    #region GoalReach

    /// <summary>
    /// Runs two 0.15 s pulses within 0.6 s by staggering four tweens with delays; special shapes
    /// dim from white, the others brighten from colorScheme, more in night mode.
    /// </summary>
    public void BlinkGoalReached()
    {
        float tintOffset;
        if (special)
        {
            tintOffset = 0.5f;
            shapePic.DOColor(Color.white - new Color(tintOffset, tintOffset, tintOffset, 0), 0.15f).SetEase(Ease.Linear);
            shapePic.DOColor(Color.white, 0.15f).SetEase(Ease.Linear).SetDelay(0.15f);
            shapePic.DOColor(Color.white - new Color(tintOffset, tintOffset, tintOffset, 0), 0.15f).SetEase(Ease.Linear).SetDelay(0.3f);
            shapePic.DOColor(Color.white, 0.15f).SetEase(Ease.Linear).SetDelay(0.45f);
        }
        else
        {
            tintOffset = GameData.GetInstance().IsNightMode() ? 0.5f : 0.3f;
            shapePic.DOColor(colorScheme + new Color(tintOffset, tintOffset, tintOffset), 0.15f).SetEase(Ease.Linear);
            shapePic.DOColor(colorScheme, 0.15f).SetEase(Ease.Linear).SetDelay(0.15f);
            shapePic.DOColor(colorScheme + new Color(tintOffset, tintOffset, tintOffset), 0.15f).SetEase(Ease.Linear).SetDelay(0.3f);
            shapePic.DOColor(colorScheme, 0.15f).SetEase(Ease.Linear).SetDelay(0.45f);
        }
    }
    #endregion

    #region GoFromNextToHand

    public void GoFromNextToHand()
    {
        // Starts fully transparent so the following tween fades the shape in over 0.3 s.
        shapePic.color = new Color(colorScheme.r, colorScheme.g, colorScheme.b, 0);
        if (special)
            shapePic.DOColor(Color.white, 0.3f).SetEase(Ease.Linear);
        else
            shapePic.DOColor(colorScheme, 0.3f).SetEase(Ease.Linear);
    }



    #endregion

    #region NoTimeToAim

    public void NoTimeToAimBlinking()
    {
        // The blink itself runs in FixedUpdate and lasts until Fall clears this flag.
        noTimeToAimBlinking = true;
    }

    #endregion

    private void SpawnBurnParticle()
    {
        PlayState.GetInstance().SpawnBurnParticle(this);
    }

	public bool IsBurning()
	{
		return burned;
	}
	#endregion

	public Color GetAimColor()
	{
		if(special)
		{
			return specialColor;
		}
		else
		{
			return colorScheme;
		}
	}
	
	public void HighlightToYellow()
	{
	    float tintOffset;
	    tintOffset = GameData.GetInstance().IsNightMode() ? 0.7f : 0.4f;
		// Kills running colour tweens first without completing them, so earlier blinks do not
		// fight this 0.7 s pulse out and back.
		shapePic.DOKill(false);
        if (special)
        {
            shapePic.DOColor(Color.white - new Color(tintOffset, tintOffset, tintOffset), 0.7f).SetEase(Ease.Linear);
            shapePic.DOColor(Color.white, 0.7f).SetEase(Ease.Linear).SetDelay(0.7f);
        }
        else
        {
            shapePic.DOColor(colorScheme + new Color(tintOffset, tintOffset, tintOffset), 0.7f).SetEase(Ease.Linear);
            shapePic.DOColor(colorScheme, 0.7f).SetEase(Ease.Linear).SetDelay(0.7f);
        }
    }
}
