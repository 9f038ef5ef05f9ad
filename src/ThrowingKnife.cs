/*
 * Thrown knife projectile. Throw activates it at a location, aims it along the direction, resets
 * its TimedActivation, sets its velocity to forward times speed, plays its sound and moves the
 * SendActivation targets to the same pose. Entering a boundary trigger plays the bounce sound and
 * spawns an effect, and staying in one reflects the knife. Entering an enemy trigger starts its
 * particles.
 */
using UnityEngine;

public class ThrowingKnife : MonoBehaviour 
{
	public float speed = 60.0f;
	
	public GameObject bounceEffect;
	
	private ParticleSystem particles;
	
	private SendActivation activation;

	void Awake()
	{
		particles = this.GetComponentInChildren<ParticleSystem>();
		activation = GetComponentInChildren<SendActivation>();
	}
	
	void Update () 
	{
	}
	
	public void Throw(Vector3 location, Vector3 direction)
	{
		gameObject.SetActive(true);
		transform.position = location;
		transform.rotation = Quaternion.LookRotation(direction, Vector3.up);
		GetComponentInChildren<TimedActivation>().Reset();
		
		
		rigidbody.velocity = transform.forward * speed;
		audio.Play();
		// Stops and clears particles left from an earlier activation; they restart only on an
		// enemy hit.
		particles.Stop();
		particles.Clear();
		
		for(int i = 0; i < activation.targets.Length; i++)
		{
			activation.targets[i].transform.position = transform.position;
			activation.targets[i].transform.rotation = Quaternion.LookRotation(direction, Vector3.up);
		}
	}
	
	void OnTriggerEnter(Collider other)
	{
		if(other.gameObject.layer == LayerMask.NameToLayer("Boundary"))
		{
			AudioUtility.PlayOneShot(QUALANOR_SoundBank.instance.knifeBounce, transform.position, 1.0f, audio);
			Instantiate(bounceEffect, transform.position, Quaternion.LookRotation(other.transform.forward));
		}
		else if(other.gameObject.layer == LayerMask.NameToLayer("Enemy"))
		{
			particles.Play();
		}
	}
	
	void OnTriggerStay(Collider other)
	{
		if(other.gameObject.layer == LayerMask.NameToLayer("Boundary"))
		{
			Bounce(other.transform.forward);
		}
	}
	
	protected void Bounce(Vector3 normal)
	{
		// OnTriggerStay calls this every physics step. Skipping it once forward already points
		// along the normal keeps the knife from flipping back. Example: with normal (0,0,1),
		// forward (0,0,-1) reflects, and the next step's forward (0,0,1) is skipped.
		if(Vector3.Dot(transform.forward, normal) > 0)
			return;
		
		normal.y = 0;
		normal.Normalize();
		
		rigidbody.velocity = Vector3.Reflect(rigidbody.velocity, normal);
		
		// Re-aims the knife along its new velocity, so both the visual and the check above follow
		// the bounce.
		transform.rotation = Quaternion.LookRotation(rigidbody.velocity, Vector3.up);	
	}
}
