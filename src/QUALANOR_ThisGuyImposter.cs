/*
 * An imposter enemy that steers toward Target and lives on a countdown. The countdown kills it
 * when it runs out during MAIN gameplay, and it gains time for each kill it makes. Its speed is
 * capped at the player's maxSpeed. Its death drops a knife and calls ThisGuyWins.
 */
using UnityEngine;

public class QUALANOR_ThisGuyImposter : QUALANOR_OtherGuy {
	
	public float startingTime;
	public float maxTime;
	/// <summary>
	/// Base seconds added per kill of that guy; notThatGuyTime covers other kills. levelMod times
	/// the current level is added to both.
	/// </summary>
	public float thatGuyTime;
	public float levelMod;
	public float notThatGuyTime;
	/// <summary>
	/// Pause between steering checks after the target is dead ahead or missing.
	/// </summary>
	public float turnDelay = 0.2f;
	
	public float curTime;
	
	public GameObject knife;
	
	private float originalAnimSpeed;

	private float turnTimer;

	private Transform target;
	public Transform Target {
		get { return target; }
		set { target = value; }
	}

	public override QUALANOR_OtherGuy.GuyType GetGuyType () {
		return QUALANOR_OtherGuy.GuyType.IMPOSTER;
	}
	
	void Start () {
		originalAnimSpeed = spriteAnim.framesPerSecond;
		base.Start();
	}
	
	public override void StartSpawn () {
		base.StartSpawn();
		curTime = startingTime;

		UISprite sprite = GetComponentInChildren<UISprite>();
		Color temp = sprite.color;
		temp.a = 1;
		sprite.color = temp;
	}
	
	// Update is called once per frame
	void Update () {
		if (alive) {
			// Only the base update stops on death. Steering and the countdown keep running, and
			// Die ignores repeat calls.
			base.Update();
		}
		turnTimer -= Time.deltaTime;

		if (target != null && turnTimer <= 0) {
			// Readings above 0.1 turn right and below -0.1 turn left. Anything in between counts
			// as on course, so the turn is cancelled and checks pause for turnDelay. While
			// turning, checks run every frame.
			float test = VectorUtility.HalfSpaceTest(transform, target.position);
			if (test > 0.1f) {
				TurnRight();
			}
			else if (test < -0.1f) {
				TurnLeft();
			}
			else {
				CancelTurn();
				turnTimer = turnDelay;
			}
		}
		else if (target == null) {
			CancelTurn();
			turnTimer = turnDelay;
		}

		curTime -= Time.deltaTime;
		
		if (curTime <= 0 && QUALANOR_GameplayManager.GetGameplayState == QUALANOR_GameplayManager.GameplayState.MAIN) {
			Die();
		}
	}

	void FixedUpdate () {
		base.FixedUpdate();
		// Applied after the base step so the imposter can never outrun the player.
		if (gameObject.rigidbody.velocity.magnitude > QUALANOR_GameplayManager.ThisGuy.maxSpeed) {
			rigidbody.velocity = transform.forward*QUALANOR_GameplayManager.ThisGuy.maxSpeed;
		}
	}
	
	void AddTime (float amount) {
		// For example, thatGuyTime 2 with level 3 and levelMod 0.5 adds 3.5 seconds, then the
		// total is capped at maxTime.
		curTime += amount + (QUALANOR_GameplayManager.Mode.CurLevel*levelMod);
		if (curTime > maxTime) 
			curTime = maxTime;
	}

	void OnTriggerEnter (Collider col) {
		if (col.gameObject.layer == LayerMask.NameToLayer("Enemy")) {
			QUALANOR_OtherGuy guy = col.gameObject.GetComponent<QUALANOR_OtherGuy>();
			QUALANOR_GameplayManager.instance.KnifedAGuy(guy, QUALANOR_GameplayManager.CauseOfDeath.IMPOSTER);
		}
		else if (col.gameObject.layer == LayerMask.NameToLayer("Boundary")) {
			audio.PlayOneShot(QUALANOR_SoundBank.instance.bounceSound);
			// Boundary contact only plays a sound in this handler.
			return;
		}
		else if (col.gameObject.layer == LayerMask.NameToLayer("Awareness")) {
			col.transform.parent.GetComponent<QUALANOR_OtherGuy>().Alert(this.gameObject);
		}
		else if (col.gameObject.layer == LayerMask.NameToLayer("Floor") && enabled) {
			col.GetComponent<QUALANOR_FloorTile>().IncrementColor();
		}
	}

	void OnTriggerExit (Collider col) {
		if (col.gameObject.layer == LayerMask.NameToLayer("Awareness")) {
			QUALANOR_OtherGuy guy = col.transform.parent.GetComponent<QUALANOR_OtherGuy>();
			if (guy && guy.alertedBy == this.gameObject) {
				guy.Alert(null);
			}
		}
	}
	
	/// <summary>
	/// Declared with new, so it runs only when called through an imposter reference. The knife
	/// animation mirrors the player's.
	/// </summary>
	public new void KnifedAGuy (QUALANOR_OtherGuy guy) {
		if (!alive) return;
		
		if (guy.IsThatGuy) {
			AddTime(thatGuyTime);
		}
		else {
			AddTime(notThatGuyTime);
		}
		
		spriteAnim.framesPerSecond = originalAnimSpeed*2;
		spriteAnim.qNames.Clear();
		spriteAnim.Reset();
		spriteAnim.qNames.Add(spriteAnim.namePrefix);
		spriteAnim.namePrefix = animPrefix + animState.GetState() + "Knife";
	}
	
	public override void Die () {
		// The alive guard keeps the death effects, the knife and ThisGuyWins from firing twice.
		if (!alive) return;
		
		alive = false;
		rigidbody.Sleep();
		collider.enabled = false;
		
		// Update animation
		spriteAnim.qNames.Clear();
		spriteAnim.namePrefix = animPrefix + "Dead";
		spriteAnim.Reset();
		spriteAnim.loop = false;
		spriteAnim.framesPerSecond = 1.5f;
		timedDestruction.enabled = true;
		
		audio.Stop();
		audio.clip = QUALANOR_SoundBank.instance.imposterBloodSpray;
		audio.Play();
		deathEffectInstance = Factory.Instantiate(deathEffect, transform.position, Quaternion.identity);
		deathParticles = deathEffectInstance.GetComponentsInChildren<ParticleSystem>();
		
		GameObject myKnife = (GameObject) Instantiate(knife, transform.position, Quaternion.identity);
		// The knife is parented to this object's parent rather than to the imposter.
		myKnife.transform.parent = gameObject.transform.parent;
		
		QUALANOR_GameplayManager.ThisGuyWins();
	}
	
	protected override void UpdateAnim () {
		if (spriteAnim.qNames.Count == 0) {
			spriteAnim.framesPerSecond = originalAnimSpeed;
			spriteAnim.namePrefix = animPrefix + animState.GetState() + animSuffix;
		}
	}
}
