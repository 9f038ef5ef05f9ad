/*
 * Keeps game-wide audio state behind static accessors, and all of them read and write one shared
 * instance. Muting saves the nonzero volume before zeroing it so that unmuting can restore it, and
 * the result is pushed to AudioListener.volume. One-shot sounds are spawned from a prefab that
 * copies distance settings from a model source. A music switch fades the current source out and
 * the new one in over the same time with linear iTween tweens.
 */
using UnityEngine;

public class AudioUtility : MonoBehaviour 
{
	public GameObject audioOneShot;
	AudioSource curMusicSource;
	
	float prevVolume;
	
	/// <summary>
	/// Set by the first instance to wake; every static member goes through it, so some Awake must
	/// have run before any of them is called.
	/// </summary>
	static AudioUtility instance;
	
	// Settings
	float universalVolume = 1.0f;
	
	// Static Accessors
	public static float PrevVolume //used for muting
	{
		get{ return instance.prevVolume; }
		set{ instance.prevVolume = value; }
	}
	public static float UniversalVolume
	{
		get{ return instance.universalVolume; }
		set{ instance.universalVolume = value; }
	}
	public static AudioSource CurMusicSource
	{
		get{ return instance.curMusicSource; }
		set{ instance.curMusicSource = value; }
	}
	
	void Awake()
	{
		if ( instance == null )
		{
			instance = this;
		}
	}
	
	/* Mutes or unmutes all audio */
	public static void Mute()
	{
		// Toggles: a nonzero volume is saved and zeroed, and a zero volume is restored from the
		// saved value, e.g. 0.8 -> 0 -> 0.8.
		if ( UniversalVolume > 0.0f )
		{
			PrevVolume = UniversalVolume;
			UniversalVolume = 0.0f;
		}
		else
		{
			UniversalVolume = PrevVolume;
		}

		AudioListener.volume = UniversalVolume;
	}

	public static void SetMute( bool mute )
	{
		if ( mute )
		{
			// Saving only a nonzero volume keeps a second mute from overwriting the stored level
			// with 0.
			if ( UniversalVolume > 0.0f )
			{
				PrevVolume = UniversalVolume;
			}

			UniversalVolume = 0.0f;
		}
		else
		{
			UniversalVolume = PrevVolume;
		}
		
		AudioListener.volume = UniversalVolume;
	}
	
	public void PlayAtRandomPoint( AudioSource a )
	{
	}
	
	public static void PlayOneShot( AudioClip clip )
	{
		instance.audio.PlayOneShot( clip );
	}
	
	public static GameObject PlayOneShot( AudioClip clip, Vector3 point, float volumeScale, AudioSource model )
	{
		GameObject obj = (GameObject)Instantiate( instance.audioOneShot, point, Quaternion.identity );
		
		//Copy all model settings... as many of them as needed/
		obj.audio.maxDistance = model.maxDistance;
		obj.audio.minDistance = model.minDistance;
		obj.audio.rolloffMode = model.rolloffMode;
		obj.audio.spread = model.spread;
		
		obj.audio.clip = clip;
		// Scales the prefab's own volume rather than replacing it.
		obj.audio.volume *= volumeScale;
		
		// The spawned object gets the clip's length as its TimedDestruction delay.
		obj.GetComponent<TimedDestruction>().delayTime = obj.audio.clip.length;
		obj.audio.Play();
		
		return obj;
	}
	
	//Fade one song out and another song in
	public void FadeSwitchMusic( AudioSource newMusic, float time )
	{
		if ( curMusicSource == newMusic )
		{
			return;
		}
	
		// Both fades run together over the same time, and the new source starts from silence. With
		// no current source yet there is nothing to fade out.
		FadeIn( newMusic, time );
		if ( curMusicSource != null )
		{
			FadeOut( curMusicSource, time );
		}
		
		curMusicSource = newMusic;
	}
	
	public void FadeSwitchMusic( AudioSource curMusic, AudioSource newMusic, float time )
	{
		if ( curMusic == newMusic )
		{
			return;
		}
		
		// Switches only when the caller's current track matches the tracked one; otherwise nothing
		// happens.
		if ( curMusic != curMusicSource )
		{
			return;
		}
		
		FadeSwitchMusic( newMusic, time );
	}
	
	public static void FadeIn( AudioSource music, float time )
	{
		music.volume = 0.0f;
		iTween.AudioTo( music.gameObject, iTween.Hash( "volume", 1.0f, "time", time, "easetype", iTween.EaseType.linear ) );
	}
	
	public static void FadeOut( AudioSource music, float time )
	{
		iTween.AudioTo( music.gameObject, iTween.Hash( "volume", 0.0f, "time", time, "easetype", iTween.EaseType.linear ) );
	}
}
