using UnityEngine;

/// <summary>
/// Returns its object to the Factory once delayTime runs out. delayTime is the remaining time: it
/// counts down by deltaTime * timeScale while enabled and is set back to its configured value each
/// time the component is enabled.
/// </summary>
public class TimedFactoryDestruction : MonoBehaviour
{
	public float delayTime;
	public float timeScale = 1;

	float configuredDelay;
	bool configured;

	void Awake()
	{
		Configure();
	}

	void OnEnable()
	{
		Configure();
		delayTime = configuredDelay;
	}

	void Update()
	{
		delayTime -= Time.deltaTime * timeScale;

		if (delayTime <= 0.0f)
		{
			Factory.Destroy(gameObject);
		}
	}

	/// <summary>
	/// Keeps the value delayTime had before the first countdown.
	/// </summary>
	void Configure()
	{
		if (!configured)
		{
			configuredDelay = delayTime;
			configured = true;
		}
	}
}
