using UnityEngine;

/// <summary>
/// Jitters its transform's localPosition up to magnitude around the rest position taken on
/// Activate, for duration seconds (0 shakes until Deactivate), then puts it back and sends
/// finishMessage to target when one is set.
/// </summary>
public class Shake : MonoBehaviour
{
	public float magnitude = 0.5f;
	public float duration = 0.5f;
	public float timeScale = 1;

	public GameObject target;
	public string finishMessage;

	bool isShaking;
	Vector3 restPosition;
	float timer;

	public bool shaking
	{
		get { return isShaking; }
	}

	void Update()
	{
		if (!isShaking)
			return;

		if (duration > 0.0f)
		{
			timer += Time.deltaTime * timeScale;
			if (timer >= duration)
			{
				Deactivate();
				return;
			}
		}

		transform.localPosition = restPosition + Random.insideUnitSphere * magnitude;
	}

	/// <summary>
	/// Starts the shake, or restarts its time when already shaking, keeping the first rest
	/// position.
	/// </summary>
	public void Activate()
	{
		if (!isShaking)
			restPosition = transform.localPosition;

		isShaking = true;
		timer = 0.0f;
	}

	/// <summary>
	/// Ends the shake at the rest position and sends the finish message.
	/// </summary>
	public void Deactivate()
	{
		if (!isShaking)
			return;

		isShaking = false;
		transform.localPosition = restPosition;

		if (!string.IsNullOrEmpty(finishMessage))
		{
			if (target == null)
				target = gameObject;
			target.SendMessage(finishMessage);
		}
	}
}
