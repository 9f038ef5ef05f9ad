using UnityEngine;

/// <summary>
/// Follows target at the offset it had at Start, closing speed * deltaTime of the gap each
/// LateUpdate. CatchUp snaps straight to the followed position, as after a dash.
/// </summary>
public class LerpFollow : MonoBehaviour
{
	public Transform target;
	public float speed = 5.0f;

	Vector3 offset;

	void Start()
	{
		if (target != null)
			offset = transform.position - target.position;
	}

	void LateUpdate()
	{
		if (target == null)
			return;

		transform.position = Vector3.Lerp(transform.position, target.position + offset, speed * Time.deltaTime);
	}

	public void CatchUp()
	{
		if (target == null)
			return;

		transform.position = target.position + offset;
	}
}
