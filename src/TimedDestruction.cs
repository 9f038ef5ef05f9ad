using UnityEngine;

/// <summary>
/// Destroys its object delayTime seconds after it starts, such as a one-shot sound object once its
/// clip has played.
/// </summary>
public class TimedDestruction : MonoBehaviour
{
	public float delayTime;

	float timer;

	void Update()
	{
		// delayTime is read each frame, so a value set just after Instantiate still counts.
		timer += Time.deltaTime;

		if (timer >= delayTime)
			Destroy(gameObject);
	}
}
