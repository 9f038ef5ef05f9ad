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
}
