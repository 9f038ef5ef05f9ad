/*
 * Holds audio clips assigned in the inspector and publishes the most recently started bank as a
 * static instance, so other code can fetch clips without a reference. The two static getters pick
 * a random clip from one of the blood spray arrays.
 */
using UnityEngine;

public class QUALANOR_SoundBank : MonoBehaviour {

	public static QUALANOR_SoundBank instance;

	public AudioClip correctSound;
	public AudioClip wrongSound;
	public AudioClip imposterKillSound;
	public AudioClip changeSelect;
	public AudioClip confirmSelect;
	public AudioClip titleMusic;
	public AudioClip themeMusic;
	public AudioClip gameplayLoopMusic;
	public AudioClip rageEasterEgg;
	public AudioClip slowdownEasterEgg;
	public AudioClip spawnSound;
	public AudioClip dashSound;
	public AudioClip dashZap;
	public AudioClip bounceSound;
	public AudioClip knifeBounce;
	public AudioClip knifeWoosh;
	public AudioClip knifeSlash;
	public AudioClip yinYangGong;
	public AudioClip cantDoThat;
	public AudioClip getBomb;
	public AudioClip yinYangKill;
	public AudioClip shockwaveKill;

	public AudioClip[] bloodSpray;
	public AudioClip[] bloodSprayShort;

	public AudioClip imposterBloodSpray;

	public AudioClip timePickup;
	public AudioClip coinPickup;

	public AudioClip dispense;

	void Start () {
		// The instance is set in Start rather than Awake, so code that reads it during another
		// object's Awake, or during a Start that runs earlier, may see null or an older bank.
		instance = this;
	}

	public static AudioClip GetBloodSpray() {
		// The integer overload of Random.Range excludes its maximum, so the index runs from 0 to
		// Length - 1. An empty array throws here.
		return (instance.bloodSpray[Random.Range(0, instance.bloodSpray.Length)]);
	}

	public static AudioClip GetBloodSprayShort() {
		return (instance.bloodSprayShort[Random.Range(0, instance.bloodSprayShort.Length)]);
	}

}
