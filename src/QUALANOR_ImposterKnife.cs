/*
 * A thrown knife pickup that sticks into the floor when it lands while falling and bounces off
 * boundaries. On pickup it grants one bomb, and the following Update destroys it.
 */
using UnityEngine;

public class QUALANOR_ImposterKnife : Pickup {

	public string impaleSprite;
	private Billboard billboard;

	// Use this for initialization
	void Start () {
		billboard = GetComponentInChildren<Billboard>();
	}
	
	// Update is called once per frame
	void Update () {
		if (pickedup) {
			Factory.Destroy(gameObject);
		}
	}

	void OnTriggerEnter (Collider other) {
		if (other.gameObject.layer == LayerMask.NameToLayer("Floor")) {
			// Landing while falling swaps to the impale sprite at double its pixel-perfect size,
			// doubles the trigger radius and stops all motion so it stays where it landed. The
			// collider must be a SphereCollider for the cast.
			if (Vector3.Dot(rigidbody.velocity, Vector3.down) > 0) {

				UISprite sprite = GetComponentInChildren<UISprite>();
				sprite.spriteName = impaleSprite;
				sprite.MakePixelPerfect();
				Vector3 scale = sprite.transform.localScale;
				scale.Scale(new Vector3(2, 2, 2));
				sprite.transform.localScale = scale;

				((SphereCollider)collider).radius *= 2;
				rigidbody.velocity = Vector3.zero;
				GetComponentInChildren<FakeGravity>().enabled = false;
				GetComponentInChildren<RandomSpin>().enabled = false;

				billboard.localUp = false;
				billboard.upVector = Vector3.down;
			}

			AudioUtility.PlayOneShot(audio.clip, transform.position, 1, audio);

		}
		else if (other.gameObject.layer == LayerMask.NameToLayer("Boundary")) {
			Bounce(other.transform.forward);

			AudioUtility.PlayOneShot(audio.clip, transform.position, 1, audio);
		}
	}
	
	public override void PickedUp () {
		pickedup = true;
		QUALANOR_GameplayManager.instance.AddBomb(1);
		AudioSource.PlayClipAtPoint(QUALANOR_SoundBank.instance.knifeSlash, transform.position);
		Factory.Instantiate(pickupEffect, transform.position, Quaternion.LookRotation(Vector3.up));
	}

	private void Bounce (Vector3 normal) {
		// The wall's forward is flattened so the bounce stays horizontal; for example, velocity
		// (1,0,-2) off normal (0,0,1) reflects to (1,0,2).
		normal.y = 0;
		normal.Normalize();
		rigidbody.velocity = Vector3.Reflect(rigidbody.velocity, normal);
	}
}
