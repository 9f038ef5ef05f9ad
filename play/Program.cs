using System;
using UnityEngine;

/// <summary>
/// The start: registers a builder for each scene, loads the main menu, then runs one frame for each
/// typed command (wait runs several) until the game quits or the input ends.
/// </summary>
public static class Program
{
	public static void Main()
	{
		PlayerLoop.LevelLoading = level => Console.WriteLine( "level " + level );
		Host.Start();
		string line;
		while ( !PlayerLoop.QuitRequested && ( line = Console.ReadLine() ) != null )
		{
			Host.Run( line );
		}
	}
}
