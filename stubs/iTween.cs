// Stand-in for the iTween calls that the game's scripts use (Hash, AudioTo, Stop, EaseType):
// a linear volume fade done by a component in Update. Written from the scripts' calls.
using System.Collections;
using System.Globalization;
using UnityEngine;

/// <summary>
/// A running tween on its object. The only tween the scripts start is AudioTo: it moves that
/// object's AudioSource volume, linearly, from its volume at the call to args["volume"] over
/// args["time"] seconds of game time (Time.deltaTime), then removes itself.
/// </summary>
public class iTween : MonoBehaviour
{
	/// <summary>Easing names the scripts pass; every tween here runs linear.</summary>
	public enum EaseType
	{
		linear,
		easeInQuad,
		easeOutQuad,
		easeInOutQuad,
	}

	AudioSource source;
	float fromVolume;
	float toVolume;
	float duration;
	float elapsed;
	bool running;

	/// <summary>Pairs the arguments up as key, value, key, value... (an odd last one is dropped).</summary>
	public static Hashtable Hash(params object[] args)
	{
		Hashtable table = new Hashtable();
		if (args == null)
		{
			return table;
		}
		for (int i = 0; i + 1 < args.Length; i += 2)
		{
			if (args[i] != null)
			{
				table[args[i]] = args[i + 1];
			}
		}
		return table;
	}

	/// <summary>
	/// Fades target's AudioSource volume to args["volume"] (default: its current volume) over
	/// args["time"] seconds (default 1). Replaces any tween running on target. A time of zero
	/// or less sets the volume at once.
	/// </summary>
	public static void AudioTo(GameObject target, Hashtable args)
	{
		if (target == null)
		{
			return;
		}
		AudioSource audioSource = target.GetComponent<AudioSource>();
		if (audioSource == null)
		{
			return;
		}

		Stop(target);

		float to = ReadFloat(args, "volume", audioSource.volume);
		float time = ReadFloat(args, "time", 1.0f);

		if (time <= 0.0f)
		{
			audioSource.volume = to;
			return;
		}

		iTween tween = target.AddComponent<iTween>();
		tween.source = audioSource;
		tween.fromVolume = audioSource.volume;
		tween.toVolume = to;
		tween.duration = time;
		tween.elapsed = 0.0f;
		tween.running = true;
	}

	/// <summary>Stops and removes every tween on target.</summary>
	public static void Stop(GameObject target)
	{
		if (target == null)
		{
			return;
		}
		iTween[] tweens = target.GetComponents<iTween>();
		if (tweens == null)
		{
			return;
		}
		foreach (iTween tween in tweens)
		{
			if (tween == null)
			{
				continue;
			}
			tween.running = false;
			Destroy(tween);
		}
	}

	void Update()
	{
		if (!running)
		{
			return;
		}
		if (source == null)
		{
			running = false;
			Destroy(this);
			return;
		}

		elapsed += Time.deltaTime;
		float t = duration > 0.0f ? Mathf.Clamp01(elapsed / duration) : 1.0f;
		source.volume = fromVolume + (toVolume - fromVolume) * t;

		if (t >= 1.0f)
		{
			running = false;
			Destroy(this);
		}
	}

	static float ReadFloat(Hashtable args, string key, float fallback)
	{
		if (args == null)
		{
			return fallback;
		}
		foreach (DictionaryEntry entry in args)
		{
			string name = entry.Key as string;
			if (name != null && string.Equals(name, key, System.StringComparison.OrdinalIgnoreCase) && entry.Value != null)
			{
				try
				{
					return System.Convert.ToSingle(entry.Value, CultureInfo.InvariantCulture);
				}
				catch (System.Exception)
				{
					return fallback;
				}
			}
		}
		return fallback;
	}
}
