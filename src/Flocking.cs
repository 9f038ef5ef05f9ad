/*
 * Computes a normalized steering direction, FlockDirection, each frame from three weighted terms:
 * alignment with the focus heading, cohesion toward the focus point, and separation from the
 * nearest member within separationDistance. The focus is the average position and normalized
 * average forward of active members, or element 0's when stickToLeader is set. When managed and a
 * flockManager is assigned, the focus comes from the FocusPoint and FocusForward setters instead.
 * Members come through AddToFlock and RemoveFromFlock, or the whole list is replaced through
 * Flock.
 */
using UnityEngine;
using System.Collections.Generic;

public class Flocking : MonoBehaviour {
	public float cohesionStrength = 1f;
	public float alignmentStrength = 1f;
	public float separationStrength = 1f;
	public float separationDistance = 1f;
	public bool stickToLeader;
	public bool managed;

	public FlockManager flockManager;

	Vector3 flockDirection;
	Vector3 focusPoint;
	Vector3 focusForward;
	List<GameObject> flock;

	public List<GameObject> Flock { 
		get { return flock; } 
		set { flock = value; } 
	}
	
	public Vector3 FocusForward {
		get { return focusForward; }
		set { focusForward = value; }
	}
	
	public Vector3 FocusPoint {
		get { return focusPoint; }
		set { focusPoint = value; }
	}
	
	public float AlignmentStrength {
		get { return alignmentStrength; }
		set { alignmentStrength = value; }
	}
	
	public Vector3 FlockDirection {
		get { return flockDirection; }
		set { flockDirection = value; }
	}

	// Use this for initialization
	void Awake () {
		// Created in Awake so AddToFlock and Update find a list to work on.
		flock = new List<GameObject>();
	}

	void CalculateFocus() {
		if(stickToLeader)
		{
			// Leader mode treats element 0 as the leader, whether or not it is active.
			focusPoint = flock[0].transform.position;
			focusForward = flock[0].transform.forward;
		}
		else{
			// poll all units for their position and place a focus at the average position
			// average forward directions of all units for overall direction of focus
			Vector3 avgPos = new Vector3(0,0,0);
			Vector3 avgFor = new Vector3(0,0,0);
			int active = 0;
			for(int i = 0; i < flock.Count; ++i)
			{
				if(flock[i].activeSelf)
				{
					avgPos += flock[i].transform.position;
					avgFor += flock[i].transform.forward;
					active++;
				}
			}
			// Divides by the active entries only.
			avgPos.x /= active;
			avgPos.y /= active;
			avgPos.z /= active;
			// Summing unit forwards and normalizing gives the mean heading; for example, (1,0,0)
			// and (0,0,1) give about (0.71,0,0.71).
			avgFor.Normalize();
			
			focusPoint = avgPos;
			focusForward = avgFor;
		}
	}

	Vector3 GetAlignmentAcceleration()
	{
		Vector3 accel = new Vector3();
		if(alignmentStrength != 0)
		{
			// Alignment pulls along the shared heading, independent of this object's own position.
			accel = focusForward * alignmentStrength;
		}
		return accel;
	}
	
	Vector3 GetCohesionAcceleration(GameObject obj)
	{
		Vector3 accel = new Vector3();
		if(cohesionStrength != 0)
		{
			// Cohesion is a unit vector toward the focus, so its pull does not grow with distance.
			Vector3 dir = focusPoint - obj.transform.position;
			dir.Normalize();
			accel = dir * cohesionStrength;
		}
		return accel;
	}
	
	Vector3 GetSeparationAcceleration(GameObject obj)
	{
		Vector3 accel = new Vector3();
		if(separationStrength != 0)
		{
			int otherInd = 0;
			if(PredictCollision(obj, out otherInd))
			{
				// Points away from the nearest member, so separation pushes only against that one
				// neighbour.
				Vector3 dir = obj.transform.position - flock[otherInd].transform.position;
				dir.Normalize();
				accel = dir * separationStrength;
			}
		}
		return accel;
	}

	// Update is called once per frame
	void Update () {
		if(flock.Count > 0)
		{
			// Focus is computed here unless managed by a manager. Otherwise it comes from the
			// FocusPoint and FocusForward setters.
			if(!managed || flockManager == null)
			{
				CalculateFocus();
			}
			
			flockDirection = GetAlignmentAcceleration();
			flockDirection += GetCohesionAcceleration(gameObject);
			flockDirection += GetSeparationAcceleration(gameObject);
			// Each term is a weighted unit vector, so the strengths set their relative share;
			// alignment 1 along +x plus cohesion 1 along +z normalize to about (0.71,0,0.71).
			flockDirection.Normalize();
		}
		else
		{
			// With no members there is nothing to steer by, so the current facing is kept.
			flockDirection = transform.forward;
		}
	}
	
	bool PredictCollision(GameObject obj, out int otherIndex)
	{
		// An empty list, or one holding only obj, leaves nothing to separate from.
		if(flock.Count == 0 || (flock.Count == 1 && flock[0] == obj))
		{
			otherIndex = 0;
			return false;
		}
		
		// Separation triggers at or below separationDistance, compared against the true distance
		// rather than the squared one.
		float nearestDist = GetNearestMemberDistance(obj, out otherIndex);
		if(nearestDist <= separationDistance)
			return true;
		else
			return false;
	}
	
	float GetNearestMemberDistance(GameObject fromThisObject, out int closestIndex)
	{
		if(flock.Count == 0 || (flock.Count == 1 && flock[0] == fromThisObject))
		{
			closestIndex = 0;
			return 0;
		}
		
		Vector3 distVec = new Vector3();
		float minSqDist;
		// Seeds the minimum with a member other than fromThisObject; if that object is element 0,
		// the early return guarantees at least two entries, so index 1 exists.
		if(flock[0] == fromThisObject)
		{
			distVec = flock[1].transform.position - fromThisObject.transform.position;
			minSqDist = distVec.sqrMagnitude;
			closestIndex = 1;
		}
		else
		{
			distVec = flock[0].transform.position - fromThisObject.transform.position;
			minSqDist = distVec.sqrMagnitude;
			closestIndex = 0;
		}
		
		float sqDist;
		for(int i = 0; i < flock.Count; ++i)
		{
			// The scan skips this object itself and any inactive members.
			if(flock[i] == fromThisObject || !flock[i].activeSelf)
				continue;
			
			distVec = flock[i].transform.position - fromThisObject.transform.position;
			sqDist = distVec.sqrMagnitude;
			// Squared distances are compared to avoid a square root per member; only the winner's
			// distance is rooted on return.
			if(sqDist < minSqDist)
			{	
				minSqDist = sqDist;
				closestIndex = i;
			}
		}
		
		return Mathf.Sqrt(minSqDist);
	}
	
	public void AddToFlock(GameObject obj)
	{
		// Refuses duplicates and this component's own GameObject.
		if(flock.Contains(obj) || obj == gameObject)
			return;
		flock.Add(obj);
	}
	
	public void RemoveFromFlock(GameObject obj)
	{
		if(flock.Contains(obj))
			flock.Remove(obj);
	}
}
