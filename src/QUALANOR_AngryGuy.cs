/*
 * An angry guy that, once alerted, winds up in place and then charges. Alert starts a wind-up of
 * chargeDelay seconds. During it, Update aims at alertedBy with a lead, and FixedUpdate holds the
 * body still and shakes it. When chargeTimer runs out, BeginCharge raises maxSpeed to chargeSpeed
 * for chargeDuration, and EndCharge then restores the normal top speed. A timer above zero while
 * not charging is the wind-up, isCharging is the dash, and a spent timer is idle. On death it
 * drops a bottle object.
 */
using UnityEngine;

public class QUALANOR_AngryGuy : QUALANOR_OtherGuy
{
	public GameObject bottlePrefab;
	private GameObject bottleInstance;

	public float chargeSpeed = 20.0f;
	public float chargeDelay = 1.0f;
	public float chargeDuration = 2.0f;

	private bool isCharging = false;
	private float chargeTimer = 0.0f;

	public string chargeAnimPrefix = "Drink";

	private float defaultMaxSpeed;

	public override QUALANOR_OtherGuy.GuyType GetGuyType()
	{
		return GuyType.ANGRY;
	}

	private Shake shake;

	private AudioClip drinkingClip;

	void Awake()
	{
		// The drinking clip is read from audio.clip here, before the death sounds replace it, so
		// StartChargeTimer can put it back.
		shake = (Shake)GetComponentInChildren(typeof(Shake));
		drinkingClip = audio.clip;
		base.Awake();
	}

	void Start()
	{
		// Taken before any ChangeSpeed call, which scales it as well, so EndCharge restores the
		// current scaled top speed.
		defaultMaxSpeed = maxSpeed;
		base.Start();
	}

	void Update()
	{
		base.Update();

		if (alive)
		{
			if (chargeTimer > 0.0f)
			{
				// Counts down in scaled time, so at currentTimeScale 0.5 a 1 s delay lasts 2 s.
				chargeTimer -= Time.deltaTime * currentTimeScale;

				if (alertedBy != null)
				{
					Vector3 aimPoint = alertedBy.transform.position;

					// also lead the chargee
					if (alertedBy.rigidbody != null)
					{
						Vector3 toChargee = alertedBy.transform.position - transform.position;
						float timeBeforeContact = toChargee.magnitude / chargeSpeed;
						
						// Lead the target by its velocity over the remaining timer plus the travel
						// time. At 10 units away and chargeSpeed 20, travel is 0.5 s; with 0.5 s
						// left, the aim moves by one second of the target's velocity.
						aimPoint += alertedBy.rigidbody.velocity * (chargeTimer + timeBeforeContact);
					}

					if (!isCharging && alertedBy != null)
					{
						transform.LookAt(aimPoint);
						billboard.UpdateFacing();
					}
				}

				if (chargeTimer <= 0.0f)
				{
					if (isCharging)
						EndCharge();
					else
						BeginCharge();
				}
			}
		}
	}

	protected void FixedUpdate()
	{
		base.FixedUpdate();

		if (!isCharging && chargeTimer > 0.0f && alive)
		{
			rigidbody.velocity = Vector3.zero;
			if (!shake.shaking)
				shake.Activate();
		}
	}

	void StartChargeTimer()
	{
		chargeTimer = chargeDelay;
		isCharging = false;

		spriteAnim.namePrefix = animPrefix + chargeAnimPrefix;

		audio.clip = drinkingClip;
		audio.Play();
	}

	void BeginCharge()
	{
		isCharging = true;
		chargeTimer = chargeDuration;

		maxSpeed = chargeSpeed;

		CancelTurn();
	}

	void EndCharge()
	{
		isCharging = false;

		rigidbody.velocity = transform.forward * maxSpeed;

		maxSpeed = defaultMaxSpeed;
	}

	public override void Alert(GameObject alerter)
	{
		// Ignored while winding up or charging, while dead or before Spawned, and a null alerter
		// never clears an existing target.
		if (alertedBy != null && alerter == null)
			return;

		if (isCharging || chargeTimer > 0.0f)
			return;

		if (!alive || !spawned)
			return;

		alertedBy = alerter;

		StartChargeTimer();
	}

	public override void ChangeSpeed(float scale)
	{
		base.ChangeSpeed(scale);
		defaultMaxSpeed *= scale;
		chargeSpeed *= scale;

		shake.timeScale *= scale;
	}

	public override void Die()
	{
		if (shake.shaking)
			shake.Deactivate();

		bottleInstance = Factory.Instantiate(bottlePrefab,
		                                    transform.position,
		                                    transform.rotation);
		if (bottleInstance.GetComponentInChildren<Billboard>().m_Camera == null)
			bottleInstance.GetComponentInChildren<Billboard>().m_Camera = billboard.m_Camera;
		audio.Stop();

		base.Die();
	}

	protected override void UpdateAnim()
	{
		// During the wind-up, keep the charge animation prefix set by StartChargeTimer.
		if (!isCharging && chargeTimer > 0.0f)
			return;

		spriteAnim.namePrefix = animPrefix + animState.GetState() + animSuffix;
	}

	public override void StartSpawn()
	{
		bottleInstance = null;
		base.StartSpawn();
	}
}
