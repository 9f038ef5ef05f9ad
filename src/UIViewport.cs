using UnityEngine;

/// <summary>
/// Maps the screen rectangle between two world points onto this camera's viewport, re-checked every
/// frame.
/// </summary>
[RequireComponent(typeof(Camera))]
[AddComponentMenu("NGUI/UI/Viewport Camera")]
[ExecuteInEditMode]
public class UIViewport : MonoBehaviour
{
	public Camera	sourceCamera;		// Camera that serves as the source of the viewport
	public Transform	topLeft;		// Transform that determines the top-left corner of the camera's viewport
	public Transform	bottomRight;	// Transform that determines the bottom-right corner of the camera's viewport
	public float		fullSize = 1f;	// Orthographic size when the viewport scale is at 1

	private Camera	mCam;

	void	Start ()
	{
		mCam = camera;

		if (sourceCamera == null)
			sourceCamera = Camera.main;
	}

	void LateUpdate ()
	{
		if (topLeft != null && bottomRight != null)
		{
			// Calculate the viewport rectangle using the specified world points
			Vector3	topLeftScreen = sourceCamera.WorldToScreenPoint(topLeft.position);
			Vector3	bottomRightScreen = sourceCamera.WorldToScreenPoint(bottomRight.position);
			// Screen y grows upward, so bottomRight supplies the rect's y. Example on 800x800:
			// corners at (200,600) and (600,200) give (0.25, 0.25, 0.5, 0.5).
			Rect	r = new Rect(topLeftScreen.x / Screen.width, bottomRightScreen.y / Screen.height, (bottomRightScreen.x - topLeftScreen.x) / Screen.width, (topLeftScreen.y - bottomRightScreen.y) / Screen.height);
			// Shrinks with the viewport height so world scale stays constant: fullSize 1, height
			// 0.5 gives 0.5.
			float	size = fullSize * r.height;

			// Only modify the properties if they were changed
			if (r != mCam.rect) mCam.rect = r;
			if (mCam.orthographicSize != size) mCam.orthographicSize = size;
		}
	}
}
