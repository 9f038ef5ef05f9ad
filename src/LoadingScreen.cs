/*
 * Starts an asynchronous load of the level the game manager recorded before it switched to this
 * scene.
 */
using UnityEngine;

public class LoadingScreen : MonoBehaviour 
{
	void Start () 
	{
		Application.LoadLevelAsync( GameManager.instance.levelToLoad );
	}
}
