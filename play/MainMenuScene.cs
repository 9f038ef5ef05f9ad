using UnityEngine;

public static partial class Scenes
{
	/// <summary>
	/// The GameManager object (kept across loads), the splash, the menu and the title guy it steers.
	/// </summary>
	static void MainMenu()
	{
		GameManagerObject();
		MainCamera( new Vector3( 0, 40, -40 ), Vector3.zero );
		UICam();

		QUALANOR_MainMenu menu = Obj<QUALANOR_MainMenu>( "mainMenu", null );
		menu.gameObject.AddComponent<AudioSource>();
		menu.optionObjects = OptionLabels( "optionObjects", menu.gameObject, "START", "HOW TO PLAY", "HIGH SCORES", "CREDITS", "EXIT" );
		menu.cursor = Obj( "cursor", menu.gameObject );
		menu.mainGameScene = "QUALANOR_GameModeMenu";
		menu.howToPlayScene = "QUALANOR_HowToPlay";
		menu.highScoresScene = "QUALANOR_HighScores";
		menu.creditsScene = "QUALANOR_Options";
		menu.muteButton = Button( "muteButton", null, "", menu.gameObject, "MutePressed" ).AddComponent<ToggleLabel>();
		menu.muteButton.toggleStrings = new string[] { "MUTE: ON", "MUTE: OFF" };
		menu.titleEffect = Obj( "titleEffect", null );
		menu.thisGuy = TitleGuy();
		TitleHelpers( menu );

		// The title effect comes on when the title has settled, a timer's message; the timer runs
		// once the splash has shown the menu.
		TimedActivation titleTimer = Obj<TimedActivation>( "titleTimer", menu.gameObject );
		titleTimer.duration = 2;
		titleTimer.messageTarget = menu.gameObject;
		titleTimer.finishMessage = "ActivateEffect";

		QUALANOR_SplashScreen splash = Obj<QUALANOR_SplashScreen>( "splash", null );
		splash.gameObject.AddComponent<TimedActivation>().duration = 4;
		splash.deactivatedObjects = new GameObject[] { menu.gameObject, menu.cursor, menu.muteButton.gameObject,
			menu.optionObjects[0], menu.optionObjects[1], menu.optionObjects[2], menu.optionObjects[3], menu.optionObjects[4] };
	}

	/// <summary>Music, sounds, settings and stats; it lives on across loads once started.</summary>
	static void GameManagerObject()
	{
		GameObject go = Obj( "GameManager", null );
		GameManager manager = go.AddComponent<GameManager>();
		manager.managers = new Manager[0];
		manager.settingsFile = "settings.dat";
		manager.loadingScene = "QUALANOR_Loading";
		AudioSource music = go.AddComponent<AudioSource>();
		music.loop = true;

		AudioUtility audioUtility = go.AddComponent<AudioUtility>();
		audioUtility.audioOneShot = Obj( "audioOneShot", Prefabs( go ) );
		audioUtility.audioOneShot.AddComponent<AudioSource>();
		audioUtility.audioOneShot.AddComponent<TimedDestruction>();

		QUALANOR_SoundBank bank = go.AddComponent<QUALANOR_SoundBank>();
		foreach ( System.Reflection.FieldInfo field in typeof( QUALANOR_SoundBank ).GetFields() )
		{
			if ( field.FieldType == typeof( AudioClip ) )
			{
				field.SetValue( bank, Clip( field.Name, field.Name.EndsWith( "Music" ) ? 60 : 0.5f ) );
			}
		}
		bank.bloodSpray = new AudioClip[] { Clip( "bloodSpray0" ), Clip( "bloodSpray1" ) };
		bank.bloodSprayShort = new AudioClip[] { Clip( "bloodSprayShort0" ), Clip( "bloodSprayShort1" ) };

		go.AddComponent<QUALANOR_Stats>().statsFile = "stats.dat";
	}

	/// <summary>The guy on the title screen: left and right steer him, walls bounce him.</summary>
	static QUALANOR_ThisGuy TitleGuy()
	{
		QUALANOR_ThisGuy guy = Obj<QUALANOR_ThisGuy>( "thisGuy", null );
		GuyBody( guy.gameObject, "ThisGuy", 0.5f );
		guy.gameObject.AddComponent<Cooldown>();
		guy.throwingKnifes = new ThrowingKnife[0];
		guy.afterImages = new CatchUp[0];
		guy.shakeImages = new GameObject[0];
		guy.startingSpeed = 5;
		guy.maxSpeed = 5;
		Walls( 20 );
		return guy;
	}

	/// <summary>What every guy has: a body that moves, sound, and a billboarded animated sprite.</summary>
	static GameObject GuyBody( GameObject go, string animPrefix, float radius )
	{
		go.GetComponent<QUALANOR_Guy>().animPrefix = animPrefix;
		Rigidbody body = go.AddComponent<Rigidbody>();
		body.useGravity = false;
		go.AddComponent<SphereCollider>().radius = radius;
		go.AddComponent<AudioSource>();
		go.AddComponent<DirectionAnimState>();
		GameObject sprite = Obj( "sprite", go, new Vector3( 0, 1, 0 ) );
		sprite.AddComponent<UISprite>();
		sprite.AddComponent<UISpriteAnimation>().framesPerSecond = 10;
		sprite.AddComponent<Billboard>();
		sprite.AddComponent<Shake>().duration = 0;
		return sprite;
	}

	/// <summary>
	/// Four walls facing inward around the square of that half-size, each 8 deep behind its inner
	/// face, so that a bomb knife (1.7 units a physics step) overlaps it for more than one step and
	/// is bounced by its OnTriggerStay rather than passing through.
	/// </summary>
	static void Walls( float halfSize )
	{
		Vector3[] facing = { Vector3.back, Vector3.forward, Vector3.left, Vector3.right };
		for ( int i = 0; i < 4; ++i )
		{
			GameObject wall = Obj( "wall" + i, null, -facing[i] * halfSize );
			wall.layer = LayerMask.NameToLayer( "Boundary" );
			wall.transform.rotation = Quaternion.LookRotation( facing[i] );
			BoxCollider box = wall.AddComponent<BoxCollider>();
			box.size = new Vector3( halfSize * 2, 10, 8 );
			box.center = new Vector3( 0, 0, -3.5f );
		}
	}
}
