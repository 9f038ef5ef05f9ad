/*
 * Steers like NormalGuy with the sides swapped: a HalfSpaceTest result above 0.01 turns right and
 * below -0.01 turns left. Otherwise, or with no target, it goes straight.
 */
using UnityEngine;

public class QUALANOR_SadGuy : QUALANOR_OtherGuy
{
    public override QUALANOR_OtherGuy.GuyType GetGuyType()
    {
        return GuyType.SAD;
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
					TurnRight();
				} else if (dot < -0.01f) {
					TurnLeft();
				} else {
					CancelTurn();
				}
			} else {
				CancelTurn();
			}
		}
	}
}
