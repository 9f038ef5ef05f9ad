using UnityEngine;

/// <summary>
/// Builds each scene in code, as the scene files did: the objects and field values that the
/// scene's scripts look up, art left blank. Each object is named after the field or array entry
/// it fills, so a typed command can name it. Prefabs sit under an inactive holder, so they never run.
/// </summary>
public static partial class Scenes
{
	public static void Register()
	{
		PlayerLoop.Register( "QUALANOR_MainMenu", MainMenu );
		PlayerLoop.Register( "QUALANOR_GameModeMenu", GameModeMenu );
		PlayerLoop.Register( "QUALANOR_Loading", Loading );
		PlayerLoop.Register( "QUALANOR_HowToPlay", HowToPlay );
		PlayerLoop.Register( "QUALANOR_Options", Options );
		PlayerLoop.Register( "QUALANOR_HighScores", HighScores );
		PlayerLoop.Register( "QUALANOR_Gameplay", Gameplay );
		PlayerLoop.Register( "QUALANOR_GameplaySuper", GameplaySuper );
	}

	static GameObject Obj( string name, GameObject parent )
	{
		GameObject go = new GameObject( name );
		if ( parent != null )
		{
			go.transform.parent = parent.transform;
			// At its parent's origin, as a scene places a new child.
			go.transform.localPosition = Vector3.zero;
		}
		return go;
	}

	static GameObject Obj( string name, GameObject parent, Vector3 localPosition )
	{
		GameObject go = Obj( name, parent );
		go.transform.localPosition = localPosition;
		return go;
	}

	static T Obj<T>( string name, GameObject parent ) where T : Component
	{
		return Obj( name, parent ).AddComponent<T>();
	}

	static UILabel Label( string name, GameObject parent, string text )
	{
		UILabel label = Obj<UILabel>( name, parent );
		label.text = text;
		return label;
	}

	/// <summary>A placeholder clip: a name and a length, no sound.</summary>
	static AudioClip Clip( string name, float length )
	{
		return new AudioClip( name, length );
	}

	static AudioClip Clip( string name )
	{
		return Clip( name, 0.5f );
	}

	/// <summary>The inactive holder that keeps a scene's prefabs from running.</summary>
	static GameObject Prefabs( GameObject parent )
	{
		GameObject holder = Obj( "prefabs", parent );
		holder.SetActive( false );
		return holder;
	}

	static Camera MainCamera( Vector3 position, Vector3 lookAt )
	{
		Camera cam = Obj<Camera>( "mainCamera", null );
		cam.tag = "MainCamera";
		cam.transform.position = position;
		cam.transform.LookAt( lookAt );
		return cam;
	}

	/// <summary>NGUI's camera: orthographic, one world unit a screen pixel.</summary>
	static UICamera UICam()
	{
		Camera cam = Obj<Camera>( "uiCamera", null );
		cam.orthographic = true;
		cam.orthographicSize = Screen.height / 2;
		return cam.gameObject.AddComponent<UICamera>();
	}

	/// <summary>A pressable label whose click sends function to target.</summary>
	static GameObject Button( string name, GameObject parent, string text, GameObject target, string function )
	{
		GameObject go = Label( name, parent, text ).gameObject;
		go.AddComponent<BoxCollider>();
		UIButtonMessage message = go.AddComponent<UIButtonMessage>();
		message.target = target;
		message.functionName = function;
		return go;
	}

	/// <summary>A menu's option labels, named after the array entries they fill.</summary>
	static GameObject[] OptionLabels( string field, GameObject parent, params string[] texts )
	{
		GameObject[] options = new GameObject[texts.Length];
		for ( int i = 0; i < texts.Length; ++i )
		{
			options[i] = Label( field + i, parent, texts[i] ).gameObject;
			options[i].transform.localPosition = new Vector3( 0, -40 * i, 0 );
		}
		return options;
	}
}
