/*
 * Drives whole game scenes to check swarms, the challenger duel, Sharpened mode's scaling, the
 * on-screen stick, music crossfades and the scene helpers. Each test starts a game with Play or
 * the menu steps. It then moves guys or cuts a timer short with the small helpers here and asserts
 * on the manager's state after Run has stepped frames. BringTheChallenger is built on repeated
 * NextSwarm calls. KnifeThatGuy needs a live that guy and this guy in play.
 */
using System;
using System.Globalization;
using UnityEngine;
using Xunit;

/// <summary>
/// Swarms and the challenger, Sharpened mode, the
/// joystick, music and the scene helpers, on the scenes play/ builds, reached from the main menu
/// and driven through the start's loop. Timers and fields are set only to reach a case sooner
/// (a swarm's clock, the score before a kill); what follows runs through the game's own frames.
/// </summary>
public class ModeTests : GameTest
{
	/// <summary>
	/// Both are read again on each access, so after a new game they give that game's challenger and
	/// swarm.
	/// </summary>
	static QUALANOR_ThisGuyImposter Challenger { get { return Manager.imposter; } }
	static QUALANOR_OtherGuy.GuyType Swarm { get { return QUALANOR_GameplayManager.CurSwarm; } }

	/// <summary>Picks a control scheme in the options scene and returns to the main menu.</summary>
	void SaveControls( int scheme )
	{
		Start();
		// The key steps lead from the title into the options scene.
		Run( "wait 1.1", "space", "up", "wait 0.1", "up", "wait 0.1", "enter", "wait 0.5" );
		// The scheme number goes straight to the options menu's ControlsButtonPressed handler, and
		// the two clicks lead back to the main menu. The assert checks that the main menu was
		// reached, so a later EnterMode starts from there.
		Run( "send optionsMenu ControlsButtonPressed " + scheme, "click creditsButton", "click returnButton", "wait 0.1" );
		Assert.Equal( "QUALANOR_MainMenu", LastLevel() );
	}

	/// <summary>
	/// Counts the objects of type T returned by FindObjectsOfType that the predicate accepts; g
	/// =&gt; true gives a plain count.
	/// </summary>
	static int Count<T>( Func<T, bool> which ) where T : UnityEngine.Object
	{
		int n = 0;
		foreach ( T t in (T[])UnityEngine.Object.FindObjectsOfType( typeof( T ) ) )
		{
			n += which( t ) ? 1 : 0;
		}
		return n;
	}

	/// <summary>
	/// Counts every QUALANOR_OtherGuy found, without looking at Alive.
	/// </summary>
	static int Crowd { get { return Count<QUALANOR_OtherGuy>( g => true ); } }

	static void Ahead( Component guy, float distance )
	{
		// Puts the guy distance units along this guy's facing, so at 1.5 he stands in this guy's
		// path for the next frames.
		guy.transform.position = ThisGuy.transform.position + ThisGuy.transform.forward * distance;
	}

	/// <summary>Runs this guy into that guy: a knife, with its points, time and mode rules.</summary>
	void KnifeThatGuy()
	{
		// The count before the knife, so the assert shows exactly one landed within 0.2 seconds.
		// The further 0.3 seconds makes 0.5 in all, which the Sharpened test takes off the swarm
		// clock.
		int knifed = QUALANOR_GameplayManager.ThatGuysKnifed;
		Ahead( QUALANOR_GameplayManager.ThatGuy, 1.5f );
		Run( "wait 0.2" );
		Assert.Equal( knifed + 1, QUALANOR_GameplayManager.ThatGuysKnifed );
		Run( "wait 0.3" );
	}

	/// <summary>The swarm clock runs out with room in the crowd: the next swarm (or its end) comes.</summary>
	void NextSwarm()
	{
		// Raises the limit, never lowers it, to leave at least swarmThreshold free places above
		// the present crowd. For example, with a crowd of 9, a threshold of 3 and a limit of 10,
		// the limit becomes 12.
		Manager.curGuysLimit = Mathf.Max( Manager.curGuysLimit, Crowd + Manager.mode.swarmThreshold );
		// A clock of 0.01 runs out within the 0.03-second wait, so each call moves the swarm
		// sequence on by its next step.
		QUALANOR_GameplayManager.SwarmTimer = 0.01f;
		Run( "wait 0.03" );
	}

	/// <summary>Swarms until the challenger's, which he spawns into for a second.</summary>
	void BringTheChallenger()
	{
		// Stops after twelve steps at most, or as soon as the challenger's object is active. The
		// asserts below fail if he never came.
		for ( int i = 0; i < 12 && !Challenger.gameObject.activeSelf; ++i )
		{
			NextSwarm();
		}
		Assert.Equal( QUALANOR_OtherGuy.GuyType.IMPOSTER, Swarm );
		Assert.Equal( "A CHALLENGER APPEARS!", Text( "CHALLENGER_APPEARS" ) );
		// After 1.1 seconds his spawn-in is over and his object is on the Enemy layer.
		Run( "wait 1.1" );
		Assert.Equal( LayerMask.NameToLayer( "Enemy" ), Challenger.gameObject.layer );
	}

	// ---- Swarms and the challenger ----

	[Fact]
	public void SwarmsOfOneKindComeAndGoThenTheChallengerHuntsThatGuyAndThisGuyKnifesHim()
	{
		Play( false );
		// Eight seconds passes the game's start before any swarm is forced.
		Run( "wait 8" );
		// Six free places, more than the threshold of three, so the SAD swarm can start and keep
		// spawning.
		Manager.curGuysLimit = Crowd + 6;
		NextSwarm();
		Assert.Contains( "SAD swarm started", Output );
		int sad = Count<QUALANOR_SadGuy>( g => g.Alive );
		// Four seconds of the swarm must add at least three live sad guys.
		Run( "wait 4" );
		Assert.True( Count<QUALANOR_SadGuy>( g => g.Alive ) >= sad + 3 );
		NextSwarm();
		Assert.Contains( "SAD swarm ended", Output );
		// Between swarms the clock is set to a gap of about 15 to 25 seconds.
		Assert.InRange( QUALANOR_GameplayManager.SwarmTimer, 14.9f, 25 );

		// Each step here moves the sequence on: ANGRY starts, ANGRY ends, then BringTheChallenger
		// steps on to his swarm.
		NextSwarm();
		Assert.Contains( "ANGRY swarm started", Output );
		NextSwarm();
		BringTheChallenger();
		// He hunts that guy, and his own clock is already falling.
		Assert.Same( QUALANOR_GameplayManager.ThatGuy.transform, Challenger.Target );
		Assert.True( Challenger.curTime < Challenger.maxTime );

		int score = Manager.baseScore;
		int limit = Manager.curGuysLimit;
		// Put in this guy's path, he is knifed within ten frames of 0.03 seconds. The kill gives
		// 1000 points and ten more places in the crowd, and it leaves one challenger's knife on
		// the field.
		Ahead( Challenger, 1.5f );
		for ( int i = 0; i < 10 && Challenger.Alive; ++i )
		{
			Run( "wait 0.03" );
		}
		Assert.False( Challenger.Alive );
		Assert.Equal( score + 1000, Manager.baseScore );
		Assert.Equal( limit + 10, Manager.curGuysLimit );
		Assert.Equal( 1, Count<QUALANOR_ImposterKnife>( k => true ) );
	}

	[Fact]
	public void ASwarmWaitsForRoomInTheCrowdThenItsGuysComeFromTheSwarmPointTowardThisGuy()
	{
		Play( false );
		// Up to ten seconds of normal spawning fills the crowd to its limit.
		for ( int i = 0; i < 100 && Crowd < Manager.curGuysLimit; ++i )
		{
			Run( "wait 0.1" );
		}
		Assert.Equal( Manager.curGuysLimit, Crowd );
		// With no room, the swarm clock runs out but the swarm stays OTHER. The clock goes below
		// zero instead of being reset.
		QUALANOR_GameplayManager.SwarmTimer = 0.01f;
		Run( "wait 1" );
		Assert.Equal( QUALANOR_OtherGuy.GuyType.OTHER, Swarm );
		Assert.True( QUALANOR_GameplayManager.SwarmTimer < 0 );

		// Three free places (the threshold): the swarm starts, and fills them with its own kind.
		Manager.curGuysLimit += 3;
		Run( "wait 0.03" );
		Assert.Equal( QUALANOR_OtherGuy.GuyType.SAD, Swarm );
		// Each sad guy is checked on the first frame he is found, over 140 frames of 0.03 seconds,
		// about 4.2 seconds.
		Vector3 point = Manager.swarmPoint.transform.position;
		System.Collections.Generic.List<QUALANOR_SadGuy> seen = new System.Collections.Generic.List<QUALANOR_SadGuy>(
			(QUALANOR_SadGuy[])UnityEngine.Object.FindObjectsOfType( typeof( QUALANOR_SadGuy ) ) );
		for ( int frame = 0; frame < 140; ++frame )
		{
			Run( "wait 0.03" );
			foreach ( QUALANOR_SadGuy guy in (QUALANOR_SadGuy[])UnityEngine.Object.FindObjectsOfType( typeof( QUALANOR_SadGuy ) ) )
			{
				if ( !seen.Contains( guy ) )
				{
					seen.Add( guy );
					// Facing where this guy will be when he gets there at his top speed.
					Vector3 toHero = ThisGuy.transform.position - guy.transform.position;
					// The lead time is the gap over the guy's top speed. For example, 10 units at
					// maxSpeed 5 is 2 seconds, so twice this guy's velocity is added.
					toHero += ThisGuy.rigidbody.velocity * toHero.magnitude / guy.maxSpeed;
					// He must be within 4.5 units of the swarm point and within about 11 degrees
					// of the led direction, since cos 11.5° ≈ 0.98.
					Assert.InRange( ( guy.transform.position - point ).magnitude, 0, 4.5f );
					Assert.True( Vector3.Dot( guy.transform.forward, toHero.normalized ) > 0.98f );
				}
			}
		}
		// By the end the crowd is back at its limit, with at least three of the new places taken
		// by sad guys.
		Assert.Equal( Manager.curGuysLimit, Crowd );
		Assert.True( Count<QUALANOR_SadGuy>( g => true ) >= 3 );
	}

	[Fact]
	public void TheChallengerStealsThatGuyLivesOnHisKillsAndThisGuyWinsWhenHisTimeRunsOut()
	{
		Play( false );
		BringTheChallenger();
		// The swarm clock as the duel begins, compared below to show that it stands still while he
		// lives.
		float clock = QUALANOR_GameplayManager.SwarmTimer;
		QUALANOR_OtherGuy thatGuy = QUALANOR_GameplayManager.ThatGuy;
		int limit = Manager.curGuysLimit;
		// That guy, put 1.5 units in front of the challenger, is killed by him within 0.2 seconds.
		thatGuy.transform.position = Challenger.transform.position + Challenger.transform.forward * 1.5f;
		Run( "wait 0.2" );
		Assert.False( thatGuy.Alive );
		Assert.Equal( "STOLEN!", Text( "IMPOSTER_KILL" ) );
		// After the steal the challenger's clock reads 9.7 to 10 seconds, and this guy's knife
		// count stays at 0.
		Assert.InRange( Challenger.curTime, 9.7f, 10 );
		Assert.Equal( 0, QUALANOR_GameplayManager.ThatGuysKnifed );
		// A new that guy takes the old one's place, and the challenger targets him at once.
		Assert.Same( QUALANOR_GameplayManager.ThatGuy.transform, Challenger.Target );
		Assert.NotSame( thatGuy, QUALANOR_GameplayManager.ThatGuy );

		// The swarm clock waits for the duel; his own clock runs out, and this guy wins.
		int score = Manager.baseScore;
		Challenger.curTime = 0.1f;
		// Far off at z 60, no one reaches him before his last 0.1 seconds run out.
		Challenger.transform.position = new Vector3( 0, 0, 60 );
		Run( "wait 0.2" );
		// Through the duel's end the swarm clock has not moved. It only falls again after his
		// object is put away, within 3 seconds.
		Assert.Equal( clock, QUALANOR_GameplayManager.SwarmTimer );
		Assert.False( Challenger.Alive );
		Assert.Equal( "THIS GUY WINS!", Text( "THIS_GUY_WINS" ) );
		Assert.Equal( score + 1000, Manager.baseScore );
		Assert.Equal( limit + 10, Manager.curGuysLimit );
		Run( "wait 3" );
		Assert.False( Challenger.gameObject.activeSelf );
		Assert.True( QUALANOR_GameplayManager.SwarmTimer < clock );
	}

	[Fact]
	public void TimeRunningOutWhileTheChallengerLivesShowsChallengerWinsButNotOnceHeIsDead()
	{
		Play( false );
		BringTheChallenger();
		// The game clock runs out first while he lives. The game enters END_COUNTDOWN and he turns
		// on this guy.
		Manager.curTime = 0.05f;
		Run( "wait 0.1" );
		Assert.Equal( QUALANOR_GameplayManager.GameplayState.END_COUNTDOWN, QUALANOR_GameplayManager.GetGameplayState );
		Assert.Equal( "CHALLENGER WINS!", Text( "CHALLENGER_WINS" ) );
		Assert.Same( ThisGuy.transform, Challenger.Target );
		Run( "wait 3" );
		// He is still alive three seconds on, so the game's end does not kill him.
		Assert.True( Challenger.Alive );

		// A second game from the title, in classic mode; 5.1 seconds passes its start.
		Start();
		Run( "wait 1.1", "space" );
		EnterMode( false );
		Run( "wait 5.1" );
		BringTheChallenger();
		// Here his clock runs out first, so he is dead when the game's clock ends and no
		// CHALLENGER_WINS label is made.
		Challenger.curTime = 0.01f;
		Run( "wait 0.1" );
		Manager.curTime = 0.05f;
		Run( "wait 0.1" );
		Assert.Equal( QUALANOR_GameplayManager.GameplayState.END_COUNTDOWN, QUALANOR_GameplayManager.GetGameplayState );
		Assert.Null( Find( "CHALLENGER_WINS" ) );
	}

	// ---- Sharpened ----

	[Fact]
	public void SharpenedGainsSpeedByThresholdTurnsAsFastAsItRunsAndRaisesTheLimitOnScores()
	{
		Play( true );
		// The cast fails unless Play(true) set up the Sharpened mode.
		QUALANOR_GameModeSuper mode = (QUALANOR_GameModeSuper)Manager.mode;
		Assert.Equal( "SHARPENED", mode.modeName );
		float clock = QUALANOR_GameplayManager.SwarmTimer;
		KnifeThatGuy();
		// The turn rates asserted here and below follow a factor of (maxSpeed − 10) / 10: 0.085 at
		// 10.85, 0.535 at 15.35 and 1 at 20. So maxRotation is 130.2 and rotationAccelRate is
		// 140.4 now.
		Assert.Equal( 10.85f, ThisGuy.maxSpeed, 3 );
		Assert.Equal( 120 + 120 * 0.085f, ThisGuy.maxRotation, 2 );
		Assert.Equal( 120 + 240 * 0.085f, ThisGuy.rotationAccelRate, 2 );
		// Ten places after the first knife. The swarm clock then sits one second, plus
		// KnifeThatGuy's 0.5 seconds of waiting, below where it was.
		Assert.Equal( 10, Manager.curGuysLimit );
		// A knife outside a swarm brings the next one a second sooner.
		Assert.Equal( clock - 1 - 0.5f, QUALANOR_GameplayManager.SwarmTimer, 1 );

		// From 15 on, each knife gains 0.6; at 20 he runs and turns at the mode's top.
		ThisGuy.maxSpeed = 14.5f;
		// From 14.5 the knife lands on 15.35, the same 0.85 gain as the first knife. The next
		// knife, from 15.35, adds only 0.6.
		KnifeThatGuy();
		Assert.Equal( 15.35f, ThisGuy.maxSpeed, 3 );
		Assert.Equal( 120 + 120 * 0.535f, ThisGuy.maxRotation, 2 );
		KnifeThatGuy();
		Assert.Equal( 15.95f, ThisGuy.maxSpeed, 3 );
		// From 19.9 a knife would pass 20, so speed stops at 20 with the turn rates at their full
		// factor: 240 and 360.
		ThisGuy.maxSpeed = 19.9f;
		KnifeThatGuy();
		Assert.Equal( 20, ThisGuy.maxSpeed );
		Assert.Equal( 240, ThisGuy.maxRotation, 2 );
		Assert.Equal( 360, ThisGuy.rotationAccelRate, 2 );

		// Past 1000 points, then every 6000: one score past three thresholds raises it thrice.
		Manager.baseScore = 14000;
		// From 14000 the knife crosses the 1000, 7000 and 13000 marks together: 10 + 3 × 2 = 16.
		KnifeThatGuy();
		Assert.Equal( 16, Manager.curGuysLimit );
		// No mark is crossed, so the limit does not change.
		KnifeThatGuy();
		Assert.Equal( 16, Manager.curGuysLimit );
		// 18990 plus the knife's points passes 19000, the next mark, so the limit goes up by two
		// to 18.
		Manager.baseScore = 18990;
		KnifeThatGuy();
		Assert.Equal( 18, Manager.curGuysLimit );
	}

	[Fact]
	public void SharpenedSwarmsGoInOrderWithRoomForTheirLengthEndAfterTheirSpawnsAndABossKillLengthensThem()
	{
		Play( true );
		QUALANOR_GameModeSuper mode = (QUALANOR_GameModeSuper)Manager.mode;
		// Six seconds passes the start.
		Run( "wait 6" );
		int limit = Manager.curGuysLimit;
		NextSwarm();
		// A normal swarm raises the limit by ten for its length, and its end takes those places
		// back.
		Assert.Contains( Swarm, mode.normalTypes );
		Assert.Equal( limit + 10, Manager.curGuysLimit );
		NextSwarm();
		Assert.Equal( QUALANOR_OtherGuy.GuyType.OTHER, Swarm );
		Assert.Equal( limit, Manager.curGuysLimit );
		// The third step starts a special kind.
		NextSwarm();
		Assert.Contains( Swarm, mode.specialTypes );

		// Three of its kind and it is over, long before its clock.
		mode.swarmMaxSpawns = 3;
		// The clock is pushed to 100, so only the spawn count can end this swarm; the loop allows
		// about 21 seconds.
		QUALANOR_GameplayManager.SwarmTimer = 100;
		QUALANOR_OtherGuy.GuyType kind = Swarm;
		for ( int i = 0; i < 700 && Swarm == kind; ++i )
		{
			Run( "wait 0.03" );
		}
		Assert.Equal( QUALANOR_OtherGuy.GuyType.OTHER, Swarm );
		Assert.Contains( kind + " swarm ended", Output );
		// The gap after it is 9.9 to 20 seconds.
		Assert.InRange( QUALANOR_GameplayManager.SwarmTimer, 9.9f, 20 );

		// Normal again, then on to the challenger, who is knifed at once.
		NextSwarm();
		Assert.Contains( Swarm, mode.normalTypes );
		NextSwarm();
		BringTheChallenger();
		Ahead( Challenger, 1.5f );
		Run( "wait 0.3" );
		Assert.False( Challenger.Alive );
		// His death leaves swarmMaxSpawns at 8, up from the 3 set above, and CurLevel at 1.
		Assert.Equal( 8, mode.swarmMaxSpawns );
		Assert.Equal( 1, mode.CurLevel );
	}

	// ---- Joystick ----

	static Vector2 ScreenOf( string name )
	{
		// The screen position, in the UI camera's pixels, of the named object.
		return UICamera.mainCamera.WorldToScreenPoint( PlayerLoop.Find( name ).transform.position );
	}

	void Touch( Vector2 at, float dx, float dy )
	{
		// InvariantCulture writes the numbers with a dot as the decimal point on every locale. dx
		// and dy are pixel offsets from the stick's centre.
		Run( string.Format( CultureInfo.InvariantCulture, "touch joystick {0} {1}", at.x + dx, at.y + dy ) );
	}

	[Fact]
	public void WithTheRightJoystickSchemeSavedTheStickSteersThisGuyWherePushed()
	{
		// Scheme 2 has no turn buttons, with the stick right of x 400 and the bomb count left of
		// it.
		SaveControls( 2 );
		EnterMode( false );
		Run( "wait 5.1" );
		Assert.Null( Find( "leftButton" ) );
		Assert.Equal( "DRAG TO STEER", Text( "joystickTip" ) );
		Vector2 stick = ScreenOf( "joystick" );
		Assert.True( stick.x > 400 && ScreenOf( "bombCount" ).x < 400 );
		// He starts facing straight along +z.
		Assert.Equal( Vector3.forward, ThisGuy.transform.forward );

		// Pushed 40 pixels right, the stick turns him to +x within 1.2 seconds.
		Touch( stick, 40, 0 );
		Run( "wait 1.2" );
		Assert.True( ThisGuy.transform.forward.x > 0.95f, "pushed right: " + ThisGuy.transform.forward );
		Touch( stick, 0, -60 );
		// Pulled 60 pixels, the knob stops 50 below the centre.
		Assert.Equal( new Vector3( 0, -50, 0 ), Find( "slideObject" ).transform.localPosition );
		Run( "wait 1.2" );
		Assert.True( ThisGuy.transform.forward.z < -0.95f, "pulled down: " + ThisGuy.transform.forward );
		Run( "release joystick", "wait 0.1" );
		// On release the knob goes back to the centre.
		Assert.Equal( Vector3.zero, Find( "slideObject" ).transform.localPosition );

		// The stick's own ring shows the dash cooldown.
		Tap( ThisGuy.transform.position + Vector3.right * 6 );
		// Half a second after a dash, the ring is 20 to 30 percent filled.
		Run( "wait 0.5" );
		Assert.InRange( Find( "joystickDashFill" ).GetComponent<UIFilledSprite>().fillAmount, 0.2f, 0.3f );
	}

	[Fact]
	public void TheLeftSchemeMirrorsStickAndBombAndTheStickHoldsStraightLetsGoAndRestsInPause()
	{
		// Scheme 1 puts the stick at screen (120, 120) and stacks the dash cooldown, bomb count
		// and bomb tip on one spot.
		SaveControls( 1 );
		EnterMode( false );
		Run( "wait 0.1" );
		Vector2 stick = ScreenOf( "joystick" );
		Assert.Equal( new Vector2( 120, 120 ), stick );
		Assert.Equal( ScreenOf( "dashCD" ), ScreenOf( "bombCount" ) );
		Assert.Equal( ScreenOf( "bombCount" ), ScreenOf( "bombTip" ) );
		Assert.Equal( stick, ScreenOf( "joystickTip" ) );
		// Five more seconds passes the start before the stick is used.
		Run( "wait 5" );

		Touch( stick, -40, 0 );
		Run( "wait 1.2" );
		Assert.True( ThisGuy.transform.forward.x < -0.95f, "pushed left: " + ThisGuy.transform.forward );
		// Held the way he runs, he runs straight on.
		Touch( stick, -40, 0 );
		// A second push along his heading keeps heading x steady to two decimals over half a
		// second.
		Vector3 heading = ThisGuy.transform.forward;
		Run( "wait 0.5" );
		Assert.Equal( heading.x, ThisGuy.transform.forward.x, 2 );
		// After release and 1.1 seconds, his heading holds to four decimals.
		Run( "release joystick", "wait 1.1" );
		heading = ThisGuy.transform.forward;
		Run( "wait 0.3" );
		Assert.Equal( heading.x, ThisGuy.transform.forward.x, 4 );

		// In pause the stick takes no touch.
		Run( "esc" );
		// Touched during pause, the knob does not move, and after resuming his heading has not
		// changed either.
		Touch( stick, 0, 40 );
		Run( "esc", "wait 0.2" );
		Assert.Equal( Vector3.zero, Find( "slideObject" ).transform.localPosition );
		Assert.Equal( heading.x, ThisGuy.transform.forward.x, 4 );
	}

	// ---- Music ----

	/// <summary>Dashes through that guy where he stands, on a tile of that colour: its power-up.</summary>
	void DashKillOn( QUALANOR_Floor.FloorColor color )
	{
		// Goes from this guy's side toward the middle along x: that guy is put 6 units that way
		// and the tap is 12, so the dash passes through him. The kill is checked straight after
		// the tap.
		Vector3 from = ThisGuy.transform.position;
		Vector3 way = from.x > 0 ? Vector3.left : Vector3.right;
		QUALANOR_OtherGuy thatGuy = QUALANOR_GameplayManager.ThatGuy;
		thatGuy.transform.position = from + way * 6;
		thatGuy.Tile.SetColor( color );
		Tap( from + way * 12 );
		Assert.False( thatGuy.Alive );
	}

	static void Volumes( float loop, float rage, float slowmo )
	{
		// Each volume to two decimals, for the loop, rage and slowdown sources in that order.
		Assert.Equal( loop, GameManager.instance.audio.volume, 2 );
		Assert.Equal( rage, Manager.rageMusic.volume, 2 );
		Assert.Equal( slowmo, Manager.slowmoMusic.volume, 2 );
	}

	[Fact]
	public void TitleMusicInTheMenusTheGameplayLoopFadesInAndRageMusicFadesOverAndBack()
	{
		Start();
		Run( "wait 1.1", "space" );
		AudioSource music = GameManager.instance.audio;
		// In the menu, the game manager's source plays the title music at 0.5.
		Assert.Equal( "titleMusic", music.clip.name );
		Assert.True( music.isPlaying );
		Assert.Equal( 0.5f, music.volume );

		EnterMode( false );
		Run( "wait 0.03" );
		// On entering a game, the same source switches to the loop, and the rage and slowdown
		// sources start playing too.
		Assert.Equal( "gameplayLoopMusic", music.clip.name );
		Assert.True( music.isPlaying && Manager.rageMusic.isPlaying && Manager.slowmoMusic.isPlaying );
		// The loop fades in, reaching 0.5 at 2.5 seconds and full volume at 5.1.
		Run( "wait 2.5" );
		Volumes( 0.5f, 0, 0 );
		Run( "wait 2.6" );
		Volumes( 1, 0, 0 );

		// Red gives rage. After 0.35 seconds both sources are near 0.5, mid-crossfade, and by 0.85
		// the rage source alone is at full volume.
		DashKillOn( QUALANOR_Floor.FloorColor.RED );
		Run( "wait 0.35" );
		Assert.InRange( Manager.rageMusic.volume, 0.4f, 0.6f );
		Assert.InRange( music.volume, 0.4f, 0.6f );
		Run( "wait 0.5" );
		Volumes( 0, 1, 0 );
		// About 5.35 seconds in, the loop is partway back. By 5.95 it is full again and is the
		// current music source.
		Run( "wait 4.5" );
		Assert.InRange( music.volume, 0.3f, 0.7f );
		Run( "wait 0.6" );
		Volumes( 1, 0, 0 );
		Assert.Same( music, AudioUtility.CurMusicSource );
	}

	[Fact]
	public void RageOverSlowdownGoesBackToTheSlowdownMusicThenTheLoopWhenBothAreOver()
	{
		Play( false );
		// Blue first: after a second only the slowdown music is heard.
		DashKillOn( QUALANOR_Floor.FloorColor.BLUE );
		Run( "wait 1" );
		Volumes( 0, 0, 1 );
		// Red over it: the rage music takes over.
		DashKillOn( QUALANOR_Floor.FloorColor.RED );
		Run( "wait 2.5" );
		Volumes( 0, 1, 0 );
		// A second slowdown only lengthens the first: rage keeps the music, then hands it back.
		DashKillOn( QUALANOR_Floor.FloorColor.BLUE );
		// Four seconds later rage is over while the slowdown, lengthened by the second blue, still
		// runs. Then 2.2 seconds more ends it and the loop returns.
		Run( "wait 4" );
		Assert.True( Manager.InSlowdown() && !Manager.InRage() );
		Volumes( 0, 0, 1 );
		Run( "wait 2.2" );
		Assert.False( Manager.InSlowdown() );
		Volumes( 1, 0, 0 );
	}

	// ---- Scene helpers ----

	[Fact]
	public void SceneHelpersFrameTheTitleFollowItsGuyAndInAGameTellTipsDepthsAndFalls()
	{
		// The title camera's viewport is centred across, half the screen wide, and set in the
		// upper part.
		Start();
		Run( "wait 1.1", "space" );
		Rect view = Camera.main.rect;
		Assert.Equal( 0.25f, view.x, 4 );
		Assert.Equal( 320 / 600f, view.y, 4 );
		Assert.Equal( 0.5f, view.width, 4 );
		Assert.Equal( 230 / 600f, view.height, 4 );
		// Within three seconds the follower leaves (0, 0, −8) and stays within 4 units of the
		// title guy.
		Transform follower = Find( "titleFollower" ).transform;
		Transform titleGuy = Find( "thisGuy" ).transform;
		Run( "wait 3" );
		Assert.NotEqual( new Vector3( 0, 0, -8 ), follower.position );
		Assert.InRange( ( titleGuy.position - follower.position ).magnitude, 0, 4.001f );

		EnterMode( false );
		Run( "wait 0.1" );
		// The tip shown is one of its RandomLabel's strings.
		Assert.Contains( Text( "startupTips0" ), Find( "startupTips0" ).GetComponent<RandomLabel>().randomStrings );
		Assert.Equal( "SPACE: BOMB", Text( "bombTip" ) );
		Assert.Null( Find( "pauseButton" ) );
		// Billboard depths: 42 for this guy, 58 for the first starting guys and 26 for the third.
		Assert.Equal( 42, ThisGuy.GetBillboard.GetComponent<UISprite>().depth );
		Assert.Equal( 58, Find( "startingGuys0" ).GetComponentInChildren<UISprite>().depth );
		Assert.Equal( 26, Find( "startingGuys2" ).GetComponentInChildren<UISprite>().depth );
		Run( "wait 6" );
		// Depth runs from 74 at z −32 down to 10 at z 32. For example, at z 0, (0 + 32) / 64 = 0.5
		// gives 42.
		Assert.Equal( (int)Mathf.Lerp( 74, 10, ( ThisGuy.transform.position.z + 32 ) / 64 ), ThisGuy.GetBillboard.GetComponent<UISprite>().depth );

		// A coin dropped beyond the wall falls into the kill zone and is put away.
		GameObject coin = Factory.Instantiate( Manager.coin.GetComponent<Dispenser>().item, new Vector3( 48, 2, 0 ), Quaternion.identity );
		// The coin is still active half a second after being made at x 48, and gone within 2
		// seconds.
		Run( "wait 0.5" );
		Assert.True( coin.activeSelf );
		Run( "wait 1.5" );
		Assert.False( coin.activeSelf );
	}
}
