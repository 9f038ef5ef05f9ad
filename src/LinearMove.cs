using UnityEngine;

/// <summary>
/// Moves its transform's localPosition from a start to an end point at speed units per second
/// (times timeScale), then stops there.
/// </summary>
public class LinearMove : MonoBehaviour
{
	public float speed = 10.0f;
	public float timeScale = 1;

	bool moving;
	Vector3 endPosition;

	void Update()
	{
		if (!moving)
			return;

		Vector3 toEnd = endPosition - transform.localPosition;
		float step = speed * timeScale * Time.deltaTime;

		if (toEnd.magnitude <= step)
		{
			transform.localPosition = endPosition;
			moving = false;
		}
		else
		{
			transform.localPosition += toEnd.normalized * step;
		}
	}

	/// <summary>
	/// Puts the transform at start now and moves it to end over the following frames.
	/// </summary>
	public void MoveFromTo(Vector3 start, Vector3 end)
	{
		transform.localPosition = start;
		endPosition = end;
		moving = true;
	}
}
