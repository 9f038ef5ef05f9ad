using System;
using System.Collections;
using System.Collections.Generic;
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
