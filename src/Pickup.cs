/*
 * Base for pickups: subclasses define PickedUp and share an effect object and a picked-up flag.
 */
using UnityEngine;

public abstract class Pickup : MonoBehaviour 
{
	public GameObject pickupEffect;
	protected bool pickedup;

	public abstract void PickedUp();
}
