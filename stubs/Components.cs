// Stand-in for the Unity engine's camera, audio, particle and trail components: state only, no
// rendering and no sound output. Clips are blank placeholders with a name and a length.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float fieldOfView = 60;
		public bool orthographic;
		public float orthographicSize = 5;
		public Rect rect = new Rect( 0, 0, 1, 1 );

		/// <summary>The enabled camera tagged MainCamera on an active object.</summary>
		public static Camera main
		{
			get
			{
				foreach ( GameObject go in PlayerLoop.Objects )
				{
					if ( go.tag == "MainCamera" && go.activeInHierarchy )
					{
						Camera c = go.GetComponent<Camera>();
						if ( c != null && c.enabled )
						{
							return c;
						}
					}
				}
				return null;
			}
		}

		public static Camera mainCamera { get { return main; } }

		/// <summary>World units per screen pixel at a distance in front of the camera.</summary>
		float UnitsPerPixel( float depth )
		{
			if ( orthographic )
			{
				return 2 * orthographicSize / Screen.height;
			}
			return 2 * Mathf.Abs( depth ) * Mathf.Sin( fieldOfView * 0.5f * Mathf.Deg2Rad ) / Mathf.Cos( fieldOfView * 0.5f * Mathf.Deg2Rad ) / Screen.height;
		}

		/// <summary>Pixels from the bottom left; z is the distance in front of the camera.</summary>
		public Vector3 WorldToScreenPoint( Vector3 position )
		{
			Vector3 local = Quaternion.Inverse( transform.rotation ) * ( position - transform.position );
			float u = UnitsPerPixel( local.z );
			if ( u <= 0 )
			{
				u = 1;
			}
			return new Vector3( local.x / u + Screen.width * 0.5f, local.y / u + Screen.height * 0.5f, local.z );
		}

		public Vector3 ScreenToWorldPoint( Vector3 position )
		{
			float u = UnitsPerPixel( position.z );
			if ( u <= 0 )
			{
				u = 1;
			}
			Vector3 local = new Vector3( ( position.x - Screen.width * 0.5f ) * u, ( position.y - Screen.height * 0.5f ) * u, position.z );
			return transform.position + transform.rotation * local;
		}
	}

	public class AudioClip : Object
	{
		float m_Length;

		public AudioClip( string name, float length )
		{
			this.name = name;
			m_Length = length;
		}

		public float length { get { return m_Length; } }
	}

	public enum AudioRolloffMode { }

	public static class AudioListener
	{
		public static float volume = 1;
		public static bool pause;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1;
		public float pitch = 1;
		public bool loop;
		public bool ignoreListenerPause;
		public float minDistance = 1;
		public float maxDistance = 500;
		public float spread;
		public AudioRolloffMode rolloffMode;

		public bool isPlaying { get; private set; }

		public void Play() { isPlaying = clip != null; }
		public void Stop() { isPlaying = false; }
		public void Pause() { isPlaying = false; }

		/// <summary>A one-shot leaves no state behind: there is no sound output.</summary>
		public void PlayOneShot( AudioClip oneShot ) { }

		/// <summary>A temporary object plays the clip and is destroyed after its length.</summary>
		public static void PlayClipAtPoint( AudioClip oneShot, Vector3 position )
		{
			GameObject go = new GameObject( "One shot audio" );
			go.transform.position = position;
			AudioSource source = go.AddComponent<AudioSource>();
			source.clip = oneShot;
			source.Play();
			Object.Destroy( go, oneShot != null ? oneShot.length : 0 );
		}
	}

	public class ParticleSystem : Component
	{
		public float playbackSpeed = 1;

		public bool isPlaying { get; private set; }
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
		public void Pause() { isPlaying = false; }
		public void Clear() { }
	}

	public class TrailRenderer : Component
	{
		public float time = 5;
	}
}
