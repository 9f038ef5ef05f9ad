using UnityEngine;

/// <summary>
/// This script is attached to any object in the scene and allows that
/// object to send a message to a target object on press or release.
/// </summary>
[AddComponentMenu("NGUI/Interaction/Send Int Message (On Press)")]
public class UISendMessageOnPress : MonoBehaviour
{
	public GameObject target; // Object to send OnPress to
	public string functionName = "OnSendMessage"; // Function to message target with
	
	void OnPress( bool isDown )
	{
		// Sends true on press and false on release to functionName on target. Unity logs an error
		// if nothing on target receives it.
		if (isDown)
			target.SendMessage ( functionName, true );
		else
			target.SendMessage ( functionName, false );
	}
}
