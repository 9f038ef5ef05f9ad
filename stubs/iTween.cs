// Stand-in for the iTween calls that the game's scripts use (Hash, AudioTo, Stop, EaseType):
// a linear volume fade done by a component in Update. Written from the scripts' calls.
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// A running tween on its object. The only tween the scripts start is AudioTo: it moves that
/// object's AudioSource volume, linearly, from its volume at the call to args["volume"] over
/// args["time"] seconds of game time, then removes itself.
/// </summary>
public class iTween : MonoBehaviour
{
	/// <summary>Easing names the scripts pass; every tween here runs linear.</summary>
	public enum EaseType { linear }

	float fromVolume;
	float toVolume;
	float duration;
	float elapsed;

	/// <summary>Pairs the arguments up as key, value, key, value...</summary>
	public static Hashtable Hash( params object[] args )
	{
		Hashtable table = new Hashtable();
		for ( int i = 0; i + 1 < args.Length; i += 2 )
		{
			table[args[i]] = args[i + 1];
		}
		return table;
	}

	/// <summary>Fades target's AudioSource volume, replacing any tween running on target.</summary>
	public static void AudioTo( GameObject target, Hashtable args )
	{
		Stop( target );
		iTween tween = target.AddComponent<iTween>();
		tween.fromVolume = target.audio.volume;
		tween.toVolume = Convert.ToSingle( args["volume"] );
		tween.duration = Convert.ToSingle( args["time"] );
	}

	/// <summary>Stops every tween on target at once; they are removed at the end of the frame.</summary>
	public static void Stop( GameObject target )
	{
		foreach ( iTween tween in target.GetComponents<iTween>() )
		{
			tween.enabled = false;
			Destroy( tween );
		}
	}

	void Update()
	{
		elapsed += Time.deltaTime;
		float t = duration > 0 ? Mathf.Clamp01( elapsed / duration ) : 1;
		audio.volume = fromVolume + ( toVolume - fromVolume ) * t;
		if ( t >= 1 )
		{
			enabled = false;
			Destroy( this );
		}
	}
}
