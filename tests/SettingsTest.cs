using System;
using System.IO;
using Xunit;

public class SettingsTest : GameTest
{
	/// <summary>A first start finds no settings, saves the defaults, and reads them back as bytes.</summary>
	[Fact]
	public void FirstStartSavesDefaultSettingsAndReadsThemBack()
	{
		Start();
		Run( "wait 0.1" );

		Assert.True( File.Exists( Path.Combine( DataDir, "settings.dat" ) ) );
		Assert.Equal( 0, BitConverter.ToInt32( (byte[])GameManager.SettingsTable["Mute"], 0 ) );
		Assert.Equal( 0, BitConverter.ToInt32( (byte[])GameManager.SettingsTable["Controls"], 0 ) );
		Assert.True( GameManager.LoadSettings() );
	}

	/// <summary>Older files, longer than what is saved now, are written over whole and read back.</summary>
	[Fact]
	public void LongerOlderSettingsAndStatsFilesAreReplacedWhole()
	{
		Directory.CreateDirectory( DataDir );
		byte[] older = new byte[4000];
		for ( int i = 4; i < older.Length; ++i )
		{
			older[i] = 255;
		}
		File.WriteAllBytes( Path.Combine( DataDir, "settings.dat" ), older );
		File.WriteAllBytes( Path.Combine( DataDir, "stats.dat" ), older );
		Start();
		Run( "wait 0.1" );

		Assert.True( GameManager.LoadSettings() );
		Assert.Equal( 0, BitConverter.ToInt32( (byte[])GameManager.SettingsTable["Mute"], 0 ) );
		QUALANOR_Stats.LoadStats();
		Assert.Equal( 0, QUALANOR_Stats.GamesPlayed );
	}
}
