using System.Collections.Generic;
using UnityEngine;

public class Killzone : MonoBehaviour 
{
	List<GameObject> destroyObjects;

	// Use this for initialization
	void Start () 
	{
		destroyObjects = new List<GameObject>();
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Objects entering the trigger are collected and destroyed on the next Update, then the
		// list is emptied.
		for ( int i = 0; i < destroyObjects.Count; ++i )
		{
			Factory.Destroy( destroyObjects[i] );
		}
		
		destroyObjects.Clear();
	}
	
	void OnTriggerEnter( Collider col )
	{
		destroyObjects.Add( col.gameObject );
	}
}
