/*
 * Shared behaviour for the other guys: spawn state, alert target, death handling and time-scaled
 * effects. StartSpawn resets the object to a half-transparent, Default-layer state, and Spawned,
 * which applies once per life, moves it to the Enemy layer at full opacity. Alert sets alertedBy
 * or fades it out, and Update clears it when the fade ends or the target is deactivated.
 * Projectile triggers report kills to QUALANOR_GameplayManager, and Die(cause) stops the guy, then
 * plays that cause's sounds, effects and animation. Spawned effects take currentTimeScale, and
 * ChangeSpeed pushes later scales into them.
 */
using UnityEngine;

public abstract class QUALANOR_OtherGuy : QUALANOR_Guy
{
	public enum GuyType { NORMAL, SAD, ANGRY, MANIC, RICH, COOL, OTHER, IMPOSTER, SMART, SPECIAL };
	public abstract GuyType GetGuyType();

	public int pointValue = 100;

	public bool canBeThatGuy = true;
	private bool isThatGuy;

	public bool IsThatGuy
	{
		get { return isThatGuy; }
		// Setting it shows or hides the marker sphere and, if the guy has not spawned yet,
		// finishes spawning at once.
		set
		{
			isThatGuy = value;
			thatGuySphere.SetActive(isThatGuy);
			if (!spawned)
				Spawned();
		}
	}

	public TimedFactoryDestruction timedDestruction;

	public GameObject alertedBy;
	public float alertFade;
	protected float alertTimer;

	protected bool spawned;
	public Cooldown spawnCD;


	public GameObject deathEffect;

	public GameObject thatGuySphere;

	private QUALANOR_GameplayManager.CauseOfDeath causeOfDeath;
	private QUALANOR_FloorTile tile;
	
	public QUALANOR_FloorTile Tile
	{
		// Cached after the first hit and cleared by StartSpawn; with no floor overlap it returns
		// null and searches again on the next read.
		get
		{
			if (tile != null)
				return tile;
		
			// Casts collider to SphereCollider and uses its radius for the search, limited to the
			// Floor layer.
			Collider[] cols = Physics.OverlapSphere(
				collider.bounds.center,
				((SphereCollider)collider).radius,
				1 << LayerMask.NameToLayer("Floor")
			);

			if (cols != null && cols.Length > 0)
			{
				float closestDist = 1000000000.0f;
				float d = 0.0f;
				int closestCol = 0;
			
				// we're on the edge of a tile, send back the closest
				if (cols.Length > 1)
				{
					for (int i = 0; i < cols.Length; i++)
					{
						d = (cols[i].bounds.center - collider.bounds.center).magnitude;

						if (d < closestDist)
						{
							closestCol = i;
							closestDist = d;
						}
					}
				}

				tile = cols[closestCol].gameObject.GetComponentInChildren<QUALANOR_FloorTile>();
			}

			return tile;
		}
	}

	protected void Awake()
	{
		if (spawnCD == null)
			spawnCD = GetComponent<Cooldown>();

		if (timedDestruction == null)
			timedDestruction = GetComponent<TimedFactoryDestruction>();

		base.Awake();
	}

	private void Start()
	{
		base.Start();
	}

	// Update is called once per frame
	protected void Update()
	{
		if (alive)
		{
			UpdateAnim();

			// A deactivated target counts as lost.
			if (alertedBy != null && !alertedBy.activeSelf)
			{
				alertedBy = null;
			}
			
			// The fade runs on unscaled frame time, unlike the scaled timers elsewhere.
			if (alertTimer > 0.0f)
			{
				alertTimer -= Time.deltaTime;

				if (alertTimer <= 0.0f)
					alertedBy = null;
			}
		} else {
			// Tips the dead sprite over by timedDestruction.delayTime. At 2 or less it leans once
			// to a random diagonal; at 1 or less it lies flat on the side it leaned to, or left if
			// still upright. Yin-yang deaths skip this.
			if (causeOfDeath != QUALANOR_GameplayManager.CauseOfDeath.YIN_YANG)
			{
				if (timedDestruction.delayTime <= 1.0f)
				{
					if (billboard.upVector.x > 0.0f)
						billboard.upVector = Vector3.right;
					else
						billboard.upVector = Vector3.left;
				} else if (timedDestruction.delayTime <= 2.0f) {
					if (billboard.upVector == Vector3.up)
					{
						if (Random.Range(0, 2) == 0)
							billboard.upVector = new Vector3(1.0f, 1.0f, 0.0f);
						else
							billboard.upVector = new Vector3(-1.0f, 1.0f, 0.0f);
					}
				}
			}
		}
	}

	private void OnDisable()
	{
		// Undoes all accumulated scaling: currentTimeScale 0.25 gets factor 4 and returns to 1.
		// Runs on any disable, including the one done by Pause.
		ChangeSpeed(1.0f/currentTimeScale);
	}

	/// <summary>
	/// Marks dead, disables the collider so no further triggers arrive, starts the destruction
	/// timer and sleeps the body. Subclass overrides do their own cleanup first and end with this.
	/// </summary>
	public override void Die()
	{
		alive = false;
		collider.enabled = false;
		timedDestruction.enabled = true;
		rigidbody.Sleep();
	}

	private void DeathAnim()
	{
		spriteAnim.namePrefix = animPrefix + "Dead";
		spriteAnim.Reset();
		spriteAnim.loop = false;
	}

	private void InvertAnim()
	{
		spriteAnim.namePrefix = animPrefix + "Invert";
		spriteAnim.Reset();
		spriteAnim.loop = false;
	}
	
	private void SlashSound()
	{
		audio.PlayOneShot(QUALANOR_SoundBank.instance.knifeSlash);
	}

	private void BloodSound()
	{
		audio.clip = QUALANOR_SoundBank.GetBloodSpray();
		audio.Play();
	}

	private void BloodSoundShort()
	{
		audio.clip = QUALANOR_SoundBank.GetBloodSprayShort();
		audio.Play();
	}

	private void ShockwaveSound()
	{
		AudioUtility.PlayOneShot(QUALANOR_SoundBank.instance.shockwaveKill, transform.position, 1.0f, audio);
	}

	private void BloodEffect()
	{
		// Effects get the cumulative currentTimeScale so they play at this guy's scaled rate.
		deathEffectInstance = Factory.Instantiate(deathEffect, transform.position, Quaternion.identity);
		deathParticles = deathEffectInstance.GetComponentsInChildren<ParticleSystem>();
		for (int i = 0; i < deathParticles.Length; i++)
		{
			deathParticles[i].playbackSpeed = currentTimeScale;
		}
		TimedFactoryDestruction tfd = deathEffectInstance.GetComponent<TimedFactoryDestruction>();
		if (tfd != null)
			tfd.timeScale = currentTimeScale;
	}
	
	private void ThrowingKnifeBlood(Vector3 direction)
	{
		// Only the first effect of a life is spawned; StartSpawn clears the reference.
		if (deathEffectInstance != null)
			return;

		deathEffectInstance = Factory.Instantiate(QUALANOR_GameplayManager.instance.throwingKnifeEffect,
		                                          transform.position,
		                                          Quaternion.LookRotation(direction));

		deathParticles = deathEffectInstance.GetComponentsInChildren<ParticleSystem>();
		for (int i = 0; i < deathParticles.Length; i++)
		{
			deathParticles[i].playbackSpeed = currentTimeScale;
		}
		TimedFactoryDestruction tfd = deathEffectInstance.GetComponent<TimedFactoryDestruction>();
		if (tfd != null)
			tfd.timeScale = currentTimeScale;
	}
	
	private void YinYangEffect()
	{
		deathEffectInstance = Factory.Instantiate(QUALANOR_GameplayManager.instance.yinYangEffect,
		                                          transform.position, Quaternion.identity);

		TimedFactoryDestruction tfd = deathEffectInstance.GetComponent<TimedFactoryDestruction>();
		if (tfd != null)
			tfd.timeScale = currentTimeScale;
		RandomSpin rs = deathEffectInstance.GetComponent<RandomSpin>();
		if (rs != null)
			rs.timeScale = currentTimeScale;
		TrailRenderer[] trails = deathEffectInstance.GetComponentsInChildren<TrailRenderer>();
		if (trails != null)
		{
			for (int i = 0; i < trails.Length; i++)
				trails[i].time = 1.0f / currentTimeScale;
		}
		LinearMove[] lerps = deathEffectInstance.GetComponentsInChildren<LinearMove>();
		if (lerps != null)
		{
			for (int i = 0; i < lerps.Length; i++)
				lerps[i].timeScale = currentTimeScale;
		}
		
		audio.PlayOneShot(QUALANOR_SoundBank.instance.yinYangKill);
	}

	private void ShockwaveEffect(Transform shockwave)
	{
		// Spawned one unit up, facing away from the shockwave's position.
		Vector3 pos = transform.position;
		pos += Vector3.up;

		deathEffectInstance = Factory.Instantiate(QUALANOR_GameplayManager.instance.shockwaveEffect,
		                                          pos, Quaternion.LookRotation(pos - shockwave.position));
		TimedFactoryDestruction tfd = deathEffectInstance.GetComponent<TimedFactoryDestruction>();
		if (tfd != null)
			tfd.timeScale = currentTimeScale;
	}

	public virtual void Die(QUALANOR_GameplayManager.CauseOfDeath cause)
	{
		// Calls the virtual Die first, so subclass cleanup runs before the cause-specific effects;
		// causeOfDeath is read later by Update's dead branch.
		Die();

		causeOfDeath = cause;
		
		switch (cause)
		{
		case QUALANOR_GameplayManager.CauseOfDeath.THIS_GUY:
			BloodSound();
			SlashSound();
			BloodEffect();
			DeathAnim();
			break;
		case QUALANOR_GameplayManager.CauseOfDeath.KNIFE:
			BloodSoundShort();
			SlashSound();
			DeathAnim();
			break;
		case QUALANOR_GameplayManager.CauseOfDeath.IMPOSTER:
			SlashSound();
			BloodEffect();
			DeathAnim();
			break;
		case QUALANOR_GameplayManager.CauseOfDeath.SHOCKWAVE:
			ShockwaveSound();
			// Shockwave and explosion deaths remove the object at once through Factory, with no
			// death animation.
			Factory.Destroy(gameObject);
			break;
		case QUALANOR_GameplayManager.CauseOfDeath.EXPLOSION:
			ShockwaveSound();
			Factory.Destroy(gameObject);
			break; 
		case QUALANOR_GameplayManager.CauseOfDeath.YIN_YANG:
			YinYangEffect();
			InvertAnim();
			// Yin-yang deaths set the destruction delay to 1.
			timedDestruction.delayTime = 1.0f;
			break;
		}
	}

	public override void Pause(bool pause)
	{
		// The sprite animation toggles whether alive or dead.
		spriteAnim.enabled = !pause;
		
		if (alive)
		{
			enabled = !pause;
			spawnCD.enabled = !pause;

			if (pause)
			{
				// Velocity is saved and zeroed, so resuming restores the same motion.
				backupVelocity = rigidbody.velocity;
				rigidbody.velocity = Vector3.zero;
				rigidbody.Sleep();
			} else {
				rigidbody.velocity = backupVelocity;
			}
		} else {
			// A dead guy only needs its destruction timer paused.
			timedDestruction.enabled = !pause;
		}
	}

	protected void OnTriggerEnter(Collider col)
	{
		// Each projectile tag reports the kill to the manager with its cause, then spawns the
		// matching hit effect.
		if (col.gameObject.layer == LayerMask.NameToLayer("Projectile"))
		{
			if (col.gameObject.tag == "Knife")
			{
				QUALANOR_GameplayManager.instance.KnifedAGuy(this, QUALANOR_GameplayManager.CauseOfDeath.KNIFE);
				ThrowingKnifeBlood(col.transform.forward);
			} else if (col.gameObject.tag == "Shockwave") {
				QUALANOR_GameplayManager.instance.KnifedAGuy(this, QUALANOR_GameplayManager.CauseOfDeath.SHOCKWAVE);
				ShockwaveEffect(col.transform);
			} else if (col.gameObject.tag == "Explosion")
			{
				QUALANOR_GameplayManager.instance.KnifedAGuy(this, QUALANOR_GameplayManager.CauseOfDeath.EXPLOSION);
				ShockwaveEffect(col.transform);
			}
		}
	}

	protected void OnTriggerStay(Collider col)
	{
		if (col.gameObject.layer == LayerMask.NameToLayer("Boundary"))
			Bounce(col);
	}

	public virtual void Alert(GameObject alerter)
	{
		// A null alerter starts the alertFade countdown but keeps the target; a real alerter
		// replaces the target and cancels any fade.
		if (alerter == null)
		{
			alertTimer = alertFade;
		} else {
			alertedBy = alerter;
			alertTimer = 0.0f;
		}
	}

	public virtual void StartSpawn()
	{
		// Resets what a previous life changed: alive, Default layer until Spawned, collider on,
		// upright billboard, looping animation, half alpha, cleared target, effect references and
		// tile cache. It also restarts the spawn cooldown if present.
		alive = true;
		isThatGuy = false;
		if (spawnCD)
		{
			spawnCD.enabled = true;
			spawnCD.Activate();
		}
		gameObject.layer = LayerMask.NameToLayer("Default");
		timedDestruction.enabled = false;
		collider.enabled = true;
		billboard.upVector = Vector3.up;
		if (thatGuySphere)
			thatGuySphere.SetActive(false);

		spawned = false;
		alertedBy = null;

		deathParticles = null;

		billboard.UpdateFacing();

		UISprite sprite = (UISprite)this.GetComponentInChildren(typeof(UISprite));
		Color col = sprite.color;
		col.a = 0.5f;
		sprite.color = col;

		spriteAnim.loop = true;

		deathEffectInstance = null;
		
		audio.PlayOneShot(QUALANOR_SoundBank.instance.spawnSound);
		tile = null;
	}

	protected virtual void Spawned()
	{
		// Guarded, so calls from IsThatGuy and from subclasses apply once per life.
		if (spawned)
			return;
		gameObject.layer = LayerMask.NameToLayer("Enemy");

		UISprite sprite = (UISprite)this.GetComponentInChildren(typeof(UISprite));
		spawned = true;
		Color col = sprite.color;
		col.a = 1.0f;
		sprite.color = col;
	}

	public override void ChangeSpeed(float scale)
	{
		base.ChangeSpeed(scale);

		// The destruction timer is multiplied, while the effect components below are set to the
		// absolute currentTimeScale.
		timedDestruction.timeScale *= scale;

		if (deathEffectInstance != null)
		{
			deathEffectInstance.GetComponent<TimedFactoryDestruction>().timeScale = currentTimeScale;
			RandomSpin rs = deathEffectInstance.GetComponent<RandomSpin>();
			if (rs != null)
				rs.timeScale = currentTimeScale;
			
			TrailRenderer[] trails = deathEffectInstance.GetComponentsInChildren<TrailRenderer>();
			if (trails != null)
			{
				for (int i = 0; i < trails.Length; i++)
					trails[i].time = 1.0f / currentTimeScale;
			}
			LinearMove[] lerps = deathEffectInstance.GetComponentsInChildren<LinearMove>();
			if (lerps != null)
			{
				for (int i = 0; i < lerps.Length; i++)
					lerps[i].timeScale = currentTimeScale;
			}
			
			if (deathParticles != null && deathParticles.Length > 0)
			{
				for (int i = 0; i < deathParticles.Length; i++)
				{
					deathParticles[i].playbackSpeed = currentTimeScale;
				}
			}
		}

		// Pitch follows the time scale, so 0.5 plays an octave lower.
		audio.pitch = currentTimeScale;
	}

	public void OnDestroy()
	{
		// Both normal destruction and Factory destruction deregister the guy from the manager.
		QUALANOR_GameplayManager.instance.RemoveGuy(this);
	}
	
	public void OnFactoryDestroy()
	{
		QUALANOR_GameplayManager.instance.RemoveGuy(this);
	}

	private void ThatGuyClicked(bool on)
	{
		if (!on) // only call on down press
			return;
		QUALANOR_GameplayManager.instance.DashPressed(transform.position, true);
	}
}
