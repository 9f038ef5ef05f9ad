using UnityEngine;

/// <summary>
/// Shows one of its child objects at a time: Select activates child i alone, DeactivateAll hides
/// them all.
/// </summary>
public class ObjectSelector : MonoBehaviour
{
	int selected;

	public void Select(int i)
	{
		DeactivateAll();
		selected = i;
		transform.GetChild(i).gameObject.SetActive(true);
	}

	public void DeactivateAll()
	{
		for (int i = 0; i < transform.childCount; i++)
		{
			transform.GetChild(i).gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// The child last selected, child 0 before any Select.
	/// </summary>
	public GameObject GetSelectedObject()
	{
		return transform.GetChild(selected).gameObject;
	}
}
