/*
 * Pickup that adds `time` to the gameplay manager when collected. It also plays the time sound,
 * spawns the optional effect and records a clock stat. It falls, lands and bounces like the points
 * pickup, and enables its Attractor once it descends. The next Update hands the object to
 * Factory.Destroy.
 */
using UnityEngine;

public class QUALANOR_TimePickup : Pickup
{
	public float time;
	
	private FakeGravity fakeGravity;
	
	private Attractor attractor;
	
	// Use this for initialization
	void Awake () 
	{
		GetComponentInChildren<Billboard>().m_Camera = Camera.mainCamera;
		attractor = GetComponentInChildren<Attractor>();
		fakeGravity = GetComponentInChildren<FakeGravity>();
	}
	
	/// <summary>
	/// Runs on every enable: gravity back on, attractor off, and pickedup cleared so the object
	/// isn't destroyed next frame.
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
	
	void OnDestroy()
	{
	}
	
	void FixedUpdate()
	{
		if(rigidbody.isKinematic)
			return;
		// A positive dot product with down means the pickup is falling, which is when the
		// attractor takes over.
		if(Vector3.Dot(rigidbody.velocity, Vector3.down) > 0.0f)
		{
			attractor.enabled = true;
		}
	}
	
	public override void PickedUp()
	{
		pickedup = true;
		QUALANOR_GameplayManager.instance.AddTime(time);
		AudioSource.PlayClipAtPoint(QUALANOR_SoundBank.instance.timePickup, transform.position);
		if(pickupEffect != null)
		{
			GameObject newBit = Instantiate(pickupEffect, this.transform.position, Quaternion.identity) as GameObject;
			newBit.GetComponent<Billboard>().m_Camera = Camera.mainCamera;
		}
		
		QUALANOR_Stats.ClockCollected();
	}
	
	void OnTriggerEnter(Collider col)
	{
		if(col.gameObject.layer == LayerMask.NameToLayer("Floor"))
		{
			// The fakeGravity.enabled check makes the landing happen once, then the velocity is
			// zeroed so the pickup stays put.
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
		// Only the horizontal part of the boundary's forward axis is used, so the reflection
		// leaves vertical speed unchanged.
		normal.y = 0;
		normal.Normalize();
		
		rigidbody.velocity = Vector3.Reflect(rigidbody.velocity, normal);		
	}
}
