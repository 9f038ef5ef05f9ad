using UnityEngine;

public class PlatformDisable : MonoBehaviour 
{
	public RuntimePlatform[] platforms;
	
	// Use this for initialization
	void Start () 
	{
		// Deactivates the object when the current platform is listed, otherwise it stays active.
		for ( int i = 0; i < platforms.Length; ++i )
		{
			if ( platforms[i] == Application.platform )
			{
				gameObject.SetActive( false );
				break;
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}	
}
