/*
 * Shatters the object when it hits a floor or boundary layer while falling. The trigger only sets
 * the flag and hides the visuals, and the next Update spawns the effect and destroys the object.
 */
using UnityEngine;

public class QUALANOR_Bottle : MonoBehaviour {
	
	public GameObject shatterEffect;
	
	private bool shatter;
	
	// Update is called once per frame
	void Update () {
		if (shatter) {
			Factory.Instantiate(shatterEffect, transform.position, Quaternion.identity);
			Factory.Destroy(gameObject);
		}
	}

	void OnEnable () {
		shatter = false;
		GetComponentInChildren<UISprite>().enabled = true;
		GetComponentInChildren<RandomSpin>().enabled = true;
	}
	
	void OnTriggerEnter (Collider other) {
		if (other.gameObject.layer == LayerMask.NameToLayer("Floor") || other.gameObject.layer == LayerMask.NameToLayer("Boundary")) {
			// A positive dot with down means the object is still moving downward. The sound plays
			// on either kind of hit.
			if (Vector3.Dot(rigidbody.velocity, Vector3.down) > 0) {
				shatter = true;
				GetComponentInChildren<UISprite>().enabled = false;
				GetComponentInChildren<RandomSpin>().enabled = false;
			}
			AudioUtility.PlayOneShot(audio.clip, transform.position, 1, audio);
		}
	}
}
