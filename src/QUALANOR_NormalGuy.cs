/*
 * Steers by the sign of VectorUtility.HalfSpaceTest against alertedBy: above 0.01 turns left,
 * below -0.01 turns right, and in between or with no target it goes straight.
 */
using UnityEngine;

public class QUALANOR_NormalGuy : QUALANOR_OtherGuy
{
    public override QUALANOR_OtherGuy.GuyType GetGuyType()
    {
        return GuyType.NORMAL;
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
}
