/*
 * Drives attractorParent's rigidbody straight toward the AttractedTo target each physics step,
 * starting at startingSpeed and accelerating up to maxSpeed. Clearing the target resets the speed,
 * and Update drops a target whose collider is disabled.
 */
using UnityEngine;

public class Attractor : MonoBehaviour {
	public float startingSpeed;
	public float acceleration;
	public float maxSpeed;
	public Transform attractorParent;

	float curSpeed;
	Transform attractedTo;
	
	public Transform AttractedTo { get { return attractedTo; } 
		set { attractedTo = value;
			  // A null target zeroes the speed; a new target never starts slower than
			  // startingSpeed but keeps any higher speed already reached.
			  if(attractedTo == null)
					curSpeed = 0;
			  else if(curSpeed < startingSpeed)
					curSpeed = startingSpeed;
		}
	}

	// Use this for initialization
	void Start () {
		if(attractorParent == null)
			attractorParent = transform;
	}
	
	void OnEnable () {
		AttractedTo = null;	
	}

	void FixedUpdate () {
		if(attractedTo != null) {
			Vector3 velocity = (attractedTo.transform.position - attractorParent.transform.position).normalized * curSpeed;
			
			// Velocity is replaced, not added to, so each step overwrites whatever velocity the
			// body had.
			attractorParent.rigidbody.velocity = velocity;
			
			curSpeed += acceleration*Time.deltaTime;
			if(curSpeed > maxSpeed)
				curSpeed = maxSpeed;
		}
	}

	void Update () {
		if(attractedTo != null && !attractedTo.collider.enabled)
			attractedTo = null;
	}
}
