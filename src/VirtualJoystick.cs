/*
 * On-screen stick. While it is pressed, Update moves the knob to the tracked touch and reads its
 * local offset, clamped to stickRadius, as the input; on release both snap back to zero.
 */
using UnityEngine;

public class VirtualJoystick : MonoBehaviour 
{
	public GameObject slideObject;
	public float stickRadius;
	public Camera cam;
	
	Vector2 inputVector;
	bool pressed;
	int touchID;
	
	public Vector2 InputVector
	{
		get{ return inputVector; }
	}
	
	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
		if ( pressed )
		{
			UICamera.MouseOrTouch t = cam.GetComponent<UICamera>().GetTouchByID ( touchID );
			
			if ( t != null )
			{
				slideObject.transform.position = cam.ScreenToWorldPoint( t.pos );
			}
				
			inputVector = slideObject.transform.localPosition;
	
			if ( inputVector.magnitude > stickRadius )
			{
				// Clamping also moves the knob back to the rim, e.g. offset (6,8) with radius 5
				// becomes (3,4).
				inputVector = inputVector.normalized * stickRadius;
				slideObject.transform.localPosition = new Vector3( inputVector.x, inputVector.y, 0.0f );
			}
		}
		else
		{
			inputVector = Vector2.zero;
			slideObject.transform.localPosition = Vector3.zero;
		}
	}
	
	void OnPress( bool press )
	{
		pressed = press;
		
		if ( pressed )
		{
			// Records which touch began the press, so that only that touch drags the knob.
			touchID = UICamera.currentTouchID;
		}
	}
}
