/*
 * Drives each menu scene from the main menu with cursor keys, ENTER, ESC, clicks on named buttons
 * and messages sent to named objects. Each test then checks labels by object name, the level the
 * loading hook logged last, and the files the game saves in the test's own data folder. Setting
 * and Scores read those files with their own binary readers, so the layout they assume is pinned
 * down as well. Several tests call Start or StartPastSplash again partway through to begin a fresh
 * engine over the same statics and data folder.
 */
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// The menu scenes as play/ builds them, driven through the start's
/// loop with typed commands.
/// </summary>
public class MenuTests : GameTest
{
	/// <summary>
	/// A start as a player makes one, past the splash (a key once its first second is over).
	/// A second call in one test is a new start of the engine (objects, time, input, listener
	/// volume), not of the game's statics: the game's instances left in them are destroyed objects,
	/// which compare equal to null, so the new scene's GameManager and AudioUtility take over as on a
	/// fresh start, and QUALANOR_Stats reloads its statics from the data folder.
	/// </summary>
	void StartPastSplash()
	{
		// Waits 1.1 seconds, because a key pressed within the splash's first second does not hide
		// it.
		Start();
		Run( "wait 1.1", "space" );
	}

	/// <summary>Moves that way, once a frame with a pause between, so each push counts.</summary>
	void Move( string way, int times )
	{
		for ( int i = 0; i < times; ++i )
		{
			// The 0.1-second wait between pushes keeps two pushes from landing in one frame.
			Run( way, "wait 0.1" );
		}
	}

	int Setting( string name )
	{
		// settings.dat is an int version, which must be 1, followed by (length-prefixed string
		// key, int value) pairs up to the end of the file.
		using ( BinaryReader r = new BinaryReader( File.OpenRead( Path.Combine( DataDir, "settings.dat" ) ) ) )
		{
			Assert.Equal( 1, r.ReadInt32() );
			while ( r.BaseStream.Position < r.BaseStream.Length )
			{
				string key = r.ReadString();
				int value = r.ReadInt32();
				if ( key == name )
				{
					return value;
				}
			}
		}
		// -1 means the key was not in the file. The first pair with that key wins.
		return -1;
	}

	/// <summary>The high-score file's twenty (score, name) slots, with or without its prefix.</summary>
	List<KeyValuePair<int, string>> Scores()
	{
		List<KeyValuePair<int, string>> scores = new List<KeyValuePair<int, string>>();
		using ( BinaryReader r = new BinaryReader( File.OpenRead( Path.Combine( DataDir, "highscores.dat" ) ) ) )
		{
			// If the first int is not the version 1, the reader rewinds and reads from the start
			// as slot data.
			if ( r.ReadInt32() != 1 )
			{
				r.BaseStream.Position = 0;
			}
			while ( r.BaseStream.Position < r.BaseStream.Length )
			{
				int score = r.ReadInt32();
				scores.Add( new KeyValuePair<int, string>( score, r.ReadString() ) );
			}
		}
		// Slots 0 to 9 are the classic table and 10 to 19 the sharpened one, each stored lowest
		// first. For example, the defaults have 100000 at slot 9 and 10000 at slot 10.
		Assert.Equal( 20, scores.Count );
		return scores;
	}

	[Fact]
	public void SplashHidesOnAKeyAfterItsFirstSecondOrItsTimerAndNotOnALaterVisit()
	{
		Start();
		// ENTER at half a second is within the first second, so the main menu has loaded but the
		// splash stays and no options exist yet.
		Run( "wait 0.5", "enter" );
		Assert.Equal( "QUALANOR_MainMenu", LastLevel() );
		Assert.NotNull( Find( "splash" ) );
		Assert.Null( Find( "optionObjects0" ) );
		Run( "wait 0.6", "space" );
		Assert.Null( Find( "splash" ) );
		Assert.Equal( "START", Text( "optionObjects0" ) );
		Assert.NotNull( Find( "cursor" ) );

		// A later visit: how to play, then esc back.
		Move( "down", 1 );
		// Down once picks HOW TO PLAY. ESC brings the main menu back without its splash.
		Run( "enter", "wait 0.5", "esc", "wait 0.1" );
		Assert.Equal( "QUALANOR_MainMenu", LastLevel() );
		Assert.Null( Find( "splash" ) );
		Assert.Equal( "START", Text( "optionObjects0" ) );

		// A new start, no key: the timer hides it after four seconds.
		Start();
		// With no key, the splash is still there at 3.8 seconds and gone by 4.1, so its timer runs
		// out in between.
		Run( "wait 3.8" );
		Assert.NotNull( Find( "splash" ) );
		Run( "wait 0.3" );
		Assert.Null( Find( "splash" ) );
		// Five options, 0 to 4, with EXIT last.
		Assert.Equal( "EXIT", Text( "optionObjects4" ) );
	}

	[Fact]
	public void MainMenuWrapsPicksEachChoiceQuitsAndSteersTheTitleGuy()
	{
		StartPastSplash();
		Transform guy = Find( "thisGuy" ).transform;
		Vector3 before = guy.forward;
		Run( "right", "right", "right", "right" );
		// Right and left steer the title guy on the main menu, and the cross product's y gives the
		// turn's sense: positive means clockwise, negative anticlockwise.
		Assert.True( Vector3.Cross( before, guy.forward ).y > 0 );
		before = guy.forward;
		Run( "left", "left", "left", "left" );
		Assert.True( Vector3.Cross( before, guy.forward ).y < 0 );

		// Up from START (option 0) wraps to EXIT (option 4), and down wraps back. The cursor sits
		// exactly on the chosen option.
		Run( "wait 0.1", "up" );
		Assert.Equal( Find( "optionObjects4" ).transform.position, Find( "cursor" ).transform.position );
		Run( "wait 0.1", "down" );
		Assert.Equal( Find( "optionObjects0" ).transform.position, Find( "cursor" ).transform.position );

		string[] scenes = { "QUALANOR_GameModeMenu", "QUALANOR_HowToPlay", "QUALANOR_HighScores", "QUALANOR_Options" };
		// Option k is reached by k downs from START: 0 is the mode menu, 1 how to play, 2 high
		// scores, 3 options. Each start is fresh, so the cursor begins at option 0.
		for ( int choice = 0; choice < scenes.Length; ++choice )
		{
			StartPastSplash();
			Move( "down", choice );
			Run( "enter", "wait 0.1" );
			Assert.Equal( scenes[choice], LastLevel() );
		}

		StartPastSplash();
		// One up wraps to EXIT, and ENTER there, like ESC anywhere on the menu, asks the loop to
		// quit.
		Move( "up", 1 );
		Assert.False( PlayerLoop.QuitRequested );
		Run( "enter" );
		Assert.True( PlayerLoop.QuitRequested );

		StartPastSplash();
		Run( "esc" );
		Assert.True( PlayerLoop.QuitRequested );
	}

	[Fact]
	public void MuteIsSavedAndRestoredOnTheNextStart()
	{
		StartPastSplash();
		Assert.Equal( "MUTE: OFF", Text( "muteButton" ) );
		Run( "click muteButton" );
		Assert.Equal( "MUTE: ON", Text( "muteButton" ) );
		Assert.Equal( 0f, AudioListener.volume );
		// The toggle is saved at once as Mute = 1.
		Assert.Equal( 1, Setting( "Mute" ) );

		Start();
		// The fresh start resets the listener volume to 1. The saved mute is applied again only
		// once the main menu shows after the splash.
		Assert.Equal( 1f, AudioListener.volume );
		Run( "wait 1.1", "space" );
		Assert.Equal( "MUTE: ON", Text( "muteButton" ) );
		Assert.Equal( 0f, AudioListener.volume );

		Run( "click muteButton" );
		Assert.Equal( "MUTE: OFF", Text( "muteButton" ) );
		Assert.Equal( 1f, AudioListener.volume );
		Assert.Equal( 0, Setting( "Mute" ) );
	}

	[Fact]
	public void ModeMenuPagesAndStartsTheShownModeThroughTheLoadingScene()
	{
		StartPastSplash();
		Run( "enter", "wait 0.5" );
		Assert.Equal( "CLASSIC", Text( "selectionObjects0" ) );
		// Down from CLASSIC picks the mode menu's back option, which returns to the main menu.
		Move( "down", 1 );
		Run( "enter", "wait 0.1" );
		Assert.Equal( "QUALANOR_MainMenu", LastLevel() );

		Run( "enter", "wait 0.5", "right" );
		// One mode shows at a time: SHARPENED appears on page 1 as CLASSIC's object goes, and a
		// further right wraps back to CLASSIC.
		Assert.Equal( "SHARPENED", Text( "selectionObjects1" ) );
		Assert.Null( Find( "selectionObjects0" ) );
		Run( "wait 0.1", "right" );
		Assert.Equal( "CLASSIC", Text( "selectionObjects0" ) );
		Run( "wait 0.1", "left", "wait 0.1", "enter", "wait 0.03" );
		// Starting a mode goes through the loading scene, so the last two logged levels are
		// Loading, then the mode's scene.
		Assert.EndsWith( "level QUALANOR_Loading\nlevel QUALANOR_GameplaySuper\n", Output.Replace( "\r", "" ) );
	}

	[Fact]
	public void LoadingSceneLoadsTheLevelThatLoadLevelStored()
	{
		StartPastSplash();
		Move( "down", 2 );
		// HIGH SCORES is option 2. Right after ENTER the loading scene is up, with the target held
		// in levelToLoad, and the next frame loads it.
		Run( "enter" );
		Assert.Equal( "QUALANOR_Loading", LastLevel() );
		Assert.NotNull( Find( "loadingScreen" ) );
		Assert.Equal( "QUALANOR_HighScores", GameManager.instance.levelToLoad );
		Run( "wait 0.03" );
		Assert.Equal( "QUALANOR_HighScores", LastLevel() );
	}

	[Fact]
	public void HowToPlayPagesThroughEachListBacksOutAndExits()
	{
		StartPastSplash();
		Move( "down", 1 );
		Run( "enter", "wait 0.5" );
		Move( "down", 1 );
		Run( "enter", "wait 0.1" );
		// Option 1 of how to play opens the power-up list: its four options are gone and page 0
		// shows.
		Assert.Null( Find( "optionObjects3" ) );
		Assert.Equal( "RED: RAGE", Text( "selectionObjects0" ) );
		Move( "right", 1 );
		Assert.Equal( "ORANGE: UNLIMITED DASH", Text( "selectionObjects1" ) );
		// Seven pages, 0 to 6, wrap: two lefts from page 1 go 1 → 0 → 6.
		Move( "left", 2 );
		Assert.Equal( "BLACK AND WHITE: YIN YANG", Text( "selectionObjects6" ) );

		// Back (the page's one option), then the same page again from its first sub-page.
		Run( "enter", "wait 0.1" );
		Assert.Equal( "EXIT", Text( "optionObjects3" ) );
		Run( "enter", "wait 0.1" );
		Assert.Equal( "RED: RAGE", Text( "selectionObjects0" ) );
		Run( "esc", "wait 0.1" );
		Assert.Equal( "EXIT", Text( "optionObjects3" ) );

		Move( "down", 1 );
		Run( "enter", "wait 0.1" );
		// Option 2's list starts with "KNIFE THAT GUY".
		Assert.Equal( "KNIFE THAT GUY", Text( "selectionObjects0" ) );
		Run( "esc", "wait 0.1" );
		Move( "down", 1 );
		Run( "enter", "wait 0.1" );
		// After ESC the cursor is still on option 2, so one down reaches EXIT (option 3), which
		// returns to the main menu.
		Assert.Equal( "QUALANOR_MainMenu", LastLevel() );

		Move( "down", 1 );
		Run( "enter", "wait 0.5", "esc", "wait 0.1" );
		Assert.Equal( "QUALANOR_MainMenu", LastLevel() );
	}

	[Fact]
	public void OptionsSaveTheControlSchemeAndMuteAndShowCreditsWithTheirMusic()
	{
		StartPastSplash();
		// Two ups from START wrap 0 → 4 → 3, which is OPTIONS.
		Move( "up", 2 );
		Run( "enter", "wait 0.5" );
		Assert.Equal( "CLASSIC", Text( "selectionObjects0" ) );
		Assert.Null( Find( "credits" ) );
		Assert.Null( Find( "returnButton" ) );

		// The message's argument is the scheme number. Scheme 1 shows "JOYSTICK LEFT" on page 1
		// and is saved as Controls = 1. Scheme 2 moves the display off page 1 and saves 2.
		Run( "send optionsMenu ControlsButtonPressed 1" );
		Assert.Equal( "JOYSTICK LEFT", Text( "selectionObjects1" ) );
		Assert.Equal( 1, Setting( "Controls" ) );
		Run( "send optionsMenu ControlsButtonPressed 2" );
		Assert.Null( Find( "selectionObjects1" ) );
		Assert.Equal( 2, Setting( "Controls" ) );

		Run( "click muteButton" );
		Assert.Equal( "MUTE: ON", Text( "muteButton" ) );
		Assert.Equal( 1, Setting( "Mute" ) );

		AudioSource music = GameManager.instance.audio;
		Run( "click changeMusicButton" );
		Assert.Equal( "themeMusic", music.clip.name );
		Assert.True( music.isPlaying );

		// Credits replace the options page and play their own music in place of the game's. ENTER
		// closes them and switches the two back.
		Run( "click creditsButton" );
		AudioSource creditsMusic = Find( "credits" ).GetComponent<AudioSource>();
		Assert.Null( Find( "options" ) );
		Assert.True( creditsMusic.isPlaying );
		Assert.False( music.isPlaying );
		Run( "wait 0.1", "enter" );
		Assert.Null( Find( "credits" ) );
		Assert.NotNull( Find( "muteButton" ) );
		Assert.False( creditsMusic.isPlaying );
		Assert.True( music.isPlaying );

		Run( "click creditsButton", "click returnButton", "wait 0.1" );
		Assert.Equal( "QUALANOR_MainMenu", LastLevel() );
		Move( "up", 2 );
		Run( "enter", "wait 0.5" );
		// Re-entering options shows the saved scheme 2 on its page ("JOYSTICK RIGHT") and the
		// saved mute.
		Assert.Equal( "JOYSTICK RIGHT", Text( "selectionObjects2" ) );
		Assert.Equal( "MUTE: ON", Text( "muteButton" ) );
	}

	[Fact]
	public void HighScoresWriteTheDefaultsTakeANameForARankingScoreAndPlayTheSameModeAgain()
	{
		StartPastSplash();
		// Set before entering the high-score scene, in the same shape the end screen leaves it, so
		// the scene takes 55000 as a classic score to rank.
		GameManager.instance.transferData = new object[] { "HighScore", 55000, "CLASSIC" };
		Move( "down", 2 );
		Run( "enter", "wait 0.5" );
		// Entering the scene writes the default tables to highscores.dat before any name is typed.
		Assert.Equal( 100000, Scores()[9].Key );
		Assert.Equal( "THIS GUY", Scores()[9].Value );
		Assert.Equal( 10000, Scores()[10].Key );
		Assert.Equal( "NEW   HIGH   SCORE!", Text( "titleLabel" ) );
		Assert.Equal( "55000", Text( "scoreLabels4" ) );
		// 55000 ranks at slot 4, whose label shows it. Slot 5's object is absent while a name is
		// being typed.
		Assert.Null( Find( "scoreObjects5" ) );

		Run( "type voldemort" );
		// The typed name is stored and shown as "YOUKNOWWHO". Once it is entered the title returns
		// to the mode name and the full table shows.
		Assert.Equal( "YOUKNOWWHO", Text( "nameLabels4" ) );
		Assert.Equal( "CLASSIC", Text( "titleLabel" ) );
		Assert.Equal( "100000", Text( "scoreLabels9" ) );
		Assert.Equal( new KeyValuePair<int, string>( 55000, "YOUKNOWWHO" ), Scores()[4] );
		Assert.Equal( new KeyValuePair<int, string>( 50000, "RICH GUY" ), Scores()[3] );
		Assert.Equal( new KeyValuePair<int, string>( 20000, "SAD GUY" ), Scores()[0] );

		// Main menu, then a sharpened score with an empty name; the saved table is loaded.
		Run( "wait 0.1", "enter", "wait 0.5" );
		Assert.Equal( "QUALANOR_MainMenu", LastLevel() );
		GameManager.instance.transferData = new object[] { "HighScore", 200000, "SHARPENED" };
		Move( "down", 2 );
		// An empty name is saved as "NOBODY". 200000 takes the top of the sharpened table (slot
		// 19) and leaves the classic entries where they were.
		Run( "enter", "wait 0.5", "type " );
		Assert.Equal( new KeyValuePair<int, string>( 200000, "NOBODY" ), Scores()[19] );
		Assert.Equal( new KeyValuePair<int, string>( 20000, "SAD GUY" ), Scores()[10] );
		Assert.Equal( new KeyValuePair<int, string>( 55000, "YOUKNOWWHO" ), Scores()[4] );

		Move( "down", 1 );
		// PLAY AGAIN is option 1 and starts the same mode the score came from, here the sharpened
		// scene.
		Run( "enter", "wait 0.03" );
		Assert.Equal( "QUALANOR_GameplaySuper", LastLevel() );
	}

	[Fact]
	public void StatsAreFoldedInAtAGamesEndSavedLoadedAtStartAndShownInTheStatsMenu()
	{
		Play( false );
		Run( "click thatGuySphere", "wait 0.1" );
		Assert.Equal( 1, QUALANOR_GameplayManager.ThatGuysKnifed );
		int score = Manager.baseScore;
		// Nearly no time is left, so the game ends within the 10-second limit. The end folds this
		// game into the stats and saves them.
		Manager.curTime = 0.1f;
		RunUntil( () => State == QUALANOR_GameplayManager.GameplayState.END, 10 );
		Assert.Equal( 1, QUALANOR_Stats.GamesPlayed );

		// A new start reads them back from the file.
		SetStat( "gamesPlayed", 0 );
		SetStat( "highestScore", 0 );
		StartPastSplash();
		Assert.Equal( 1, QUALANOR_Stats.GamesPlayed );
		Move( "down", 2 );
		Run( "enter", "wait 0.5" );
		Assert.Null( Find( "gamesPlayed" ) );
		// NEXT from the classic table goes to the stats page, which replaces the high-score menu.
		Run( "click nextButton", "wait 0.1" );
		Assert.Null( Find( "highScoreMenu" ) );
		Assert.Equal( "1", Text( "gamesPlayed" ) );
		Assert.Equal( score.ToString(), Text( "highestScore" ) );
		Assert.Equal( "1", Text( "totalThatGuysKnifed" ) );
		Assert.Equal( "1", Text( "dashKill" ) );
		Assert.Equal( "0", Text( "coins" ) );
		// Past the stats page the sharpened table comes, and back goes the other way.
		Run( "click nextButton", "wait 0.1" );
		Assert.Null( Find( "gamesPlayed" ) );
		Assert.Equal( "SHARPENED", Text( "titleLabel" ) );
		// On the sharpened table the labels are numbered by slot, 10 to 19, so scoreLabels0 does
		// not exist.
		Assert.Equal( "10000", Text( "scoreLabels10" ) );
		Assert.Null( Find( "scoreLabels0" ) );
		Run( "click backButton", "wait 0.1" );
		Assert.Equal( "1", Text( "gamesPlayed" ) );
		// BACK goes the other way: sharpened table, stats page, then the classic table.
		Run( "click backButton", "wait 0.1" );
		Assert.Equal( "CLASSIC", Text( "titleLabel" ) );
	}

	static void SetStat( string field, object value )
	{
		// The same private-field write as GameplayTests' SetBest: a wrong name fails with a null
		// GetField result, and the value must match the field's type.
		typeof( QUALANOR_Stats ).GetField( field, BindingFlags.Static | BindingFlags.NonPublic ).SetValue( null, value );
	}
}
