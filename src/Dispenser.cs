/*
 * Spawns a random number of item copies through Factory, either all at once or one per delay
 * interval counted down in Update. It can parent the copies to itself and destroy itself when
 * done.
 */
using UnityEngine;

public class Dispenser : MonoBehaviour 
{
	public GameObject item;
	public int minDispensed;
	public int maxDispensed;
	public float delayTime;
	public bool dispensing;
	public bool dispenseOnStart;
	public bool destroyOnCompletion;
	public bool dispenseChildren;
	
	int numToDispense;
	int numDispensed;
	float timer;

	// Use this for initialization
	void Start () 
	{
		// The upper bound is inclusive: min 2 and max 4 give 2, 3 or 4.
		numToDispense = Random.Range( minDispensed, maxDispensed + 1 );
	}
	
	// Update is called once per frame
	void Update () 
	{
		if ( dispenseOnStart )
		{
			BeginDispensing();
			// Cleared so that the start-up dispense runs only once.
			dispenseOnStart = false;
		}
		
		if ( dispensing )
		{
			timer -= Time.deltaTime;
			
			if ( timer <= 0 )
			{
				Dispense();
			}
		}
	}
	
	public void BeginDispensing()
	{
		// Instantiate all objects immediately
		if ( delayTime == 0 )
		{
			for ( int i = 0; i < numToDispense; ++i )
			{
				Factory.Instantiate( item, transform.position, transform.rotation );
			}
			
			if ( destroyOnCompletion )
			{
				Destroy( gameObject );
			}
		}
		else
		{	
			dispensing = true;
			Dispense();
		}
	}
	
	void Dispense()
	{
		GameObject disp = Factory.Instantiate( item, transform.position, transform.rotation );
		
		if ( audio != null )
		{
			audio.PlayOneShot( audio.clip );
		}
		
		if ( dispenseChildren )
		{
			disp.transform.parent = transform;
		}
		
		++numDispensed;
		
		// Adding instead of assigning carries any overshoot below zero into the next wait.
		timer += delayTime;
		
		// End conditions met
		if ( numToDispense > 0 && numDispensed >= numToDispense )
		{
			// Reached only for a positive count, so a count of zero keeps timed dispensing going.
			dispensing = false;
			
			if ( destroyOnCompletion )
			{
				Destroy( gameObject );
			}
		}
	}
}
