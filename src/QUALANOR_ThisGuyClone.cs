/*
 * A clone of the player that moves only when placed. Activate positions and aims it and resets its
 * TimedActivation. Enemy contact reports a kill with the YIN_YANG cause, and boundaries bounce it.
 */
using UnityEngine;

public class QUALANOR_ThisGuyClone : QUALANOR_Guy {
	TimedActivation timedActivation;
	Vector3 origin;

	/// <summary>
	/// origin is the local position at creation; OnEnable restores it each time the object is
	/// enabled.
	/// </summary>
	protected void Awake () {
		timedActivation = GetComponentInChildren<TimedActivation>();
		origin = transform.localPosition;
		base.Awake();
	}
	
	// Update is called once per frame
	void Update () {
		// Update animation
		UpdateAnim();
	}

	void FixedUpdate () {
	}

	void OnEnable () {
		transform.localPosition = origin;
	}

	public override void Die () {
		alive = false;
		rigidbody.Sleep();
		collider.enabled = false;
		
		// Update animation
		spriteAnim.qNames.Clear();
		spriteAnim.namePrefix = animPrefix + "Dead";
		spriteAnim.Reset();
		spriteAnim.loop = false;
		spriteAnim.framesPerSecond = 1.5f;
	}
	
	public override void Pause (bool pause) {
		if (alive) {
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

	void OnTriggerEnter (Collider col) {
		if (col.gameObject.layer == LayerMask.NameToLayer("Enemy")) {
			KnifedAGuy(col.gameObject.GetComponent<QUALANOR_OtherGuy>());
		}
		else if (col.gameObject.layer == LayerMask.NameToLayer("Boundary")) {
			Bounce(col);
		}
	}

	private void KnifedAGuy (QUALANOR_OtherGuy guy) {
		// Dead guys are skipped.
		if (!guy.Alive) return;
		
		QUALANOR_GameplayManager.instance.KnifedAGuy(guy, QUALANOR_GameplayManager.CauseOfDeath.YIN_YANG);
	}
	
	/// <summary>
	/// Unlike the player, no base frame rate is restored here.
	/// </summary>
	protected override void UpdateAnim () {
		if (spriteAnim.qNames.Count == 0) {
			spriteAnim.namePrefix = animPrefix + animState.GetState() + animSuffix;
		}
	}

	public void Activate (Vector3 position, Vector3 direction) {
		// Enabling first runs OnEnable, which resets the local position. The world position set
		// next then overrides it.
		gameObject.SetActive(true);
		transform.position = position;
		transform.rotation = Quaternion.LookRotation(direction, Vector3.up);
		curRotationRate = 0;
		rigidbody.velocity = Vector3.zero;

		timedActivation.Reset();
	}
}
