/*
 * A guy that wanders by picking a new turn for a random duration. The timer counts down in scaled
 * time, and between picks Update keeps ramping the active turn. GetNewTurn goes straight with
 * probability straightChance, otherwise reverses the current turn or picks a side at random.
 */
using UnityEngine;

public class QUALANOR_ManicGuy : QUALANOR_OtherGuy
{
	public float minTurnDuration;
	public float maxTurnDuration;
	
	public float straightChance;
	
	private float turnTimer;

	public override QUALANOR_OtherGuy.GuyType GetGuyType()
	{
		return GuyType.MANIC;
	}

	private void Start()
	{
		GetNewTurn();

		base.Start();
	}
	
	private void Update()
	{
		if (alive && turnTimer > 0.0f)
		{
			turnTimer -= Time.deltaTime * currentTimeScale;
			
			if (turnTimer <= 0.0f)
			{
				GetNewTurn();
			} else if (curRotationRate >= startingRotation) {
				TurnRight();
			} else if (curRotationRate <= -startingRotation) {
				TurnLeft();
			}
		}

		base.Update();
	}

	private void GetNewTurn()
	{
		turnTimer = Random.Range(minTurnDuration, maxTurnDuration);

		if (Random.Range(0.0f, 1.0f) < straightChance)
		{
			CancelTurn();
			return;
		}

		if (curRotationRate >= startingRotation)
		{
			TurnLeft();
		} else if (curRotationRate <= -startingRotation) {
			TurnRight();
		} else if (Random.Range(0, 2) == 1) {
			TurnLeft();
		} else {
			TurnRight();
		}
	}
}
