/*
 * Base movement for every guy. FixedUpdate rotates the body by curRotationRate degrees per second,
 * pushes the velocity along the facing and keeps the speed between startingSpeed and maxSpeed.
 * Subclasses steer through TurnLeft, TurnRight and CancelTurn. ChangeSpeed multiplies every rate
 * by a factor and tracks the running product in currentTimeScale; a factor written to NewTimeScale
 * is applied on the next physics step. Boundary triggers reflect the guy back off the wall.
 */
using UnityEngine;

public class QUALANOR_Guy : MonoBehaviour
{
	public string animPrefix;

	protected UISpriteAnimation spriteAnim;
	protected DirectionAnimState animState;

	public float maxRotation = 180.0f;
	public float maxSpeed = 20.0f;
	public float accelerationRate = 10.0f;
	public float rotationAccelRate = 60.0f;
	public float startingSpeed = 5.0f;
	public float startingRotation = 15.0f;

	/// <summary>
	/// Negative while turning left and positive while turning right, as TurnLeft and TurnRight set
	/// it.
	/// </summary>
	protected float curRotationRate;

	protected bool alive = true;

	public bool Alive
	{
		get { return alive; }
		set { alive = value; }
	}

	protected string animSuffix = "Walk";

	protected Billboard billboard;

	public Billboard GetBillboard
	{
		get { return billboard; }
	}

	protected Vector3 backupVelocity;

	protected GameObject deathEffectInstance;
	protected ParticleSystem[] deathParticles;

	/// <summary>
	/// Product of every factor passed to ChangeSpeed; 0.5 then 0.5 leaves 0.25.
	/// </summary>
	protected float currentTimeScale = 1.0f;

	public bool ignoreTimeScale = false;

	/// <summary>
	/// Zero means no factor is pending.
	/// </summary>
	protected float newTimeScale;

	public float NewTimeScale
	{
		get { return newTimeScale; }
		set { newTimeScale = value; }
	}

	protected void Awake()
	{
		spriteAnim = (UISpriteAnimation)GetComponentInChildren(typeof(UISpriteAnimation));
		animState = (DirectionAnimState)GetComponentInChildren(typeof(DirectionAnimState));
		billboard = (Billboard)GetComponentInChildren(typeof(Billboard));
	}

	protected void Start()
	{
		if (rigidbody)
			rigidbody.velocity = transform.forward * startingSpeed;
	}

	public virtual void Pause(bool pause)
	{
		// Pausing disables the component and resuming enables it.
		enabled = !pause;
	}

	protected void FixedUpdate()
	{
		if (!alive)
			return;
		if (Time.timeScale == 0.0f)
			return;

		transform.Rotate(Vector3.up, curRotationRate * Time.deltaTime);
		// Keeps the current speed but points it along the new facing, adding accelerationRate per
		// second: speed 5, rate 10 and a 0.02 s step give 5.2.
		rigidbody.velocity = transform.forward * (rigidbody.velocity.magnitude + accelerationRate * Time.deltaTime);

		if (gameObject.rigidbody.velocity.magnitude > maxSpeed)
			rigidbody.velocity = transform.forward * maxSpeed;
		else if (rigidbody.velocity.magnitude < startingSpeed)
			rigidbody.velocity = transform.forward * startingSpeed;

		// Applied once inside the physics step and then cleared.
		if (newTimeScale != 0.0f)
		{
			ChangeSpeed(newTimeScale);
			newTimeScale = 0.0f;
		}
	}

	public virtual void Die()
	{
	}
	
	public virtual void TurnLeft()
	{
		// Switching from straight or right jumps to -startingRotation, and holding left then grows
		// the rate by rotationAccelRate per second, capped at maxRotation. With 15, 60 and a 0.02
		// s frame this gives -15, then -16.2. TurnRight mirrors this.
		if (curRotationRate >= 0.0f)
		{
			curRotationRate = -startingRotation;
		} else {
			curRotationRate -= rotationAccelRate * Time.deltaTime;
			curRotationRate = Mathf.Clamp(curRotationRate, -maxRotation, 0.0f);
		}
	}
	
	public virtual void TurnRight()
	{
		if (curRotationRate <= 0.0f)
		{
			curRotationRate = startingRotation;
		} else {
			curRotationRate += rotationAccelRate * Time.deltaTime;
			curRotationRate = Mathf.Clamp(curRotationRate, 0.0f, maxRotation);
		}
	}
	
	public virtual void CancelTurn()
	{
		curRotationRate = 0.0f;
	}

	private void OnTriggerEnter(Collider col)
	{
		if (col.gameObject.layer == LayerMask.NameToLayer("Boundary"))
			Bounce(col);
	}

	protected void Bounce(Collider col)
	{
		// The wall's forward axis is taken as its normal. A guy already facing along it is
		// skipped, so repeated calls while overlapping bounce it once.
		Vector3 normal = col.transform.forward;
		
		// Make sure the wall is at least facing us
		if (Vector3.Dot(transform.forward, normal) > 0.0f)
			return;

		// Flatten the y normal
		normal.y = 0.0f;
		normal.Normalize();
		
		// Bounce direcion
		transform.rotation = Quaternion.LookRotation(Vector3.Reflect(transform.forward, normal), Vector3.up);

		// Penetrate the boundary - hacky
		Vector3 p = col.ClosestPointOnBounds(transform.position);
		// Places the centre one collider half-extent, measured along the normal, beyond the
		// closest point on the wall's bounds.
		Vector3 penetrateAmt = Mathf.Abs(Vector3.Dot(normal, collider.bounds.extents)) * normal;
		Vector3 penetratePoint = p + penetrateAmt;

		transform.position = penetratePoint;

		// Speed is kept, only redirected, and any turn is dropped.
		rigidbody.velocity = rigidbody.velocity.magnitude * transform.forward;
		curRotationRate = 0.0f;
	}

	protected virtual void UpdateAnim()
	{
		if (alive)
			spriteAnim.namePrefix = animPrefix + animState.GetState() + animSuffix;
	}

	public virtual void ChangeSpeed(float scale)
	{
		maxRotation *= scale;
		maxSpeed *= scale;
		// Scales the velocity by scale.
		gameObject.rigidbody.velocity = rigidbody.velocity.normalized * rigidbody.velocity.magnitude * scale;
		accelerationRate *= scale;
		rotationAccelRate *= scale;
		startingSpeed *= scale;
		startingRotation *= scale;
		curRotationRate *= scale;

		spriteAnim.framesPerSecond *= scale;

		currentTimeScale *= scale;

		// Particles take the cumulative currentTimeScale, not this call's factor.
		if (deathParticles != null)
		{
			for (int i = 0; i < deathParticles.Length; i++)
				if (deathParticles[i])
					deathParticles[i].playbackSpeed = currentTimeScale;
		}
	}
}
