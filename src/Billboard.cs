using UnityEngine;

/// <summary>
/// Turns its transform to face the same way as its camera each LateUpdate, keeping upVector as
/// its up: read in the parent's space when localUp is set, in world space otherwise.
/// </summary>
public class Billboard : MonoBehaviour
{
	/// <summary>
	/// The camera faced; the main camera when left empty.
	/// </summary>
	public Camera m_Camera;
	public Vector3 upVector = Vector3.up;
	public bool localUp = true;

	void LateUpdate()
	{
		UpdateFacing();
	}

	public void UpdateFacing()
	{
		Camera cam = m_Camera;
		if (cam == null)
			cam = Camera.main;
		if (cam == null)
			return;

		Vector3 up = upVector;
		if (localUp && transform.parent != null)
			up = transform.parent.TransformDirection(upVector);

		transform.rotation = Quaternion.LookRotation(cam.transform.forward, up);
	}
}
