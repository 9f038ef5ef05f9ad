using UnityEngine;

/// <summary>
/// Keeps its object active for duration seconds after being enabled or Reset, then sends
/// finishMessage to messageTarget (this object when left empty) and deactivates its object.
/// </summary>
public class TimedActivation : MonoBehaviour
{
	public float duration = 1.0f;

	public GameObject messageTarget;

	public string finishMessage;

	float timer;

	void OnEnable()
	{
		Reset();
	}

	void Update()
	{
		// Fires once, on the frame the time runs out.
		if (timer < duration)
		{
			timer += Time.deltaTime;

			if (timer >= duration)
			{
				if (!string.IsNullOrEmpty(finishMessage))
					(messageTarget != null ? messageTarget : gameObject).SendMessage(finishMessage);
				gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Starts the duration over.
	/// </summary>
	public void Reset()
	{
		timer = 0.0f;
	}

	public float GetTimeElapsed()
	{
		return timer;
	}
}
