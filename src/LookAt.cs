using UnityEngine;

/// <summary>
/// Points its transform at target every frame, such as the compass arrow toward that guy.
/// </summary>
public class LookAt : MonoBehaviour
{
	public Transform target;

	void Update()
	{
		if (target != null)
			transform.LookAt(target);
	}
}
