using UnityEngine;

/// <summary>
/// A scale pulse: Activate grows localScale from its rest scale to rest * scale and back over
/// duration seconds.
/// </summary>
public class TweenScaleTo : MonoBehaviour
{
	public float scale = 1.5f;
	public float duration = 0.25f;

	bool running;
	Vector3 restScale;
	float timer;

	void Update()
	{
		if (!running)
			return;

		timer += Time.deltaTime;

		if (timer >= duration)
		{
			transform.localScale = restScale;
			running = false;
		}
		else
		{
			// Up to the full factor at half the duration, then back down.
			float f = 1.0f + (scale - 1.0f) * Mathf.Sin(Mathf.PI * timer / duration);
			transform.localScale = restScale * f;
		}
	}

	/// <summary>
	/// Starts the pulse over; a pulse already running keeps its rest scale.
	/// </summary>
	public void Activate()
	{
		if (!running)
			restScale = transform.localScale;

		running = true;
		timer = 0.0f;
	}
}
