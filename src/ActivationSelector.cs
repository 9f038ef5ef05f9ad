/*
 * Activates the entry of selectionObjects at index curSelected and deactivates the rest.
 * ShiftSelection steps that index with wraparound, and OnEnable can reapply a valid stored index.
 */
using UnityEngine;

public class ActivationSelector : MonoBehaviour {
	public int curSelected;
	public GameObject[] selectionObjects;
	public bool onStart;

	// Use this for initialization
	void Start () {
	
	}

	void OnEnable() {
		// A stored index is applied only if it lies inside the array, so an unset index such as -1
		// leaves the objects as they are.
		if(onStart && curSelected >= 0 && curSelected < selectionObjects.Length)
			SetSelected(curSelected);
	}

	public void SetSelected(int s)
	{
		curSelected = s;
		for(int i = 0; i < selectionObjects.Length; ++i)
		{
			selectionObjects[i].SetActive(curSelected == i);
		}
	}

	public void SetAllActive(bool on)
	{
		for(int i = 0; i < selectionObjects.Length; ++i)
		{
			selectionObjects[i].SetActive(on);
		}
	}

	public void ShiftSelection(int s) {
		curSelected += s;
		// Wraps to the far end rather than by remainder: with 4 objects, index 1 shifted by -3
		// gives 3, not 2.
		if(curSelected < 0)
			curSelected = (selectionObjects.Length - 1);
		else if(curSelected >= selectionObjects.Length)
			curSelected = 0;
		SetSelected(curSelected);
	}
}
