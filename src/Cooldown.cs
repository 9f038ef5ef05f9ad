/*
 * Counts timer down each frame after Activate, and sends cooldownMessage to target when it reaches
 * zero. isCool and the normalized getters report progress.
 */
using UnityEngine;

public class Cooldown : MonoBehaviour {
	float timer;
	public float cooldownDuration;
	public GameObject target;
	public string cooldownMessage;
	public bool overflowRollover = false;
	
	public float Timer { get { return timer; } }
	
	// Use this for initialization
	void Start () {
		if(cooldownMessage != string.Empty && target == null)
			target = gameObject;
	}
	
	// Update is called once per frame
	void Update () {
		if(timer > 0) {
			timer -= Time.deltaTime;
			if(timer <= 0 && cooldownMessage != string.Empty && target != null)
				target.SendMessage(cooldownMessage);
		}
	}
	
	public bool isCool() {
		return (timer <= 0);
	}
	
	public void Activate() {
		// With overflowRollover, activations stack: two activations from zero with a 2-second
		// duration give a 4-second timer.
		if(overflowRollover)
			timer += cooldownDuration;
		else
			timer = cooldownDuration;
	}
	
	public void SetCool() {
		timer = 0;
		// Sends the message on every call, even when the timer was already zero.
		if(timer <= 0 && cooldownMessage != string.Empty && target != null)
			target.SendMessage(cooldownMessage);
	}
	
	public float Normalize() {
		// Gives the remaining fraction clamped to 0..1; for example, 0.5 s left of 2 s gives 0.25.
		return Mathf.Clamp01(timer / cooldownDuration);
	}
	
	public float InvertNormalize() {
		return 1 - Normalize();
	}
}
