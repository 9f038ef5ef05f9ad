/*
 * Turns one typed line into one frame of player input: key words set axes and key presses on
 * Input, UI words find an active object by name through PlayerLoop.Find and press, release, click
 * or tap it through UICamera, and send calls a method on it by message. Start has to run first, so
 * a scene is loaded before any command reaches it. Run then advances PlayerLoop one frame, wait
 * runs several, and show or an unknown word runs none.
 */
using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Turns typed commands into what the player did for one frame, as the engine's input and NGUI's
/// touches would, then runs that frame.
/// </summary>
public static class Host
{
	/// <summary>Forgets everything, registers the scenes and loads the main menu.</summary>
	public static void Start()
	{
		PlayerLoop.Reset();
		Scenes.Register();
		PlayerLoop.LoadLevel( "QUALANOR_MainMenu" );
	}

	public static void Run( string line )
	{
		string[] words = line.Trim().Split( new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries );
		if ( words.Length == 0 )
		{
			return;
		}
		// Cutting the first word off the trimmed line keeps the inner spacing of the rest, so
		// "type  A  B" types "A  B".
		string rest = line.Trim().Substring( words[0].Length ).Trim();
		switch ( words[0] )
		{
		case "up": Input.SetAxis( "Vertical", 1 ); Input.PressKey( KeyCode.UpArrow, null ); break;
		case "down": Input.SetAxis( "Vertical", -1 ); Input.PressKey( KeyCode.DownArrow, null ); break;
		case "left": Input.SetAxis( "Horizontal", -1 ); Input.PressKey( KeyCode.LeftArrow, null ); break;
		case "right": Input.SetAxis( "Horizontal", 1 ); Input.PressKey( KeyCode.RightArrow, null ); break;
		case "enter": Input.PressKey( KeyCode.Return, "Confirm" ); break;
		case "esc": Input.PressKey( KeyCode.Escape, null ); break;
		case "p": Input.PressKey( KeyCode.P, null ); break;
		case "c": Input.PressKey( KeyCode.C, null ); break;
		case "space": Input.PressKey( KeyCode.Space, null ); break;
		case "press": Input.PressAny(); UICamera.Press( Named( rest ), ScreenPoint( Named( rest ) ) ); break;
		case "release": UICamera.Release( Named( rest ) ); break;
		case "click": Input.PressAny(); UICamera.Click( Named( rest ) ); break;
		case "tap":
			Input.PressAny();
			// The second and third words are x and z on the first floor found, at height 0.
			UICamera.Tap( ( (Component)UnityEngine.Object.FindObjectsOfType( typeof( QUALANOR_Floor ) )[0] ).gameObject, new Vector3( Number( words[1] ), 0, Number( words[2] ) ) );
			break;
		case "touch":
			Input.PressAny();
			// Unlike press, touch takes its screen point from the second and third words rather
			// than projecting the object's position.
			UICamera.Press( Named( words[1] ), new Vector2( Number( words[2] ), Number( words[3] ) ) );
			break;
		case "type": Input.Type( rest + "\n" ); break;
		case "send":
			GameObject target = Named( words[1] );
			if ( target == null )
			{
				break;
			}
			// A fourth word becomes the message's one argument, typed by Value.
			if ( words.Length > 3 )
			{
				target.SendMessage( words[2], Value( words[3] ) );
			}
			else
			{
				target.SendMessage( words[2] );
			}
			break;
		case "wait":
			// Seconds become frames, at least one: if FrameTime were 0.02, "wait 0.5" would run 25
			// frames.
			Frames( Mathf.Max( 1, Mathf.RoundToInt( Number( words[1] ) / PlayerLoop.FrameTime ) ) );
			// Returning here skips the single frame that the other commands run below.
			return;
		case "show": Show(); return;
		default: Console.WriteLine( "unknown command: " + words[0] ); return;
		}
		Frames( 1 );
	}

	public static void Frames( int count )
	{
		// Stops early once the game asks to quit.
		for ( int i = 0; i < count && !PlayerLoop.QuitRequested; ++i )
		{
			PlayerLoop.Frame();
		}
	}

	/// <summary>Each active label of the scene: object name and text.</summary>
	public static void Show()
	{
		foreach ( UILabel label in (UILabel[])UnityEngine.Object.FindObjectsOfType( typeof( UILabel ) ) )
		{
			Console.WriteLine( label.name + ": " + label.text );
		}
	}

	static GameObject Named( string name )
	{
		GameObject go = PlayerLoop.Find( name );
		if ( go == null )
		{
			Console.WriteLine( "no active object named " + name );
		}
		return go;
	}

	static Vector2 ScreenPoint( GameObject go )
	{
		Camera cam = UICamera.mainCamera;
		// Without the object or a UI camera the press lands at the screen origin.
		return go != null && cam != null ? (Vector2)cam.WorldToScreenPoint( go.transform.position ) : Vector2.zero;
	}

	static float Number( string word )
	{
		// Invariant culture reads "1.5" the same whatever the machine's locale.
		return float.Parse( word, CultureInfo.InvariantCulture );
	}

	/// <summary>A whole number, a number, true or false, else the word itself.</summary>
	static object Value( string word )
	{
		int i;
		float f;
		bool b;
		// The order decides the type: "3" stays an int, "3.5" becomes a float, "True" a bool.
		if ( int.TryParse( word, NumberStyles.Integer, CultureInfo.InvariantCulture, out i ) ) return i;
		if ( float.TryParse( word, NumberStyles.Float, CultureInfo.InvariantCulture, out f ) ) return f;
		if ( bool.TryParse( word, out b ) ) return b;
		return word;
	}
}
