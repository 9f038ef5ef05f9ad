/*
 * A guy that, while it has any alert target, steers by the sign of HalfSpaceTest against the
 * manager's thisGuy rather than the alerter, and keeps its Dispenser running. Without a target, it
 * goes straight with the dispenser off.
 */
using UnityEngine;

public class QUALANOR_RichGuy : QUALANOR_OtherGuy
{
    public override QUALANOR_OtherGuy.GuyType GetGuyType()
    {
        return GuyType.RICH;
    }


	private Dispenser dispenser;

	protected void Awake()
	{
		dispenser = (Dispenser)GetComponentInChildren(typeof(Dispenser));

		base.Awake();
	}

	protected void Start()
	{
		dispenser.enabled = false;
		base.Start();
	}

	void Update()
	{
		base.Update();
		if (alive)
		{
			if (alertedBy != null)
			{
				float dot = VectorUtility.HalfSpaceTest(transform, QUALANOR_GameplayManager.instance.thisGuy.transform.position);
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

		// Set every frame, so the dispenser stops as soon as the target is cleared or the guy
		// dies.
		dispenser.enabled = (alive && alertedBy != null);
	}

	public override void Die()
	{
		dispenser.enabled = false;
		base.Die();
	}

	public override void Alert(GameObject alerter)
	{
		if (!alive)
			return;

		// Unlike the base class, alerter new target doesn't cancel alerter running fade.
		if (alerter != null)
			alertedBy = alerter;
		else
			alertTimer = alertFade;
	}
}
