/*
 * Player character that moves forward continuously under physics and steers with turn input that
 * fades out after release. It dashes by teleporting to a clicked point and reports any flagged
 * enemy on the line to the gameplay manager. A dash sets justDashed so the next Update starts the
 * cooldown, unless unlimited dashing is on or KnifedAGuy clears the flag first. Trigger contacts
 * route enemies, pickups, floor tiles and explosions onward.
 */
using UnityEngine;

public class QUALANOR_ThisGuy : QUALANOR_Guy {

	/// <summary>
	/// Found on this object in Awake when left unassigned; its isCool gates Dash.
	/// </summary>
	public Cooldown dashCD;
	
	public float animSpeedUp = 0.1f;

	public LookAt compass;
	public CatchUp[] afterImages;
	public GameObject shockwavePrefab;

	/// <summary>
	/// Bomb indexes entries 0 to 7, so at least eight are needed.
	/// </summary>
	public ThrowingKnife[] throwingKnifes;

	private bool dashingUnlimited;
	private Shake shake;
	public GameObject[] shakeImages;

	public GameObject dashCursor;

	/// <summary>
	/// Seconds a released turn keeps its rotation rate before Update zeroes it.
	/// </summary>
	public float turningDecay = 1f;
	
	private float originalAnimSpeed;
	private float turningTimer;

	public float dashStateDuration = 0.2f;
	private float dashStateTimer;

	public float invulnDuration = 0.25f;
	private float invulnTimer;

	/// <summary>
	/// Set by Dash and consumed by the next Update. KnifedAGuy clears it when that guy dies, so the
	/// cooldown is not started.
	/// </summary>
	private bool justDashed;

	/// <summary>
	/// Turning it on starts the shake on this sprite and on every shake image and plays the audio;
	/// turning it off reverses this. Relies on shake being found in Awake.
	/// </summary>
	public bool DashingUnlimited {
		get { return dashingUnlimited; }
		set {
			dashingUnlimited = value;

			if (dashingUnlimited) {
				shake.Activate();
				for (int i = 0; i < shakeImages.Length; ++i) {
					shakeImages[i].GetComponent<Shake>().Activate();
					shakeImages[i].SetActive(true);

				}
				audio.Play();
			} else {
				shake.Deactivate();
				for (int i = 0; i < shakeImages.Length; ++i) {
					shakeImages[i].GetComponent<Shake>().Deactivate();
					shakeImages[i].SetActive(false);
				}			
				audio.Pause();
			}
		}
	}

	public float DashStateTimer {
		get { return dashStateTimer; }
	}

	public bool IsInvuln () {
		return invulnTimer > 0;
	}
	public void SetInvuln () {
		invulnTimer = invulnDuration;
	}

	public GameObject clones;

	/// <summary>
	/// Hides the knives, after-images, clones and shake images before the base setup. Dash expects
	/// dashCursor to be assigned.
	/// </summary>
	protected void Awake () {
		if (dashCD == null) {
			dashCD = GetComponent<Cooldown>();
		}

		if (dashCursor != null) {
			dashCursor.SetActive(false);
		}

		for (int i = 0; i < throwingKnifes.Length; ++i) {
			throwingKnifes[i].gameObject.SetActive(false);
		}	
		
		for (int i = 0; i < afterImages.Length; ++i) {
			afterImages[i].gameObject.SetActive(false);
		}

		if (clones) {
			clones.SetActive(false);
		}

		shake = GetComponentInChildren<Shake>();
		if (shakeImages != null) {
			for (int i = 0; i < shakeImages.Length; ++i) {
				shakeImages[i].SetActive(false);
			}
		}
		
		base.Awake();
	}

	// Use this for initialization
	protected void Start () {
		originalAnimSpeed = spriteAnim.framesPerSecond;
		base.Start();
	}
	
	// Update is called once per frame
	void Update () {
		if (alive) {
			// Update animation
			UpdateAnim();
			
			// Dash if needed
			if (justDashed) {
				// Unlimited dashing never starts the cooldown.
				if (!DashingUnlimited)
					dashCD.Activate();
				
				justDashed = false;
			}

			if (dashStateTimer > 0) {
				dashStateTimer -= Time.deltaTime;
			}

			if (invulnTimer > 0) {
				invulnTimer -= Time.deltaTime;
			}

			if (shake && shake.shaking) {
				for (int i = 0; i < shakeImages.Length; ++i) {
					// Each image sits below the main sprite in order: with three images and main
					// depth 10 they get depths 7, 8 and 9. Each also copies the current frame and
					// scale.
					shakeImages[i].GetComponent<UISprite>().depth = spriteAnim.Sprite.depth - (shakeImages.Length - i);
					shakeImages[i].GetComponent<UISprite>().spriteName = spriteAnim.Sprite.spriteName;	
					shakeImages[i].transform.localScale = spriteAnim.Sprite.gameObject.transform.localScale;

				}
			}

			if (turningTimer > 0) {
				turningTimer -= Time.deltaTime;
				// Decay started by CancelTurn ends here. TurnLeft and TurnRight reset the timer,
				// so an active turn is not cut off.
				if (turningTimer <= 0) {
					curRotationRate = 0;
				}
			}
		}
		else { // change the billboard's aim vector while dying
			// Death frames 4 and 5 tilt the billboard first diagonally, then fully left.
			if (spriteAnim.Index == 4) {
				billboard.upVector = new Vector3(-1, 1, 0);
			}
			else if (spriteAnim.Index == 5) {
				billboard.upVector = Vector3.left;
			}
		}

		if (compass != null) {
			compass.transform.position = transform.position;
		}
	}

	/// <summary>
	/// Physics movement stops at zero time scale; a released turn keeps going while the release
	/// timer is running.
	/// </summary>
	void FixedUpdate () {
		if (!alive) return;
		if (Time.timeScale == 0) return;

		// Velocity is realigned to the facing each step and grows by accelerationRate. For
		// example, speed 9.9 with rate 20 and step 0.02 gives 10.3, which is then clamped to a
		// maxSpeed of 10.
		transform.Rotate(Vector3.up, curRotationRate * Time.deltaTime);
		rigidbody.velocity = transform.forward*(rigidbody.velocity.magnitude + accelerationRate * Time.deltaTime);

		if (gameObject.rigidbody.velocity.magnitude > maxSpeed) {
			rigidbody.velocity = transform.forward*maxSpeed;
		}
		else if (rigidbody.velocity.magnitude < startingSpeed) {
			rigidbody.velocity = transform.forward*startingSpeed;
		}

		// A nonzero newTimeScale is a pending request, applied once and then cleared.
		if (newTimeScale != 0) {
			ChangeSpeed(newTimeScale);
			newTimeScale = 0;
		}
	}
	
	/// <summary>
	/// Sleeps the body and disables the collider so no further triggers fire. It then plays the
	/// non-looping death animation and shuts off the shake, clones and audio.
	/// </summary>
	public override void Die () {
		alive = false;
		rigidbody.Sleep();
		collider.enabled = false;

		compass.gameObject.SetActive(false);

		// Update animation
		spriteAnim.qNames.Clear();
		spriteAnim.namePrefix = animPrefix + "Dead";
		spriteAnim.Reset();
		spriteAnim.loop = false;
		spriteAnim.framesPerSecond = 1.5f;
		
		// Turn off effects
		if (shake.shaking) {
			shake.Deactivate();
			for (int i = 0; i < shakeImages.Length; ++i) {
				shakeImages[i].SetActive(false);
			}
		}

		clones.SetActive(false);
		audio.Stop();
	}
	
	/// <summary>
	/// Pausing keeps the velocity in backupVelocity and resuming restores it.
	/// </summary>
	public override void Pause (bool pause) {
		// This guy's dashing functionality
		if (alive) {
			// Disabling this script stops Update and FixedUpdate, and the cooldown component is
			// disabled with it. The animation pauses even when dead.
			dashCD.enabled = !pause;
			enabled = !pause;

			if (pause) {
				backupVelocity = rigidbody.velocity;
				rigidbody.velocity = Vector3.zero;
				rigidbody.Sleep();
			}
			else {
				rigidbody.velocity = backupVelocity;
			}
		}

		// Animation
		spriteAnim.enabled = !pause;	
	}

	public void Dash (Vector3 point) {
		if (!enabled || !alive || Time.timeScale == 0) {
			Debug.Log("Early return from dash");
			return;
		}

		if (dashCD.isCool()) {
			// This guy's dashing functionality
			justDashed = true;
			
			dashStateTimer = dashStateDuration;
			
			Vector3 projectedPoint = point - transform.position;
			projectedPoint.y = 0;
			transform.rotation = Quaternion.LookRotation(projectedPoint);
			rigidbody.velocity = maxSpeed*transform.forward;

			// Dash to target point
			Vector3 destination = transform.position;
			destination.x = point.x;
			destination.z = point.z;

			RaycastHit[] enemiesInPath = null;
			float length = (destination-transform.position).magnitude;
			// The ray is cast from the old position before the teleport, and it only hits the
			// Enemy layer.
			enemiesInPath = Physics.RaycastAll(transform.position, (destination-transform.position).normalized, length, 1 << LayerMask.NameToLayer("Enemy"));

			UpdateAnim();

			// A normal dash launches after-images from the start point showing the current frame.
			// An unlimited dash instead grants invulnerability and drops a shockwave at the
			// destination.
			if (!dashingUnlimited) {
				for (int i = 0; i < afterImages.Length; ++i) {
					afterImages[i].gameObject.SetActive(true);
					afterImages[i].StartCatchUp(transform.position);
					UISprite afterImageSpriteObject = afterImages[i].gameObject.GetComponent<UISprite>();
					afterImageSpriteObject.spriteName = spriteAnim.Sprite.spriteName;
					afterImageSpriteObject.MakePixelPerfect();
				}

				audio.PlayOneShot(QUALANOR_SoundBank.instance.dashSound);
			}
			else {
				SetInvuln();
				audio.PlayOneShot(QUALANOR_SoundBank.instance.dashZap);
				Factory.Instantiate(shockwavePrefab, destination, Quaternion.identity);
			}
			transform.position = destination;

			if (enemiesInPath != null) {
				for (int i = 0; i < enemiesInPath.Length; ++i) {
					QUALANOR_OtherGuy guy = enemiesInPath[i].collider.GetComponent<QUALANOR_OtherGuy>();
					// Only enemies flagged IsThatGuy are reported from the path; the others are
					// left alone here.
					if (guy != null && guy.IsThatGuy) {
						QUALANOR_GameplayManager.instance.KnifedAGuy(guy, QUALANOR_GameplayManager.CauseOfDeath.THIS_GUY);
					}
				}
			}

			dashCursor.transform.position = destination;
			dashCursor.SetActive(true);

			Camera.mainCamera.GetComponent<LerpFollow>().CatchUp();

		} else {
			Debug.Log("Dash still on cooldown");
		}
	}

	/// <summary>
	/// Enemy contact reports a kill regardless of IsThatGuy. The floor, pickup, attractor and
	/// explosion checks also require this script to be enabled, so they are ignored while paused.
	/// Awareness colliders belong to a child of the guy being alerted.
	/// </summary>
	void OnTriggerEnter (Collider col) {
		if (col.gameObject.layer == LayerMask.NameToLayer("Enemy")) {
			QUALANOR_GameplayManager.instance.KnifedAGuy(col.gameObject.GetComponent<QUALANOR_OtherGuy>(), QUALANOR_GameplayManager.CauseOfDeath.THIS_GUY);
		}
		else if (col.gameObject.layer == LayerMask.NameToLayer("Boundary")) {
			audio.PlayOneShot(QUALANOR_SoundBank.instance.bounceSound);
		}
		else if (col.gameObject.layer == LayerMask.NameToLayer("Awareness")) {
			col.transform.parent.GetComponent<QUALANOR_OtherGuy>().Alert(this.gameObject);
		}
		else if (col.gameObject.layer == LayerMask.NameToLayer("Floor") && enabled) {
			col.GetComponent<QUALANOR_FloorTile>().IncrementColor();
		}
		else if (col.gameObject.layer == LayerMask.NameToLayer("Pickup") && enabled) {
			col.GetComponent<Pickup>().PickedUp();
		}
		else if (col.gameObject.layer == LayerMask.NameToLayer("Attractor") && enabled) {
			col.GetComponent<Attractor>().AttractedTo = transform;
		}
		else if (col.gameObject.layer == LayerMask.NameToLayer("Projectile") && enabled && col.tag == "Explosion") {
			QUALANOR_GameplayManager.ExplodeThisGuy();
		}
	}

	protected void OnTriggerStay (Collider col) {
		if (col.gameObject.layer == LayerMask.NameToLayer("Boundary")) {
			Bounce(col);
		} 
	}

	void OnTriggerExit (Collider col) {
		if (col.gameObject.layer == LayerMask.NameToLayer("Awareness")) {
			QUALANOR_OtherGuy guy = col.transform.parent.GetComponent<QUALANOR_OtherGuy>();
			// Only clears an alert this object caused, so an alert set by another object is kept.
			if (guy && guy.alertedBy == this.gameObject) {
				guy.Alert(null);
			}
		}
	}
	
	/// <summary>
	/// Killing that guy makes the dash cool at once. A direct knife doubles the frame rate, queues
	/// the current prefix and switches to the Knife animation; UpdateAnim leaves it alone until the
	/// queue empties.
	/// </summary>
	public void KnifedAGuy (QUALANOR_OtherGuy guy, bool directKnife) {
		if (!alive) return;
		
		if (guy.IsThatGuy) {
			dashCD.SetCool();
			justDashed = false;
		}
		
		if (directKnife) {
			spriteAnim.framesPerSecond = originalAnimSpeed*2;
			spriteAnim.qNames.Clear();
			spriteAnim.Reset();
			spriteAnim.qNames.Add(spriteAnim.namePrefix);
			spriteAnim.namePrefix = animPrefix + animState.GetState() + "Knife";
		}
	}

	public void Bomb () {
		// Four knives go along the axes and four along the diagonals. Each diagonal is half the
		// sum of two unit axes, so its length is about 0.707.
		throwingKnifes[0].Throw(transform.position, transform.forward);
		throwingKnifes[1].Throw(transform.position, transform.right);
		throwingKnifes[2].Throw(transform.position, -transform.forward);
		throwingKnifes[3].Throw(transform.position, -transform.right);

		throwingKnifes[4].Throw(transform.position, (transform.forward+transform.right)/2);
		throwingKnifes[5].Throw(transform.position, (transform.right-transform.forward)/2);
		throwingKnifes[6].Throw(transform.position, (-transform.forward-transform.right)/2);
		throwingKnifes[7].Throw(transform.position, (transform.forward-transform.right)/2);
	}

	public void ActivateClones () {
		clones.SetActive(true);
		clones.GetComponent<TimedActivation>().Reset();
		clones.transform.position = transform.position;
	}
	
	protected override void UpdateAnim () {
		if (spriteAnim.qNames.Count == 0) {
			spriteAnim.framesPerSecond = originalAnimSpeed;
			spriteAnim.namePrefix = animPrefix + animState.GetState() + animSuffix;
		}
	}

	/// <summary>
	/// A max of 0 or less means no cap. The animation speeds up only when the cap is not hit:
	/// maxSpeed 9 plus 2 with max 10 is clamped to 10, and the frame rate stays the same.
	/// </summary>
	public void AddSpeed (float speed, float max) {
		maxSpeed += speed;
		if ((maxSpeed > max) && (max > 0)) {
			maxSpeed = max;
		} else {
			originalAnimSpeed += animSpeedUp;
			spriteAnim.framesPerSecond = originalAnimSpeed;
		}
	}

	/// <summary>
	/// The same amount raises both the rotation and its acceleration. Each is capped separately,
	/// and a cap of 0 or less is ignored.
	/// </summary>
	public void AddTurnSpeed (float speed, float max, float maxAccel) {
		maxRotation += speed;
		rotationAccelRate += speed;

		if ((maxRotation > max) && (max > 0)) {
			maxRotation = max;
		}
		if ((rotationAccelRate > maxAccel) && (maxAccel > 0)) {
			rotationAccelRate = maxAccel;
		}
	}
		
	public override void TurnLeft () {
		base.TurnLeft();
		turningTimer = 0;
	}

	public override void TurnRight () {
		base.TurnRight();
		turningTimer = 0;
	}

	public override void CancelTurn () {
		// Starts the decay only if none is running, so repeated calls do not extend it. The base
		// CancelTurn is not called, so rotation continues until the timer ends.
		if (turningTimer <= 0) {
			turningTimer = turningDecay;
		}
	}

}
