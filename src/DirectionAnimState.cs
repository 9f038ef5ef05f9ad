/*
 * Maps the transform's yaw to one of four state names in 90-degree sectors. It keeps the last
 * state until the yaw has moved at least deadzone degrees. OnEnable clears the state, so the first
 * call afterwards always classifies afresh.
 */
using UnityEngine;

public class DirectionAnimState : MonoBehaviour {
	public string forwardState = "Forward";
	public string backState = "Back";
	public string rightState = "Right";
	public string leftState = "Left";

	public float deadzone = 10f;
	float deadzoneHalf;
	string curState;
	float prevAngle;

	// Use this for initialization
	void Start () {
	
	}

	void OnEnable()
	{
		curState = string.Empty;
	}
	
	public string GetState() {
		//Get the current rotation about Y of this model
		float modelYAngle = transform.eulerAngles.y;

		// An empty curState marks the first call since enabling; otherwise a yaw change under
		// deadzone returns the cached state.
		if(curState == string.Empty) {
			prevAngle = modelYAngle;
		}
		else if(Mathf.Abs (modelYAngle-prevAngle) < deadzone) {
			return curState;
		}

		// For example, yaw 0 falls in Back, 90 in Right, 180 in Forward and 270 in Left.
		if((modelYAngle > 315 || modelYAngle <= 45))
		{//Back
			curState = backState;
		}
		else if(modelYAngle > 45 && modelYAngle <= 135)
		{//Right
			curState = rightState;
		}
		else if(modelYAngle > 135 && modelYAngle <= 225)
		{//Forward
			curState = forwardState;
		}
		else if(modelYAngle > 225 && modelYAngle < 315)
		{//Left
			curState = leftState;
		}

		prevAngle = modelYAngle;
		
		return curState;
	}
}
