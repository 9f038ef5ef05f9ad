using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Keeps shared member lists and pushes a common focus into managed Flocking components. Lists
/// exist only after Start.
/// </summary>
public class FlockManager : MonoBehaviour {
	List<Flocking> flockList = null;
	List<GameObject> objectList = null;
	Vector3 focusPoint;
	Vector3 focusForward;

	// Use this for initialization
	void Start () {
		flockList = new List<Flocking>();
		objectList = new List<GameObject>();
	}
	
	// Update is called once per frame
	void Update () {
		CalculateFocus();
	}
	
	void CalculateFocus()
	{
		// poll all units for their position and place a focus at the average position
		// average forward directions of all units for overall direction of focus
		Vector3 avgPos = new Vector3(0,0,0);
		Vector3 avgFor = new Vector3(0,0,0);
		// Only active objects add to the sums and the count.
		int active = 0;
		for(int i = 0; i < objectList.Count; ++i)
		{
			if(objectList[i].activeSelf)
			{
				avgPos += objectList[i].transform.position;
				avgFor += objectList[i].transform.forward;
				active++;
			}
		}
		avgPos.x /= active;
		avgPos.y /= active;
		avgPos.z /= active;
		avgFor.Normalize();
		
		focusPoint = avgPos;
		focusForward = avgFor;
		
		for(int i = 0; i < flockList.Count; ++i)
		{
			// Unmanaged members keep their own focus.
			if(flockList[i].managed)
			{
				flockList[i].FocusPoint = focusPoint;
				flockList[i].FocusForward = focusForward;
			}
		}
	}
	
	public void AddToFlock(GameObject obj)
	{
		if(!objectList.Contains(obj))
			objectList.Add(obj);
		// Also finds a component on obj itself.
		Flocking flk = obj.GetComponentInChildren<Flocking>();
		if(flk != null)
		{
			if(!flockList.Contains(flk))
				flockList.Add(flk);
			flk.flockManager = this;
		}
		
		for(int i = 0; i < flockList.Count; ++i)
		{
			// Every member gets the same list instance, so later edits are seen by all.
			flockList[i].Flock = objectList;
		}
	}
	
	public void RemoveFromFlock(GameObject obj)
	{
		if(objectList.Contains(obj))
			objectList.Remove(obj);
		Flocking flk = obj.GetComponentInChildren<Flocking>();
		if(flk != null)
		{
			if(flockList.Contains(flk))
				flockList.Remove(flk);
			// Clears the back-reference so the removed member stops relying on this manager.
			flk.flockManager = null;
		}
		
		for(int i = 0; i < flockList.Count; ++i)
		{
			flockList[i].Flock = objectList;
		}
	}
}
