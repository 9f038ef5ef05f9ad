/*
 * Moves toward target at speed each frame, then clamps the position so it never trails further
 * than followDistance, using the offset measured before the move.
 */
using UnityEngine;

public class DistanceFollow : MonoBehaviour {
	public Transform target;
	public float followDistance;
	public float speed;
	
	// Update is called once per frame
	void Update () {
		Vector3 dir = (target.position - transform.position);
		
		transform.position += dir.normalized * speed * Time.deltaTime;
		
		if(dir.magnitude > followDistance)
		{
			transform.position = target.position - dir.normalized*followDistance;
		}
	}
}
