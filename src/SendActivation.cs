using UnityEngine;

/// <summary>
/// Activates its targets whenever it is enabled, so they come on together with its object.
/// </summary>
public class SendActivation : MonoBehaviour
{
	public GameObject[] targets;

	void OnEnable()
	{
		for (int i = 0; i < targets.Length; i++)
		{
			if (targets[i] != null)
				targets[i].SetActive(true);
		}
	}
}
