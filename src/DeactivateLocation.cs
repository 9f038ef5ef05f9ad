/*
 * Deactivates its own GameObject once it comes within buffer of position, measured in local or
 * world space depending on local.
 */
using UnityEngine;

public class DeactivateLocation : MonoBehaviour {
	public Vector3 position;
	public float buffer;
	public bool local;

	// Update is called once per frame
	void Update () {
		if(local)
		{
			if((transform.localPosition - position).magnitude < buffer)
				gameObject.SetActive(false);
		}
		else{
			if((transform.position - position).magnitude < buffer)
				gameObject.SetActive(false);
		}
	}
}
