/*
 * Checks each floor tile's power-up, the bombs, the pickups and how each guy kind moves. Each test
 * places guys around this guy in a running game, then asserts on labels, timers, speeds and
 * positions after some frames. DashKillOn is the common way in: it colours that guy's tile, dashes
 * through him and returns the spot where pickups should appear. Spawn has the game make a guy of
 * one kind, Place aims him, and Beside puts him where this guy passes close by. TileAt, Flat and
 * All find objects and compare their positions on the floor plane.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;
using Color = QUALANOR_Floor.FloorColor;

/// <summary>
/// Floor tiles and power-ups, bombs, pickups and the guy kinds,
/// on the gameplay scenes play/ builds (classic and Sharpened), reached from the main menu and
/// driven through the start's loop. The engine's reset seeds Random. Tests place guys and set a
/// tile's colour or a field to set up a case; what follows runs through the game's own frames.
/// </summary>
public class PowerupTests : GameTest
{
	/// <summary>
	/// Read afresh each time, so it follows this guy after dashes and moves.
	/// </summary>
	static Vector3 Here { get { return ThisGuy.transform.position; } }

	/// <summary>Toward the middle of the field, along x.</summary>
	static Vector3 Inward { get { return Here.x > 0 ? Vector3.left : Vector3.right; } }

	/// <summary>
	/// That guy, put six units toward the middle on a tile of that colour, knifed by a tap six
	/// units past him: the dash fires the tile's power-up. Returns where he fell.
	/// </summary>
	Vector3 DashKillOn( Color color )
	{
		// The way is read once, so the tap goes the same way as the placement.
		QUALANOR_OtherGuy thatGuy = QUALANOR_GameplayManager.ThatGuy;
		Vector3 way = Inward;
		thatGuy.transform.position = Here + way * 6;
		thatGuy.Tile.SetColor( color );
		// Taken before the tap: where that guy stands when the dash passes him.
		Vector3 fell = thatGuy.transform.position;
		Tap( Here + way * 12 );
		Assert.False( thatGuy.Alive );
		return fell;
	}

	static List<T> All<T>() where T : Component
	{
		// Copies FindObjectsOfType's array into a new list, so callers can Sort or Find on it.
		return new List<T>( (T[])UnityEngine.Object.FindObjectsOfType( typeof( T ) ) );
	}

	static QUALANOR_FloorTile TileAt( Vector3 at )
	{
		// Sorts every tile by its floor-plane distance to the point and takes the nearest; with no
		// tiles, tiles[0] throws.
		List<QUALANOR_FloorTile> tiles = All<QUALANOR_FloorTile>();
		tiles.Sort( ( a, b ) => Flat( a.transform.position - at ).CompareTo( Flat( b.transform.position - at ) ) );
		return tiles[0];
	}

	static float Flat( Vector3 v )
	{
		// Drops height, so a point above the floor is measured from a tile by x and z alone.
		v.y = 0;
		return v.magnitude;
	}

	/// <summary>
	/// A guy of that prefab, spawned by the game (the spawn draw set to that kind alone), past his
	/// spawn time. Later spawns are held off by the guy limit.
	/// </summary>
	T Spawn<T>( string prefab ) where T : QUALANOR_OtherGuy
	{
		// The guys before the spawn, so the new guy is the one missing from this list.
		List<T> before = All<T>();
		foreach ( GameObject p in Manager.guyPrefabs.objectSet )
		{
			// Weight 1 for the named prefab and 0 for the rest makes it the only possible draw.
			// The weights are not restored here.
			Manager.guyPrefabs.SetWeightMod( p, p.name == prefab ? 1 : 0 );
		}
		// A limit of 100 lets SpawnGuy go ahead. Dropping it to 0 at once stops others from being
		// added during the 1.1-second wait that takes him past his spawn time.
		Manager.curGuysLimit = 100;
		Manager.SpawnGuy();
		Manager.curGuysLimit = 0;
		T guy = All<T>().Find( g => !before.Contains( g ) );
		Run( "wait 1.1" );
		return guy;
	}

	static void Place( QUALANOR_OtherGuy guy, Vector3 at, Vector3 facing )
	{
		guy.transform.position = at;
		guy.transform.rotation = Quaternion.LookRotation( facing );
		// Keeps his speed but turns it along the new facing.
		guy.rigidbody.velocity = facing * guy.rigidbody.velocity.magnitude;
	}

	/// <summary>
	/// Puts this guy back from the middle along his way, then the guy ahead of him and to his
	/// right, facing back along it: this guy passes within his reach.
	/// </summary>
	static T Beside<T>( T guy ) where T : QUALANOR_OtherGuy
	{
		Vector3 forward = ThisGuy.transform.forward;
		// Sixteen units behind the origin along his facing.
		ThisGuy.transform.position = -16 * forward;
		// The guy goes 4 ahead and 2.5 to the right, facing back, so the two pass side by side.
		Place( guy, Here + forward * 4 + ThisGuy.transform.right * 2.5f, -forward );
		return guy;
	}

	// ---- Floor tiles and power-ups ----

	[Fact]
	public void CrossingATileStepsItsColourAndADashKillOnAPurpleTileGivesABomb()
	{
		Play( false );
		// With maxBombs at 4, the first purple bomb reaches the cap and the second is held at it.
		Manager.mode.maxBombs = 4;
		// The assert below accepts PURPLE after a BLACK start and YELLOW after any other start
		// colour.
		QUALANOR_FloorTile tile = TileAt( new Vector3( 2, 0, 6 ) );
		Color before = tile.TileColor;
		Run( "wait 1" );
		Assert.Equal( before == Color.BLACK ? Color.PURPLE : Color.YELLOW, tile.TileColor );
		// The sprite takes its colour from floor.tileColors, indexed by the colour's enum value.
		Assert.Equal( Manager.floor.tileColors[(int)tile.TileColor], tile.mainSprite.color );

		Vector3 fell = DashKillOn( Color.PURPLE );
		Assert.Equal( "BOMB!", Text( "PURPLE" ) );
		Assert.Equal( "4", Text( "bombLabel" ) );
		// The tile where that guy fell shows its outline.
		Assert.True( TileAt( fell ).outlineSprite.gameObject.activeInHierarchy );
		Run( "wait 0.5" );
		// Half a second on, a second purple kill leaves the count at 4.
		DashKillOn( Color.PURPLE );
		Assert.Equal( "4", Text( "bombLabel" ) );
	}

	[Fact]
	public void BlackThenWhiteCallTheYinYangClonesWhichKnifeTheGuysTheyTouch()
	{
		Play( false );
		// One black gives only YIN, and a second black without white still makes no clones.
		DashKillOn( Color.BLACK );
		Assert.Equal( "YIN...", Text( "BLACK" ) );
		Run( "wait 0.5" );
		DashKillOn( Color.BLACK );
		Assert.Equal( "YIN...", Text( "BLACK" ) );
		Assert.Null( Find( "clones" ) );
		Run( "wait 0.5" );

		// White after black gives YIN YANG in place of the WHITE label, and clone1 stands 3 units
		// from this guy.
		DashKillOn( Color.WHITE );
		Assert.Equal( "YIN YANG!", Text( "YIN_YANG" ) );
		Assert.Null( Find( "WHITE" ) );
		Assert.Equal( 3, ( Find( "clone1" ).transform.position - Here ).magnitude, 2 );

		// A wrong guy touching a clone is knifed at no cost, with its own effect.
		QUALANOR_OtherGuy wrong = WrongGuy( null );
		wrong.transform.position = Find( "clone1" ).transform.position;
		// Over the 0.1-second wait the clock falls only 4/35, with no wrong-guy cost, and
		// GuysKnifed rises by one.
		float time = Manager.curTime;
		int knifed = QUALANOR_GameplayManager.GuysKnifed;
		Run( "wait 0.1" );
		Assert.False( wrong.Alive );
		Assert.Equal( knifed + 1, QUALANOR_GameplayManager.GuysKnifed );
		Assert.Equal( time - 4 / 35f, Manager.curTime, 3 );
		Assert.NotNull( Find( "yinYangEffect(Clone)" ) );

		// Five seconds on, the clones are gone.
		Run( "wait 5" );
		Assert.Null( Find( "clones" ) );
		// Yin and yang start over: white alone is only yang.
		DashKillOn( Color.WHITE );
		Assert.Equal( "...YANG", Text( "WHITE" ) );
		Assert.Null( Find( "clones" ) );
	}

	[Fact]
	public void RedRageMakesWrongGuysGivePointsUntilItBurnsOut()
	{
		Play( false );
		// Red starts the rage flame and the overlay.
		DashKillOn( Color.RED );
		Assert.Equal( "RAGE!", Text( "RED" ) );
		Assert.True( Manager.rageFlame.gameObject.activeSelf && Manager.rageFlame.isPlaying );
		Assert.NotNull( Find( "rageOverlay" ) );
		Run( "wait 0.5" );

		QUALANOR_OtherGuy wrong = WrongGuy( null );
		// A wrong guy 1.5 units ahead is knifed within 0.2 seconds.
		wrong.transform.position = Here + ThisGuy.transform.forward * 1.5f;
		float time = Manager.curTime;
		Run( "wait 0.2" );
		Assert.False( wrong.Alive );
		Assert.Equal( "RAGE KILL!", Text( "RAGE" ) );
		// 100 comes from that guy's dash kill and 125 from the rage kill, with the multiplier
		// label at 1.25. The clock falls only by the 0.2 seconds waited.
		Assert.Equal( 100 + 125, Manager.baseScore );
		Assert.Equal( "1.25", Text( "multiLabels0" ) );
		Assert.Equal( time - 0.2f, Manager.curTime, 3 );

		// After 4.5 more seconds rage is over, and the same wrong-guy kill now costs 5 seconds on
		// top of the 0.2 waited.
		Run( "wait 4.5" );
		Assert.False( Manager.rageFlame.gameObject.activeSelf );
		Assert.Null( Find( "rageOverlay" ) );
		wrong = WrongGuy( null );
		wrong.transform.position = Here + ThisGuy.transform.forward * 1.5f;
		time = Manager.curTime;
		Run( "wait 0.2" );
		Assert.False( wrong.Alive );
		Assert.Equal( "WRONG GUY!", Text( "WRONG" ) );
		Assert.Equal( time - 5.2f, Manager.curTime, 3 );
	}

	[Fact]
	public void OrangeDashesWithoutCooldownEachLandingAShockwaveThatKnifesGuysAround()
	{
		// Sharpened mode.
		Play( true );
		DashKillOn( Color.ORANGE );
		Assert.Equal( "UNLIMITED DASH!", Text( "ORANGE" ) );
		Assert.NotNull( Find( "shakeImages0" ) );

		// A wrong guy is put 3 units from where the dash will land.
		Vector3 to = Here + Inward * 8;
		QUALANOR_OtherGuy wrong = WrongGuy( null );
		wrong.transform.position = to + Vector3.forward * 3;
		float time = Manager.curTime;
		// He lands within 0.5 units of the target and a shockwave is made there; within 0.1
		// seconds it puts the guy away.
		Tap( to );
		Assert.True( Flat( Here - to ) < 0.5f );
		Assert.NotNull( Find( "shockwave(Clone)" ) );
		Run( "wait 0.1" );
		Assert.False( wrong.gameObject.activeSelf );
		Assert.NotNull( Find( "shockwaveEffect(Clone)" ) );
		// The clock falls only 5/35, so the shockwave kill costs no time.
		Assert.Equal( time - 5 / 35f, Manager.curTime, 3 );
		to = Here + Inward * 8;
		// A second dash straight after also lands, with no cooldown.
		Tap( to );
		Assert.True( Flat( Here - to ) < 0.5f );

		// Five seconds on, the cooldown is back: one dash, and the next is refused.
		Run( "wait 5" );
		Assert.Null( Find( "shakeImages0" ) );
		// Five seconds on, the power-up's norm is 0.
		Assert.Equal( 0, Manager.GetDashPowerupNorm() );
		to = Here + Inward * 8;
		Tap( to );
		Assert.True( Flat( Here - to ) < 0.5f );
		Run( "wait 0.1" );
		// His position before the second tap, which he has not left when checked.
		to = Here;
		Tap( Here + Inward * 8 );
		Assert.True( Flat( Here - to ) < 0.5f );
		Assert.Null( Find( "shockwave(Clone)" ) );
	}

	[Fact]
	public void BlueSlowsTheOtherGuysTenfoldForFiveSecondsAndASecondBlueOnlyRenewsIt()
	{
		Play( false );
		// A wrong guy, made before the power-up, to watch his speed.
		QUALANOR_OtherGuy guy = WrongGuy( null );
		float thisSpeed = ThisGuy.maxSpeed;
		DashKillOn( Color.BLUE );
		Assert.Equal( "SLOW DOWN!", Text( "BLUE" ) );
		Assert.NotNull( Find( "slowdownOverlay" ) );
		// 0.6 here against 6 once the slowdown ends, a tenth.
		Assert.Equal( 0.6f, guy.maxSpeed, 3 );
		// This guy is not slowed.
		Assert.True( ThisGuy.maxSpeed >= thisSpeed );
		// Every live guy, the one spawned for the guy knifed too.
		Assert.All( All<QUALANOR_OtherGuy>().FindAll( g => g.Alive ), g => Assert.Equal( 0.6f, g.maxSpeed, 3 ) );

		Run( "wait 3" );
		// A second blue three seconds in. At 6 seconds the guys are still slow, and at 8.1 they
		// are back to 6, so the five seconds count again from the second blue.
		DashKillOn( Color.BLUE );
		Assert.Equal( 0.6f, guy.maxSpeed, 3 );
		Run( "wait 3" );
		Assert.Equal( 0.6f, guy.maxSpeed, 3 );
		Run( "wait 2.1" );
		Assert.Equal( 6, guy.maxSpeed, 3 );
		Assert.Null( Find( "slowdownOverlay" ) );
	}

	// ---- Bombs ----

	[Fact]
	public void SpaceThrowsEightKnivesAllRoundThatKnifeGuysAndTheBombCountDrops()
	{
		// Sharpened mode.
		Play( true );
		QUALANOR_OtherGuy wrong = WrongGuy( null );
		// A wrong guy 5 to the right, in the path of the knife thrown at 90 degrees.
		wrong.transform.position = Here + ThisGuy.transform.right * 5;
		float time = Manager.curTime;
		Vector3 forward = ThisGuy.transform.forward;
		Vector3 right = ThisGuy.transform.right;
		// Space throws one bomb, and the label drops from 3 to 2.
		Run( "space" );
		Assert.Equal( "2", Text( "bombLabel" ) );
		List<float> angles = new List<float>();
		foreach ( ThrowingKnife knife in ThisGuy.throwingKnifes )
		{
			Assert.True( knife.gameObject.activeSelf );
			Assert.Equal( 60, knife.rigidbody.velocity.magnitude, 2 );
			Vector3 v = knife.rigidbody.velocity;
			// Each knife's angle from this guy's facing, rounded to whole degrees, from the right
			// and forward parts of its velocity; every knife flies at 60.
			angles.Add( Mathf.Round( Mathf.Atan2( Vector3.Dot( right, v ), Vector3.Dot( forward, v ) ) * 180 / Mathf.PI ) );
		}
		angles.Sort();
		// Eight knives 45 degrees apart all round. Straight back reads 180 from Atan2.
		Assert.Equal( new List<float> { -135, -90, -45, 0, 45, 90, 135, 180 }, angles );

		Run( "wait 0.2" );
		Assert.False( wrong.Alive );
		Assert.NotNull( Find( "throwingKnifeEffect(Clone)" ) );
		// The clock falls only 8/35 over the steps run, so the knife kill costs no time.
		Assert.Equal( time - 8 / 35f, Manager.curTime, 3 );
		Run( "wait 1.5" );
		// 1.5 seconds later every knife is put away.
		Assert.All( ThisGuy.throwingKnifes, k => Assert.False( k.gameObject.activeSelf ) );
	}

	[Fact]
	public void BombsWaitOutTheirCooldownFromSpaceOrTheButtonAndAreRefusedWhenNoneAreLeft()
	{
		Play( false );
		// Two presses in one step throw one bomb. The second press is refused and the bomb count
		// shakes.
		Run( "space", "space" );
		Assert.Equal( "2", Text( "bombLabel" ) );
		Assert.True( Find( "bombCount" ).GetComponent<Shake>().shaking );
		// After a second the button throws as space does, and the first knife has only just been
		// set off again, under 0.05 seconds.
		Run( "wait 1", "click bombCount" );
		Assert.Equal( "1", Text( "bombLabel" ) );
		Assert.True( ThisGuy.throwingKnifes[0].GetComponent<TimedActivation>().GetTimeElapsed() < 0.05f );
		Run( "wait 1", "space" );
		Assert.Equal( "0", Text( "bombLabel" ) );

		// With none left, space is refused: the count shakes and no knife flies.
		Run( "wait 2", "space" );
		Assert.Equal( "0", Text( "bombLabel" ) );
		Assert.True( Find( "bombCount" ).GetComponent<Shake>().shaking );
		Assert.All( ThisGuy.throwingKnifes, k => Assert.False( k.gameObject.activeSelf ) );
	}

	[Fact]
	public void KnivesBounceOffTheWallsAndKnifeThatGuyAsACorrectKillWithoutHisTilePowerUp()
	{
		Play( false );
		QUALANOR_OtherGuy thatGuy = QUALANOR_GameplayManager.ThatGuy;
		// That guy is put 5 to the right, on a purple tile.
		thatGuy.transform.position = Here + ThisGuy.transform.right * 5;
		thatGuy.Tile.SetColor( Color.PURPLE );
		float time = Manager.curTime;
		Run( "space" );
		ThrowingKnife ahead = ThisGuy.throwingKnifes[0];
		Run( "wait 0.2" );
		// A knife kill counts as correct: ThatGuysKnifed 1, 100 points, CORRECT and 10 seconds
		// added. The purple bomb is not given, so the label stays at 2.
		Assert.False( thatGuy.Alive );
		Assert.Equal( 1, QUALANOR_GameplayManager.ThatGuysKnifed );
		Assert.Equal( "100", Text( "scoreLabels0" ) );
		Assert.Equal( "CORRECT!", Text( "CORRECT" ) );
		Assert.Equal( "2", Text( "bombLabel" ) );
		Assert.Equal( time + 10 - 8 / 35f, Manager.curTime, 3 );

		// Knife 0 was thrown along +z. After 0.5 seconds it moves and faces along −z, between z 0
		// and 31.5, and a bounce effect has been made.
		Run( "wait 0.5" );
		Assert.True( ahead.rigidbody.velocity.z < 0 );
		Assert.True( ahead.transform.forward.z < 0 );
		Assert.InRange( ahead.transform.position.z, 0, 31.5f );
		Assert.NotNull( Find( "knifeBounceEffect(Clone)" ) );
	}

	// ---- Pickups ----

	[Fact]
	public void AClockFallsToTheFloorThenIsPulledToThisGuyWithinReachAndAddsItsTime()
	{
		Play( false );
		// Green drops a clock where that guy fell.
		Vector3 fell = DashKillOn( Color.GREEN );
		Assert.Equal( "TIME!", Text( "GREEN" ) );
		Run( "wait 0.5" );
		GameObject clock = Find( "timePickup(Clone)" );
		// Half a second on, it lies still at y −0.15 on that spot.
		Assert.Equal( Vector3.zero, clock.rigidbody.velocity );
		Assert.Equal( -0.15f, clock.transform.position.y, 1 );
		Assert.True( Flat( clock.transform.position - fell ) < 0.01f );

		// This guy, put just within its reach and running away from it, is caught up with.
		ThisGuy.transform.position = clock.transform.position + ThisGuy.transform.forward * 4 + Vector3.up * 0.15f;
		// The 0.15 lift offsets the clock's −0.15, putting this guy at floor height. By 0.1
		// seconds the clock is moving after him, and within a second it is taken: 5 seconds are
		// added, less the second waited.
		float time = Manager.curTime;
		Run( "wait 0.1" );
		Assert.True( clock.activeSelf );
		Assert.True( clock.rigidbody.velocity.magnitude > 0 );
		Run( "wait 0.9" );
		Assert.False( clock.activeSelf );
		Assert.Equal( time + 5 - 1, Manager.curTime, 3 );
	}

	[Fact]
	public void YellowsCoinsAddTheirPointsTimesTheMultiplier()
	{
		Play( false );
		// Yellow drops 3 to 5 coins at that spot.
		Vector3 fell = DashKillOn( Color.YELLOW );
		Assert.Equal( "COINS!", Text( "YELLOW" ) );
		Run( "wait 0.3" );
		List<QUALANOR_PointsPickup> coins = All<QUALANOR_PointsPickup>();
		Assert.InRange( coins.Count, 3, 5 );
		Assert.All( coins, c => Assert.True( Flat( c.transform.position - fell ) < 0.1f ) );
		// Put 3 units from the first coin, this guy gathers all of them within a second. Each adds
		// 12 to the kill's 100.
		ThisGuy.transform.position = coins[0].transform.position + ThisGuy.transform.forward * 3 + Vector3.up * 0.15f;
		Run( "wait 1" );
		Assert.All( coins, c => Assert.False( c.gameObject.activeSelf ) );
		Assert.Equal( 100 + coins.Count * 12, Manager.baseScore );
	}

	[Fact]
	public void AKindsWeightIsBackToOneWithNoneAliveABurstKeepsItsRangeAndAReusedCoinIsPulledFromItsStartingSpeed()
	{
		Play( false );
		Run( "wait 3" );
		// A limit of 0 stops new spawns while the manager knifes every guy but that guy.
		Manager.curGuysLimit = 0;
		All<QUALANOR_OtherGuy>().ForEach( g => { if ( !g.IsThatGuy ) Manager.KnifedAGuy( g, QUALANOR_GameplayManager.CauseOfDeath.SHOCKWAVE ); } );
		// With only his kind alive, every other kind's weight is back to 1.
		QUALANOR_OtherGuy.GuyType left = QUALANOR_GameplayManager.ThatGuy.GetGuyType();
		for ( int i = 0; i < Manager.guyPrefabs.objectSet.Length; ++i )
		{
			Assert.True( Manager.guyPrefabs.objectSet[i].GetComponent<QUALANOR_OtherGuy>().GetGuyType() == left || Manager.guyPrefabs.weightMods[i] == 1 );
		}

		// Two bursts, the second reusing the first's coins once this guy has pulled them in.
		for ( int burst = 0; burst < 2; ++burst )
		{
			// Sent back 16 units so the coins fall on their own before he is put beside them.
			ThisGuy.transform.position = ThisGuy.transform.forward * -16;
			// The coin prefab bursts into 3 to 5 coins within half a second.
			UnityEngine.Object.Instantiate( Manager.coin, Vector3.up, Quaternion.identity );
			Run( "wait 0.5" );
			List<QUALANOR_PointsPickup> coins = All<QUALANOR_PointsPickup>();
			Assert.InRange( coins.Count, 3, 5 );
			ThisGuy.transform.position = coins[0].transform.position + ThisGuy.transform.forward * 3 + Vector3.up * 0.15f;
			Run( "wait 0.06" );
			// 0.06 seconds after this guy is put 3 units off, the first coin is pulled at 4.9 to
			// 6.2. The second burst, reusing the coins, must match.
			Assert.InRange( coins[0].rigidbody.velocity.magnitude, 4.9f, 6.2f );
			Run( "wait 1" );
			Assert.False( coins[0].gameObject.activeSelf );
		}
	}

	[Fact]
	public void TheChallengersKnifeFallsStuckInTheFloorAndAddsABomb()
	{
		// Sharpened mode.
		Play( true );
		( (QUALANOR_GameModeSuper)Manager.mode ).swarmOrder = new QUALANOR_OtherGuy.GuyType[] { QUALANOR_OtherGuy.GuyType.IMPOSTER };
		// A swarm order of the challenger alone, room in the crowd and a clock at 0 bring him
		// within 0.1 seconds.
		Manager.curGuysLimit = 20;
		QUALANOR_GameplayManager.SwarmTimer = 0;
		Run( "wait 0.1" );
		Assert.Equal( "A CHALLENGER APPEARS!", Text( "CHALLENGER_APPEARS" ) );
		// His own timer runs out: he drops his knife.
		Place( Manager.imposter, Here + ThisGuy.transform.right * 8, ThisGuy.transform.right );
		// He is put 8 to the right, heading away, with 0.05 seconds left on his own clock.
		Manager.imposter.curTime = 0.05f;
		Run( "wait 0.1" );
		Assert.False( Manager.imposter.Alive );

		Run( "wait 0.3" );
		// Three tenths of a second later his knife lies still, shows the impaled sprite and has a
		// sphere collider of radius 1.
		QUALANOR_ImposterKnife knife = All<QUALANOR_ImposterKnife>()[0];
		Assert.Equal( Vector3.zero, knife.rigidbody.velocity );
		Assert.Equal( "KnifeImpaled", knife.GetComponentInChildren<UISprite>().spriteName );
		Assert.Equal( 1, ( (SphereCollider)knife.collider ).radius );
		// Put one unit behind it at floor height, this guy takes it within 0.1 seconds, and the
		// bombs go from 3 to 4.
		ThisGuy.transform.position = knife.transform.position - ThisGuy.transform.forward + Vector3.up * 0.15f;
		Run( "wait 0.1" );
		Assert.False( knife.gameObject.activeSelf );
		Assert.Equal( "4", Text( "bombLabel" ) );
		Assert.NotNull( Find( "knifePickupEffect(Clone)" ) );
	}

	// ---- Guy kinds ----

	/// <summary>How far the guy's heading has swung toward this guy's right, where the guy stands.</summary>
	static float Swing( QUALANOR_OtherGuy guy, Vector3 right )
	{
		// 1 when the guy faces fully along that right, −1 when fully against it.
		return Vector3.Dot( guy.transform.forward, right );
	}

	[Fact]
	public void AnAlertedNormalGuyTurnsAwayFromThisGuy()
	{
		Play( false );
		QUALANOR_OtherGuy guy = WrongGuy( null );
		// Taken before Beside. The guy stands on this side, so a positive swing is a turn away.
		Vector3 right = ThisGuy.transform.right;
		Beside( guy );
		Run( "wait 0.1" );
		// Within 0.1 seconds the guy's alertedBy is this guy's object.
		Assert.Same( ThisGuy.gameObject, guy.alertedBy );
		Run( "wait 0.5" );
		Assert.True( Swing( guy, right ) > 0.1f );
	}

	[Fact]
	public void SmartTurnsAwayAndDropsABeakerWhenKnifedWhileSadTurnsToward()
	{
		Play( true );
		Vector3 right = ThisGuy.transform.right;
		// Sharpened mode. The smart guy swings away, as a normal guy does.
		QUALANOR_SmartGuy smart = Beside( Spawn<QUALANOR_SmartGuy>( "smartGuy" ) );
		Run( "wait 0.6" );
		Assert.True( Swing( smart, right ) > 0.1f );

		// Taken afresh, as this guy's facing may have changed since.
		right = ThisGuy.transform.right;
		QUALANOR_SadGuy sad = Beside( Spawn<QUALANOR_SadGuy>( "sadGuy" ) );
		Run( "wait 0.6" );
		// The sad guy swings toward this guy, a negative swing.
		Assert.True( Swing( sad, right ) < -0.1f );

		// Smart is put 5 to the right in a bomb knife's path, and the beaker lands within 1 unit
		// of where he stood.
		Place( smart, Here + ThisGuy.transform.right * 5, ThisGuy.transform.forward );
		Vector3 at = smart.transform.position;
		Run( "space", "wait 0.1" );
		Assert.False( smart.Alive );
		Assert.True( Flat( Find( "beaker(Clone)" ).transform.position - at ) < 1 );
	}

	[Fact]
	public void AngryDrinksStandingStillThenChargesAndDropsABottleThatShatters()
	{
		Play( true );
		QUALANOR_AngryGuy angry = Beside( Spawn<QUALANOR_AngryGuy>( "angryGuy" ) );
		Run( "wait 0.1" );
		Vector3 at = angry.transform.position;
		Shake shake = angry.GetComponentInChildren<Shake>();
		// In the first 0.1 seconds he shakes and plays the drink animation.
		Assert.True( shake.shaking );
		Assert.Equal( "AngryDrink", angry.GetComponentInChildren<UISpriteAnimation>().namePrefix );
		Run( "wait 0.7" );
		// After 0.7 seconds more he has not moved.
		Assert.Equal( at, angry.transform.position );

		// The charge sets off at this guy, who dashes out of its way; it reaches charge speed, then
		// drops back to his own top speed.
		while ( angry.rigidbody.velocity == Vector3.zero )
		{
			Run( "wait 0.03" );
		}
		// The shake stops when he sets off.
		Assert.False( shake.shaking );
		Vector3 heading = angry.transform.forward;
		// This guy dashes 12 to his left, out of the charge's line.
		Tap( Here - ThisGuy.transform.right * 12 );
		float fastest = 0;
		// Over 35 frames the charge passes 18, and its heading stays fixed.
		for ( int i = 0; i < 35; ++i )
		{
			Run( "wait 0.03" );
			fastest = Mathf.Max( fastest, angry.rigidbody.velocity.magnitude );
		}
		Assert.True( fastest > 18, "charge " + fastest );
		Assert.Equal( heading, angry.transform.forward );
		// 1.2 seconds later he is alive and back to 6.
		Run( "wait 1.2" );
		Assert.True( angry.Alive );
		Assert.Equal( 6, angry.maxSpeed );
		Assert.Equal( 6, angry.rigidbody.velocity.magnitude, 3 );

		// Then he is bombed. The bottle he drops is falling, is gone within 0.5 seconds and leaves
		// a shatter effect.
		Place( angry, Here + ThisGuy.transform.right * 5, ThisGuy.transform.forward );
		Run( "space", "wait 0.1" );
		Assert.False( angry.Alive );
		GameObject bottle = Find( "bottle(Clone)" );
		Assert.True( bottle.rigidbody.velocity.y < 0 );
		Run( "wait 0.5" );
		Assert.False( bottle.activeSelf );
		Assert.NotNull( Find( "shatterEffect(Clone)" ) );
	}

	[Fact]
	public void ManicTurnsInRandomBurstsEachWayOrGoesStraight()
	{
		Play( false );
		QUALANOR_ManicGuy manic = Spawn<QUALANOR_ManicGuy>( "manicGuy" );
		// In a corner, facing the middle.
		Place( manic, new Vector3( -24, 0, -24 ), new Vector3( 1, 0, 1 ).normalized );
		// With no straight runs, every 0.1-second step must turn him by more than half a degree.
		manic.straightChance = 0;
		bool left = false, right = false;
		float yaw = manic.transform.eulerAngles.y;
		for ( int i = 0; i < 30; ++i )
		{
			Run( "wait 0.1" );
			// Wraps the yaw change into −180 to 180. For example, from 359 to 1: (1 − 359 + 540) %
			// 360 − 180 = 2.
			float turn = ( manic.transform.eulerAngles.y - yaw + 540 ) % 360 - 180;
			yaw = manic.transform.eulerAngles.y;
			left |= turn < -0.5f;
			right |= turn > 0.5f;
			Assert.True( Mathf.Abs( turn ) > 0.5f );
		}
		// Turns both ways are seen within 3 seconds.
		Assert.True( left && right );

		// All straight: 1.6 seconds lets the current burst finish, then his yaw holds to one
		// decimal for a second.
		manic.straightChance = 1;
		Run( "wait 1.6" );
		yaw = manic.transform.eulerAngles.y;
		Run( "wait 1" );
		Assert.Equal( yaw, manic.transform.eulerAngles.y, 1 );
	}

	[Fact]
	public void RichFleesDroppingDollarsWhileAlertedAndStopsOnceCalm()
	{
		Play( true );
		Vector3 right = ThisGuy.transform.right;
		QUALANOR_RichGuy rich = Beside( Spawn<QUALANOR_RichGuy>( "richGuy" ) );
		// The dispenser is off until he is alerted.
		Dispenser dispenser = rich.GetComponentInChildren<Dispenser>();
		Assert.False( dispenser.enabled );
		// By 0.7 seconds the dispenser is on, he swings away and a dollar is down.
		Run( "wait 0.7" );
		Assert.True( dispenser.enabled );
		Assert.True( Swing( rich, right ) > 0.1f );
		Assert.True( Find( "dollar(Clone)" ) != null );

		// This guy has run on out of reach: a second later the dropping stops.
		Run( "wait 2" );
		// Two seconds on, with this guy out of reach, alertedBy is cleared and the dispenser is
		// off.
		Assert.Null( rich.alertedBy );
		Assert.False( dispenser.enabled );
		// The pickups now; no new one may appear in the next second.
		List<QUALANOR_PointsPickup> dropped = All<QUALANOR_PointsPickup>();
		Run( "wait 1" );
		Assert.All( All<QUALANOR_PointsPickup>(), d => Assert.Contains( d, dropped ) );
	}

	[Fact]
	public void CoolGuysFlockTogether()
	{
		Play( false );
		// Two cool guys, 6 apart and facing at right angles.
		QUALANOR_CoolGuy a = Spawn<QUALANOR_CoolGuy>( "coolGuy" );
		QUALANOR_CoolGuy b = Spawn<QUALANOR_CoolGuy>( "coolGuy" );
		Place( a, new Vector3( -20, 0, -20 ), Vector3.forward );
		Place( b, new Vector3( -14, 0, -20 ), Vector3.right );
		Run( "wait 1" );
		// After a second their headings are within about 45 degrees of each other (dot above 0.7).
		Assert.True( Vector3.Dot( a.transform.forward, b.transform.forward ) > 0.7f );
	}
}
