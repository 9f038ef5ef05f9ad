/*
 * Moves this object toward target each LateUpdate, either by fixed steps or by lerp. The speed
 * starts from the value StartCatchUp sets and grows by catchUpAccel per second. The object can
 * deactivate itself once it is within deadzone.
 */
using UnityEngine;

public class CatchUp : MonoBehaviour {
	public float speed = 1f;
	public Transform target;
	public float catchUpAccel = 10f;
	public float deadzone = .01f;
	public bool linear = false;
	public bool deactivateOnCaughtUp;
	
	float curSpeed;

	// Use this for initialization
	void Start () {
	}

	void LateUpdate () {
		Vector3 dir = target.position - transform.position;
		curSpeed += catchUpAccel * Time.deltaTime;

		if(linear)
		{
			// Snaps to the target when the remaining distance is less than this frame's step, so
			// the move never overshoots; a negative speed also forces an immediate snap.
			if(dir.magnitude < curSpeed * Time.deltaTime || speed < 0f){
				transform.position = target.position;
			} else  {
				transform.position += dir.normalized * curSpeed * Time.deltaTime;
			}
		}
		else 
			transform.position = Vector3.Lerp(transform.position, target.position, curSpeed*Time.deltaTime);
	
		// Check if we've caught up and deactivate if so
		dir = target.position - transform.position;
		// The distance is measured again after the move, so this check sees the position reached
		// this frame.
		if(dir.magnitude < deadzone && deactivateOnCaughtUp)
			gameObject.SetActive(false);
	}
	
	public bool CaughtUp() {
		return ( (target.position - transform.position).magnitude <= deadzone );
	}

	public void StartCatchUp(Vector3 position) {
		curSpeed = speed;
		transform.position = position;
	}
}
