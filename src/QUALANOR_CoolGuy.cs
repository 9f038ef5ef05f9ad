/*
 * A guy that follows its flock: each frame it turns toward Flocking.FlockDirection, joining the
 * manager's flock in Spawned and leaving it in Die.
 */
using UnityEngine;

public class QUALANOR_CoolGuy : QUALANOR_OtherGuy
{
	private Flocking flocking;

	public override QUALANOR_OtherGuy.GuyType GetGuyType()
	{
		return GuyType.COOL;
	}
	
	private void Awake()
	{
		base.Awake();

		flocking = GetComponent<Flocking>();
	}

	private void Update()
	{
		base.Update();

		if (alive)
		{
			// A positive dot means the flock heads to this guy's right; ±0.01 is a dead zone where
			// it goes straight.
			float dot = Vector3.Dot(flocking.FlockDirection, transform.right);
			if (dot > 0.01f)
			{
				TurnRight();
			} else if (dot < -0.01f) {
				TurnLeft();
			} else {
				CancelTurn();
			}
		}
	}
	
	public override void Die()
	{
		QUALANOR_GameplayManager.instance.FlockManager.RemoveFromFlock(gameObject);

		base.Die();
	}

	protected override void Spawned()
	{
		QUALANOR_GameplayManager.instance.FlockManager.AddToFlock(gameObject);

		base.Spawned();
	}
}
