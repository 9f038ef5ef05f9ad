/*
 * Steers like NormalGuy by the sign of HalfSpaceTest against alertedBy, and on death drops a
 * beaker object.
 */
using UnityEngine;

public class QUALANOR_SmartGuy : QUALANOR_OtherGuy
{
	public GameObject beakerPrefab;
	private GameObject beakerInstance;

	public override QUALANOR_OtherGuy.GuyType GetGuyType()
	{
		return GuyType.SMART;
	}
	
	void Update()
	{
		base.Update();
		if (alive)
		{
			if (alertedBy != null)
			{
				float dot = VectorUtility.HalfSpaceTest(transform, alertedBy.transform.position);
				if (dot > 0.01f)
				{
					TurnLeft();
				} else if (dot < -0.01f) {
					TurnRight();
				} else {
					CancelTurn();
				}
			} else {
				CancelTurn();
			}
		}
	}

	public override void Die()
	{
		beakerInstance = Factory.Instantiate(beakerPrefab,
		                                    transform.position,
		                                    transform.rotation);
		// Gives the beaker's billboard this guy's camera when it has none. Die(cause) calls this
		// override first, so a beaker appears for every cause, even those that destroy the guy
		// right after.
		if (beakerInstance.GetComponentInChildren<Billboard>().m_Camera == null)
			beakerInstance.GetComponentInChildren<Billboard>().m_Camera = billboard.m_Camera;
		
		base.Die();
	}
}
