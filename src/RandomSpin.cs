using UnityEngine;

/// <summary>
/// Spins its transform at speed degrees per second (times timeScale) about a random axis while
/// spinning and enabled. With spinOnEnable the spin starts whenever the component is enabled;
/// Deactivate stops it and restores the rotation from Activate.
/// </summary>
public class RandomSpin : MonoBehaviour
{
	public float speed = 360.0f;
	public float timeScale = 1;
	public bool spinOnEnable = true;

	bool spinning;
	Vector3 axis = Vector3.forward;
	Quaternion restRotation;

	void OnEnable()
	{
		if (spinOnEnable)
			Activate();
	}

	void Update()
	{
		if (spinning)
			transform.Rotate(axis, speed * timeScale * Time.deltaTime);
	}

	/// <summary>
	/// Starts spinning about a newly picked axis; the rest rotation is kept from the first call.
	/// </summary>
	public void Activate()
	{
		if (!spinning)
			restRotation = transform.localRotation;

		spinning = true;

		axis = Vector3.forward;
		Vector3 r = Random.insideUnitSphere;
		if (r.magnitude > 0.001f)
			axis = r.normalized;
	}

	public void Deactivate()
	{
		if (!spinning)
			return;

		spinning = false;
		transform.localRotation = restRotation;
	}
}
