using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

// The game keeps static state, so tests run one at a time.
[assembly: CollectionBehavior( DisableTestParallelization = true )]

/// <summary>
/// Each test gets its own data folder, fresh engine and game statics, and the start's output; it
/// drives the game through play/'s scenes and loop with typed commands. A script exception logged
/// during the test fails it.
/// </summary>
public abstract class GameTest : IDisposable
{
	protected readonly string DataDir = Path.Combine( Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString( "N" ) );
	readonly StringWriter output = new StringWriter();
	readonly TextWriter console = Console.Out;
	static readonly Dictionary<FieldInfo, object> firstValues = new Dictionary<FieldInfo, object>();

	protected GameTest()
	{
		Environment.SetEnvironmentVariable( Application.DataPathVariable, DataDir );
		foreach ( Type type in typeof( GameManager ).Assembly.GetTypes() )
		{
			if ( type.IsGenericTypeDefinition )
			{
				continue;
			}
			// Puts back each static field's first value (its initialiser's, else the default): the
			// runtime runs a type initialiser only once, so the first values are kept from the first
			// test, and a collection among them starts empty again.
			RuntimeHelpers.RunClassConstructor( type.TypeHandle );
			foreach ( FieldInfo field in type.GetFields( BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic ) )
			{
				if ( !field.IsLiteral && !field.IsInitOnly )
				{
					if ( !firstValues.ContainsKey( field ) )
					{
						firstValues[field] = field.GetValue( null );
					}
					object value = firstValues[field];
					field.SetValue( null, value is ICollection && !( value is Array ) ? Activator.CreateInstance( value.GetType() ) : value );
				}
			}
		}
		Console.SetOut( output );
		PlayerLoop.LevelLoading = level => Console.WriteLine( "level " + level );
	}

	/// <summary>Registers the scenes and loads the main menu, as the start does.</summary>
	protected void Start()
	{
		Host.Start();
	}

	protected void Run( params string[] commands )
	{
		foreach ( string command in commands )
		{
			Host.Run( command );
		}
	}

	protected string Output { get { return output.ToString(); } }

	protected GameObject Find( string name )
	{
		return PlayerLoop.Find( name );
	}

	protected string Text( string name )
	{
		return Find( name ).GetComponent<UILabel>().text;
	}

	protected static QUALANOR_GameplayManager Manager { get { return QUALANOR_GameplayManager.instance; } }
	protected static QUALANOR_ThisGuy ThisGuy { get { return QUALANOR_GameplayManager.ThisGuy; } }
	protected static QUALANOR_GameplayManager.GameplayState State { get { return QUALANOR_GameplayManager.GetGameplayState; } }

	/// <summary>
	/// From the main menu's START: the mode menu, one page right for Sharpened, its scene. Returns
	/// with the scene built (through the loading scene) and its first frame not yet run.
	/// </summary>
	protected void EnterMode( bool sharpened )
	{
		Run( "enter", "wait 0.5" );
		if ( sharpened )
		{
			Run( "right", "wait 0.1" );
		}
		Run( "enter", "wait 0.03" );
		Assert.Equal( sharpened ? "QUALANOR_GameplaySuper" : "QUALANOR_Gameplay", LastLevel() );
	}

	/// <summary>As a player: past the splash, start, Classic, up to its scene's first frame.</summary>
	protected void PlayClassic()
	{
		Start();
		Run( "wait 1.1", "space" );
		EnterMode( false );
	}

	/// <summary>As a player: past the splash, into the mode, past its five-second countdown.</summary>
	protected void Play( bool sharpened )
	{
		Start();
		Run( "wait 1.1", "space" );
		EnterMode( sharpened );
		Run( "wait 5.1" );
		Assert.Equal( QUALANOR_GameplayManager.GameplayState.MAIN, State );
	}

	/// <summary>Puts the guy on this guy's path, that far ahead.</summary>
	protected static void PutAhead( QUALANOR_OtherGuy guy, float distance )
	{
		guy.transform.position = ThisGuy.transform.position + ThisGuy.transform.forward * distance;
	}

	/// <summary>A live, fully spawned guy that is not that guy.</summary>
	protected static QUALANOR_OtherGuy WrongGuy( QUALANOR_OtherGuy not )
	{
		foreach ( QUALANOR_OtherGuy guy in (QUALANOR_OtherGuy[])UnityEngine.Object.FindObjectsOfType( typeof( QUALANOR_OtherGuy ) ) )
		{
			if ( guy.Alive && !guy.IsThatGuy && guy != not && guy.canBeThatGuy && guy.gameObject.layer == LayerMask.NameToLayer( "Enemy" ) )
			{
				return guy;
			}
		}
		throw new InvalidOperationException( "no wrong guy" );
	}

	/// <summary>A touch on the floor under that point.</summary>
	protected void Tap( Vector3 at )
	{
		Run( string.Format( CultureInfo.InvariantCulture, "tap {0} {1}", at.x, at.z ) );
	}

	protected void RunUntil( Func<bool> done, float maxSeconds )
	{
		for ( float t = 0; t < maxSeconds && !done(); t += 0.1f )
		{
			Run( "wait 0.1" );
		}
		Assert.True( done() );
	}

	protected string LastLevel()
	{
		string[] lines = Output.Replace( "\r", "" ).TrimEnd( '\n' ).Split( '\n' );
		for ( int i = lines.Length - 1; i >= 0; --i )
		{
			if ( lines[i].StartsWith( "level " ) )
			{
				return lines[i].Substring( 6 );
			}
		}
		return null;
	}

	public void Dispose()
	{
		Console.SetOut( console );
		try
		{
			Directory.Delete( DataDir, true );
		}
		catch ( IOException )
		{
		}
		Assert.DoesNotContain( "Exception in", Output );
	}
}
