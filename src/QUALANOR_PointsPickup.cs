/*
 * Pickup worth points. It falls under FakeGravity until it reaches the floor and bounces off
 * boundaries. Once it moves downward its Attractor is enabled. PickedUp awards the points, plays
 * the coin sound, spawns the optional effect and records a coin or dollar stat. The following
 * Update passes the object to Factory.Destroy.
 */
using UnityEngine;

public class QUALANOR_PointsPickup : Pickup
{
	public enum PickupType { COIN, DOLLAR };

	public int points;
	
	private FakeGravity fakeGravity;
	
	private Attractor attractor;
	
	public PickupType pickupType;
	
	void Awake()
	{
		GetComponentInChildren<Billboard>().m_Camera = Camera.mainCamera;
		attractor = GetComponentInChildren<Attractor>();
		fakeGravity = GetComponentInChildren<FakeGravity>();
	}
	
	/// <summary>
	/// Resets per-activation state: gravity on, attractor off and not picked up, so Update won't
	/// destroy the object right away.
	/// </summary>
	void OnEnable()
	{
		if(attractor != null)
			attractor.enabled = false;
		fakeGravity.enabled = true;
		pickedup = false;
	}
	
	void Update()
	{
		if(pickedup)
		{
			Factory.Destroy(gameObject);
		}
	}
	
	void FixedUpdate()
	{
		if(rigidbody.isKinematic)
			return;
		// A positive dot product with down means the velocity is descending, e.g. (0,-2,0) gives
		// 2, so the attractor turns on only after the pickup begins to fall.
		if(attractor != null && Vector3.Dot(rigidbody.velocity, Vector3.down) > 0.0f)
		{
			attractor.enabled = true;
		}
	}
	
	public override void PickedUp()
	{
		pickedup = true;
		QUALANOR_GameplayManager.AddPoints(points, true);
		AudioSource.PlayClipAtPoint(QUALANOR_SoundBank.instance.coinPickup, transform.position);
		if(pickupEffect != null)
		{
			GameObject newBit = Instantiate(pickupEffect, this.transform.position, Quaternion.identity) as GameObject;
			newBit.GetComponent<Billboard>().m_Camera = Camera.mainCamera;
		}
		
		switch(pickupType)
		{
		case PickupType.DOLLAR: QUALANOR_Stats.DollarCollected();
			break;
		case PickupType.COIN: QUALANOR_Stats.CoinCollected();
			break;
		}
	}
	
	void OnTriggerEnter(Collider col)
	{
		if(col.gameObject.layer == LayerMask.NameToLayer("Floor"))
		{
			// Lands only while descending under fake gravity, then zeroes the velocity so it rests
			// on the floor.
			if(Vector3.Dot(rigidbody.velocity, Vector3.down) > 0.0f && fakeGravity.enabled)
			{
				rigidbody.useGravity = false;
				fakeGravity.enabled = false;
				rigidbody.velocity = Vector3.zero;
			}
			
		}
		else if(col.gameObject.layer == LayerMask.NameToLayer("Boundary"))
		{
			Bounce(col.gameObject.transform.forward);
		}
	}
	
	protected void Bounce(Vector3 normal)
	{
		// Flattening the normal keeps the vertical velocity, e.g. velocity (3,-1,0) with normal
		// (-1,0,0) reflects to (-3,-1,0).
		normal.y = 0;
		normal.Normalize();
		
		rigidbody.velocity = Vector3.Reflect(rigidbody.velocity, normal);		
	}
}
