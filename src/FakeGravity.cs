/*
 * Adds a constant acceleration, scaled by timeScale, to the rigidbody's velocity each physics
 * step.
 */
using UnityEngine;

public class FakeGravity : MonoBehaviour {
	public Vector3 fakeGravity;
	public float timeScale = 1;

	void FixedUpdate () {
		rigidbody.velocity += fakeGravity * Time.fixedDeltaTime * timeScale;
	}
}
