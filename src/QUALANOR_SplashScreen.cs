/*
 * Hides the listed objects while the splash is shown. Pressing any key once the child timer
 * reaches one second disables the splash and restores them.
 */
using UnityEngine;

public class QUALANOR_SplashScreen : MonoBehaviour {

	public GameObject[] deactivatedObjects;

	private TimedActivation activator;

	// Use this for initialization
	void Awake () {
		// Deactivating here skips Start, so the listed objects are never hidden. OnDisable still
		// runs and sets them active.
		if (GameManager.instance != null)
		{
			gameObject.SetActive(false);
		}

		activator = GetComponentInChildren<TimedActivation>();
	}

	void Start () {
		for (int i = 0; i < deactivatedObjects.Length; i++)
		{
			deactivatedObjects[i].SetActive(false);
		}
	}
	
	// Update is called once per frame
	void Update () {
		if (Input.anyKey && activator.GetTimeElapsed() >= 1.0f)
		{
			gameObject.SetActive(false);
		}
	}

	void OnDisable()
	{
		for (int i = 0; i < deactivatedObjects.Length; i++)
		{
			if ((deactivatedObjects != null) && (deactivatedObjects[i] != null))
			{
				deactivatedObjects[i].SetActive(true);
			}
		}
	}
}
