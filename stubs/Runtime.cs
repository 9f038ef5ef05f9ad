// Stand-in for the Unity engine's Time, Input, Application, Screen and Debug, written from what the
// game's scripts call. Time advances by whole frames of game time, never by the wall clock; input
// is set by the host for one frame.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Time
	{
		static float scale = 1;
		static float frameDelta;

		public static float timeScale
		{
			get { return scale; }
			set { scale = Mathf.Max( 0, value ); }
		}

		/// <summary>Scaled seconds of this frame (of this physics step inside FixedUpdate).</summary>
		public static float deltaTime { get { return frameDelta; } }
		public static float fixedDeltaTime { get { return frameDelta; } }
		public static float time { get; private set; }
		public static float realtimeSinceStartup { get; private set; }

		internal static void BeginFrame()
		{
			realtimeSinceStartup += PlayerLoop.FrameTime;
			frameDelta = PlayerLoop.FrameTime * scale;
			time += frameDelta;
		}

		internal static void Reset()
		{
			scale = 1;
			frameDelta = 0;
			time = 0;
			realtimeSinceStartup = 0;
		}
	}

	public enum KeyCode
	{
		Return, Escape, Space, C, P, UpArrow, DownArrow, RightArrow, LeftArrow
	}

	/// <summary>What the player did this frame; the host sets it, the frame clears it.</summary>
	public static class Input
	{
		static Dictionary<string, float> axes = new Dictionary<string, float>();
		static HashSet<string> buttons = new HashSet<string>();
		static HashSet<KeyCode> keys = new HashSet<KeyCode>();
		static bool any;

		public static string inputString { get; private set; }

		public static float GetAxis( string axisName ) { return GetAxisRaw( axisName ); }

		public static float GetAxisRaw( string axisName )
		{
			float v;
			return axes.TryGetValue( axisName, out v ) ? v : 0;
		}

		public static bool GetButtonDown( string buttonName ) { return buttons.Contains( buttonName ); }

		public static bool GetKeyDown( KeyCode key ) { return keys.Contains( key ); }

		public static bool anyKey { get { return any; } }

		public static void SetAxis( string axisName, float value )
		{
			axes[axisName] = value;
			any = true;
		}

		/// <summary>A key pressed this frame, with the button it is bound to, if any.</summary>
		public static void PressKey( KeyCode key, string button )
		{
			keys.Add( key );
			if ( button != null )
			{
				buttons.Add( button );
			}
			any = true;
		}

		/// <summary>A touch or mouse button counts as a key, as on the engine's anyKey.</summary>
		public static void PressAny()
		{
			any = true;
		}

		public static void Type( string text )
		{
			inputString += text;
			any = true;
		}

		internal static void Clear()
		{
			axes.Clear();
			buttons.Clear();
			keys.Clear();
			any = false;
			inputString = string.Empty;
		}
	}

	public enum RuntimePlatform
	{
		OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor, LinuxPlayer
	}

	public class AsyncOperation
	{
	}

	public static class Application
	{
		/// <summary>Names the folder for saved data; by default one under the user's home.</summary>
		public const string DataPathVariable = "GAME_DATA_DIR";

		public static int targetFrameRate = -1;

		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }

		public static string persistentDataPath
		{
			get
			{
				string path = Environment.GetEnvironmentVariable( DataPathVariable );
				if ( string.IsNullOrEmpty( path ) )
				{
					path = Path.Combine( Environment.GetFolderPath( Environment.SpecialFolder.UserProfile ), ".local", "share", "qualanor" );
				}
				Directory.CreateDirectory( path );
				return path;
			}
		}

		public static void Quit() { PlayerLoop.RequestQuit(); }

		/// <summary>Loads at the end of the frame.</summary>
		public static void LoadLevel( string name ) { PlayerLoop.RequestLoad( name ); }

		public static AsyncOperation LoadLevelAsync( string name )
		{
			PlayerLoop.RequestLoad( name );
			return new AsyncOperation();
		}
	}

	public static class Screen
	{
		public static int width { get { return 800; } }
		public static int height { get { return 600; } }
	}

	public static class Debug
	{
		public static void Log( object message ) { Console.WriteLine( message ); }
		public static void LogError( object message ) { Console.WriteLine( "Error: " + message ); }
	}
}
