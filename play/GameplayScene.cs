using UnityEngine;

/// <summary>
/// The gameplay scenes: QUALANOR_Gameplay (classic) and QUALANOR_GameplaySuper (SHARPENED), one
/// builder with the mode put in. The manager object comes first, so its Start (which disables the
/// guys, lays the floor and reads the controls setting) runs before the guys' and the UI's Starts.
/// The play area is a 16 by 16 floor of 4-unit tiles centred on the origin, walled at +-32; the UI
/// hangs far above it (y 5000), out of reach of the play area's triggers.
/// </summary>
public static partial class Scenes
{
	const float TileSize = 4;
	const float FieldHalf = 32;
	static readonly Vector3 UIRoot = new Vector3( 0, 5000, 0 );

	static void Gameplay()
	{
		QUALANOR_GameModeClassic classic = GameplayLevel<QUALANOR_GameModeClassic>();
		classic.modeName = "CLASSIC";
		classic.swarmTypes = new QUALANOR_OtherGuy.GuyType[] {
			QUALANOR_OtherGuy.GuyType.SAD, QUALANOR_OtherGuy.GuyType.ANGRY, QUALANOR_OtherGuy.GuyType.IMPOSTER,
			QUALANOR_OtherGuy.GuyType.MANIC, QUALANOR_OtherGuy.GuyType.RICH, QUALANOR_OtherGuy.GuyType.COOL,
			QUALANOR_OtherGuy.GuyType.SMART, QUALANOR_OtherGuy.GuyType.OTHER };
	}

	static void GameplaySuper()
	{
		QUALANOR_GameModeSuper super = GameplayLevel<QUALANOR_GameModeSuper>();
		super.modeName = "SHARPENED";
		super.speedThresholds = new float[] { 10, 15, 20 };
		super.speedGains = new float[] { 0.85f, 0.6f, 0.4f };
		super.swarmOrder = new QUALANOR_OtherGuy.GuyType[] {
			QUALANOR_OtherGuy.GuyType.OTHER, QUALANOR_OtherGuy.GuyType.SPECIAL, QUALANOR_OtherGuy.GuyType.OTHER,
			QUALANOR_OtherGuy.GuyType.IMPOSTER };
		super.normalTypes = new QUALANOR_OtherGuy.GuyType[] {
			QUALANOR_OtherGuy.GuyType.NORMAL, QUALANOR_OtherGuy.GuyType.SAD, QUALANOR_OtherGuy.GuyType.MANIC };
		super.specialTypes = new QUALANOR_OtherGuy.GuyType[] {
			QUALANOR_OtherGuy.GuyType.ANGRY, QUALANOR_OtherGuy.GuyType.RICH, QUALANOR_OtherGuy.GuyType.COOL,
			QUALANOR_OtherGuy.GuyType.SMART };
		super.bossTypes = new QUALANOR_OtherGuy.GuyType[] { QUALANOR_OtherGuy.GuyType.IMPOSTER };
		// Swarms come sooner and last longer than classic's, and start on one free place in the
		// crowd: each raises the guy limit for its length, so its guys have room.
		super.minSwarmDelay = 10;
		super.maxSwarmDelay = 20;
		super.minSwarmDuration = 10;
		super.maxSwarmDuration = 15;
		super.swarmThreshold = 1;
	}

	/// <summary>The whole scene, with a game mode of type T on the manager object; returns the mode.</summary>
	static T GameplayLevel<T>() where T : QUALANOR_GameMode
	{
		QUALANOR_GameplayManager manager = GameplayManagerObject();
		T mode = manager.gameObject.AddComponent<T>();
		ModeRules( mode );
		manager.mode = mode;
		GameObject prefabs = Prefabs( manager.gameObject );

		Camera cam = MainCamera( new Vector3( 0, 40, -30 ), Vector3.zero );
		cam.fieldOfView = manager.startingFOV;
		cam.gameObject.AddComponent<NoiseEffect>();
		cam.gameObject.AddComponent<ColorCorrectionCurves>();
		manager.particleCam = Obj<Camera>( "particleCam", cam.gameObject );
		manager.particleCam.fieldOfView = manager.startingFOV;

		manager.thisGuy = GameplayThisGuy( prefabs );
		cam.gameObject.AddComponent<LerpFollow>().target = manager.thisGuy.transform;

		GameObject deathEffect = Effect( "deathEffect", prefabs, 2 );
		Obj<ParticleSystem>( "particles", deathEffect );
		manager.imposter = Imposter( prefabs, deathEffect );
		manager.guyPrefabs = GuyPrefabs( manager.gameObject, prefabs, deathEffect );

		manager.startingGuys = new QUALANOR_OtherGuy[4];
		for ( int i = 0; i < manager.startingGuys.Length; ++i )
		{
			QUALANOR_OtherGuy guy = OtherGuy<QUALANOR_NormalGuy>( "startingGuys" + i, null, "Normal", deathEffect );
			guy.gameObject.layer = LayerMask.NameToLayer( "Enemy" );
			guy.transform.position = new Vector3( i % 2 == 0 ? -16 : 16, 0, i < 2 ? -16 : 16 );
			guy.transform.rotation = Quaternion.LookRotation( new Vector3( i % 2 == 0 ? 1 : -1, 0, i < 2 ? 1 : -1 ) );
			manager.startingGuys[i] = guy;
		}

		Walls( FieldHalf );
		manager.floor = GameplayFloor( prefabs );
		GameplayPickups( manager, prefabs );

		manager.rageFlame = Obj<ParticleSystem>( "rageFlame", manager.thisGuy.gameObject );
		manager.rageMusic = Music( "rageMusic" );
		manager.slowmoMusic = Music( "slowmoMusic" );
		manager.thatGuyArrow = Obj( "thatGuyArrow", null );
		manager.thatGuyArrow.AddComponent<UISprite>().spriteName = "ThatGuyArrow";
		manager.thatGuyArrow.AddComponent<Billboard>();
		manager.thatGuyArrow.SetActive( false );

		GameplayUI( manager );
		return mode;
	}

	/// <summary>The manager object and its parts: sound, flock manager, cooldowns, spawn points.</summary>
	static QUALANOR_GameplayManager GameplayManagerObject()
	{
		QUALANOR_GameplayManager manager = Obj<QUALANOR_GameplayManager>( "gameplayManager", null );
		manager.gameObject.AddComponent<AudioSource>();
		Obj<FlockManager>( "flockManager", manager.gameObject );
		manager.spawnCD = Obj<Cooldown>( "spawnCD", manager.gameObject );
		manager.spawnCD.cooldownDuration = 1;
		manager.spawnCD.cooldownMessage = "";
		manager.bombCD = Obj<Cooldown>( "bombCD", manager.gameObject );
		manager.bombCD.cooldownDuration = 1;
		manager.bombCD.cooldownMessage = "";

		manager.randomPoint = Obj<RandomPointInBounds>( "randomPoint", manager.gameObject );
		manager.randomPoint.extents = new Vector3( FieldHalf - 4, 0, FieldHalf - 4 );
		// The swarm point is moved for each swarm; its points come from its collider's bounds.
		manager.swarmPoint = Obj<RandomPointInBounds>( "swarmPoint", manager.gameObject );
		manager.swarmPoint.gameObject.AddComponent<BoxCollider>().size = new Vector3( 6, 0, 6 );
		manager.swarmPoint.colliderBased = true;
		return manager;
	}

	/// <summary>Classic's numbers; the super builder changes what it needs after.</summary>
	static void ModeRules( QUALANOR_GameMode mode )
	{
		mode.startTime = 60;
		mode.maxTime = 99;
		mode.thatGuyMulti = 0.25f;
		mode.maxSpeed = 20;
		mode.maxTurn = 240;
		mode.maxTurnAccel = 360;
		mode.minSwarmDelay = 15;
		mode.maxSwarmDelay = 25;
		mode.minSwarmDuration = 8;
		mode.maxSwarmDuration = 12;
		mode.swarmThreshold = 3;
	}

	/// <summary>
	/// This guy at the origin facing +z, with his dash cooldown, compass, after-images, knives,
	/// shake images, dash cursor, clones and shockwave.
	/// </summary>
	static QUALANOR_ThisGuy GameplayThisGuy( GameObject prefabs )
	{
		QUALANOR_ThisGuy guy = Obj<QUALANOR_ThisGuy>( "thisGuy", null );
		GameObject sprite = GuyBody( guy.gameObject, "ThisGuy", 0.75f );
		sprite.GetComponent<UISprite>().depth = 10;
		guy.startingSpeed = 8;
		guy.maxSpeed = 10;
		guy.accelerationRate = 5;
		guy.maxRotation = 120;
		guy.rotationAccelRate = 120;
		guy.startingRotation = 60;
		guy.dashCD = guy.gameObject.AddComponent<Cooldown>();
		guy.dashCD.cooldownDuration = 2;
		guy.dashCD.cooldownMessage = "";

		guy.compass = Obj<LookAt>( "compass", null );
		guy.compass.gameObject.AddComponent<UISprite>().spriteName = "Compass";

		GameObject afterImages = Obj( "afterImages", null );
		guy.afterImages = new CatchUp[3];
		for ( int i = 0; i < guy.afterImages.Length; ++i )
		{
			guy.afterImages[i] = Obj<CatchUp>( "afterImages" + i, afterImages );
			guy.afterImages[i].gameObject.AddComponent<UISprite>();
			guy.afterImages[i].target = sprite.transform;
			guy.afterImages[i].speed = 1 + i;
			guy.afterImages[i].deadzone = 0.5f;
			guy.afterImages[i].deactivateOnCaughtUp = true;
		}

		GameObject knives = Obj( "throwingKnifes", null );
		GameObject bounceEffect = Effect( "knifeBounceEffect", prefabs, 0 );
		bounceEffect.AddComponent<TimedDestruction>().delayTime = 0.5f;
		guy.throwingKnifes = new ThrowingKnife[8];
		for ( int i = 0; i < guy.throwingKnifes.Length; ++i )
		{
			guy.throwingKnifes[i] = Knife( "throwingKnifes" + i, knives, bounceEffect );
		}

		guy.shakeImages = new GameObject[3];
		for ( int i = 0; i < guy.shakeImages.Length; ++i )
		{
			guy.shakeImages[i] = Obj( "shakeImages" + i, guy.gameObject, new Vector3( 0, 1, 0 ) );
			guy.shakeImages[i].AddComponent<UISprite>();
			guy.shakeImages[i].AddComponent<Shake>().duration = 0;
			guy.shakeImages[i].AddComponent<Billboard>();
		}

		guy.dashCursor = Obj( "dashCursor", null );
		guy.dashCursor.AddComponent<UISprite>().spriteName = "DashCursor";
		guy.dashCursor.AddComponent<TimedActivation>().duration = 0.5f;

		guy.clones = Obj( "clones", guy.gameObject );
		guy.clones.AddComponent<TimedActivation>().duration = 5;
		for ( int i = 0; i < 2; ++i )
		{
			QUALANOR_ThisGuyClone clone = Obj<QUALANOR_ThisGuyClone>( "clone" + i, guy.clones );
			clone.transform.localPosition = new Vector3( i == 0 ? -3 : 3, 0, 0 );
			GuyBody( clone.gameObject, i == 0 ? "Yin" : "Yang", 0.75f );
			clone.rigidbody.isKinematic = true;
		}

		guy.shockwavePrefab = Obj( "shockwave", prefabs );
		guy.shockwavePrefab.tag = "Shockwave";
		guy.shockwavePrefab.layer = LayerMask.NameToLayer( "Projectile" );
		guy.shockwavePrefab.AddComponent<SphereCollider>().radius = 6;
		guy.shockwavePrefab.AddComponent<TimedFactoryDestruction>().delayTime = 0.3f;
		UnlimitedDashSound( guy );
		return guy;
	}

	/// <summary>A bomb knife: flies, bounces off walls, knifes guys, then its timer puts it away.</summary>
	static ThrowingKnife Knife( string name, GameObject parent, GameObject bounceEffect )
	{
		ThrowingKnife knife = Obj<ThrowingKnife>( name, parent );
		GameObject go = knife.gameObject;
		go.tag = "Knife";
		go.layer = LayerMask.NameToLayer( "Projectile" );
		go.AddComponent<Rigidbody>().useGravity = false;
		go.AddComponent<SphereCollider>().radius = 0.5f;
		go.AddComponent<AudioSource>().clip = Clip( "knifeWoosh" );
		go.AddComponent<TimedActivation>().duration = 1.5f;
		knife.bounceEffect = bounceEffect;
		Obj<ParticleSystem>( "particles", go );
		GameObject trail = Obj( "trail", go );
		trail.AddComponent<TrailRenderer>().time = 0.2f;
		go.AddComponent<SendActivation>().targets = new GameObject[] { trail };
		return knife;
	}

	/// <summary>A blank effect prefab: a billboard, and a timed end when delay is above 0.</summary>
	static GameObject Effect( string name, GameObject prefabs, float delay )
	{
		GameObject effect = Obj( name, prefabs );
		effect.AddComponent<Billboard>();
		if ( delay > 0 )
		{
			effect.AddComponent<TimedFactoryDestruction>().delayTime = delay;
		}
		return effect;
	}

	static AudioSource Music( string name )
	{
		AudioSource music = Obj<AudioSource>( name, null );
		music.clip = Clip( name, 60 );
		music.loop = true;
		music.volume = 0;
		// Plays on awake, silent: the game only fades it in and out.
		music.Play();
		return music;
	}

	/// <summary>Body, sound, sprite, death effect, spawn cooldown (its message ends the spawn) and timed removal once dead.</summary>
	static T Guy<T>( string name, GameObject parent, string animPrefix, GameObject deathEffect ) where T : QUALANOR_OtherGuy
	{
		T guy = Obj<T>( name, parent );
		GuyBody( guy.gameObject, animPrefix, 0.75f );
		guy.deathEffect = deathEffect;
		guy.spawnCD = guy.gameObject.AddComponent<Cooldown>();
		guy.spawnCD.cooldownDuration = 1;
		guy.spawnCD.cooldownMessage = "Spawned";
		guy.timedDestruction = guy.gameObject.AddComponent<TimedFactoryDestruction>();
		guy.timedDestruction.delayTime = 3;
		guy.timedDestruction.enabled = false;
		return guy;
	}

	/// <summary>
	/// What every other guy has beyond Guy's parts: his speeds, awareness (its own kinematic body
	/// keeps its triggers off the guy) and the that-guy marker (a press dashes to him).
	/// </summary>
	static T OtherGuy<T>( string name, GameObject parent, string animPrefix, GameObject deathEffect ) where T : QUALANOR_OtherGuy
	{
		T guy = Guy<T>( name, parent, animPrefix, deathEffect );
		GameObject go = guy.gameObject;
		guy.startingSpeed = 3;
		guy.maxSpeed = 6;
		guy.accelerationRate = 2;
		guy.maxRotation = 90;
		guy.startingRotation = 30;
		guy.alertFade = 1;

		GameObject awareness = Obj( "awareness", go );
		awareness.layer = LayerMask.NameToLayer( "Awareness" );
		awareness.AddComponent<SphereCollider>().radius = 5;
		Rigidbody body = awareness.AddComponent<Rigidbody>();
		body.isKinematic = true;
		body.useGravity = false;

		guy.thatGuySphere = Obj( "thatGuySphere", go );
		UISendMessageOnPress press = guy.thatGuySphere.AddComponent<UISendMessageOnPress>();
		press.target = go;
		press.functionName = "ThatGuyClicked";
		guy.thatGuySphere.SetActive( false );
		return guy;
	}

	/// <summary>One prefab of every kind, equally weighted, in the manager's RandomObject.</summary>
	static RandomObject GuyPrefabs( GameObject manager, GameObject prefabs, GameObject deathEffect )
	{
		QUALANOR_AngryGuy angry = OtherGuy<QUALANOR_AngryGuy>( "angryGuy", prefabs, "Angry", deathEffect );
		angry.bottlePrefab = Bottle( prefabs );
		AngryGuyParts( angry );
		QUALANOR_ManicGuy manic = OtherGuy<QUALANOR_ManicGuy>( "manicGuy", prefabs, "Manic", deathEffect );
		manic.minTurnDuration = 0.5f;
		manic.maxTurnDuration = 1.5f;
		manic.straightChance = 0.3f;
		QUALANOR_RichGuy rich = OtherGuy<QUALANOR_RichGuy>( "richGuy", prefabs, "Rich", deathEffect );
		Dispenser dispenser = Obj<Dispenser>( "dispenser", rich.gameObject );
		dispenser.item = PointsPickup( "dollar", prefabs, QUALANOR_PointsPickup.PickupType.DOLLAR, 25 );
		dispenser.delayTime = 0.5f;
		dispenser.dispenseOnStart = true;
		QUALANOR_CoolGuy cool = OtherGuy<QUALANOR_CoolGuy>( "coolGuy", prefabs, "Cool", deathEffect );
		cool.gameObject.AddComponent<Flocking>().separationDistance = 2;
		QUALANOR_SmartGuy smart = OtherGuy<QUALANOR_SmartGuy>( "smartGuy", prefabs, "Smart", deathEffect );
		smart.beakerPrefab = Obj( "beaker", prefabs );
		smart.beakerPrefab.AddComponent<TimedFactoryDestruction>().delayTime = 2;
		Obj<Billboard>( "sprite", smart.beakerPrefab ).gameObject.AddComponent<UISprite>();

		RandomObject set = Obj<RandomObject>( "guyPrefabs", manager );
		set.objectSet = new GameObject[] {
			OtherGuy<QUALANOR_NormalGuy>( "normalGuy", prefabs, "Normal", deathEffect ).gameObject,
			OtherGuy<QUALANOR_SadGuy>( "sadGuy", prefabs, "Sad", deathEffect ).gameObject,
			angry.gameObject, manic.gameObject, rich.gameObject, cool.gameObject, smart.gameObject };
		set.weights = new int[] { 1, 1, 1, 1, 1, 1, 1 };
		return set;
	}

	/// <summary>The angry guy's bottle: falls and shatters on the floor.</summary>
	static GameObject Bottle( GameObject prefabs )
	{
		QUALANOR_Bottle bottle = Obj<QUALANOR_Bottle>( "bottle", prefabs );
		bottle.gameObject.AddComponent<Rigidbody>();
		bottle.gameObject.AddComponent<SphereCollider>().radius = 0.25f;
		bottle.gameObject.AddComponent<AudioSource>().clip = Clip( "bottleBreak" );
		SpinningSprite( bottle.gameObject );
		bottle.shatterEffect = Effect( "shatterEffect", prefabs, 0.5f );
		return bottle.gameObject;
	}

	/// <summary>
	/// A billboarded sprite under a spinning pivot: the billboard keeps facing the camera and, with
	/// its up read in the pivot's space, turns as the pivot spins.
	/// </summary>
	static void SpinningSprite( GameObject go )
	{
		GameObject spin = Obj( "spin", go, new Vector3( 0, 1, 0 ) );
		spin.AddComponent<RandomSpin>();
		Obj<Billboard>( "sprite", spin ).gameObject.AddComponent<UISprite>();
	}

	/// <summary>The challenger: never that guy, on his own timer, drops a knife pickup when he dies.</summary>
	static QUALANOR_ThisGuyImposter Imposter( GameObject prefabs, GameObject deathEffect )
	{
		QUALANOR_ThisGuyImposter imposter = Guy<QUALANOR_ThisGuyImposter>( "imposter", null, "Imposter", deathEffect );
		GameObject go = imposter.gameObject;
		// His first swarm brings him in from a corner, facing the middle.
		go.transform.position = new Vector3( -FieldHalf + 4, 0, FieldHalf - 4 );
		go.transform.rotation = Quaternion.LookRotation( new Vector3( 1, 0, -1 ) );
		imposter.canBeThatGuy = false;
		imposter.pointValue = 1000;
		imposter.startingSpeed = 8;
		imposter.maxSpeed = 10;
		imposter.maxRotation = 120;
		imposter.startingRotation = 60;
		imposter.startingTime = 10;
		imposter.maxTime = 10;
		imposter.thatGuyTime = 3;
		imposter.notThatGuyTime = 1;
		imposter.levelMod = 0.5f;

		QUALANOR_ImposterKnife knife = Obj<QUALANOR_ImposterKnife>( "imposterKnife", prefabs );
		knife.gameObject.layer = LayerMask.NameToLayer( "Pickup" );
		knife.impaleSprite = "KnifeImpaled";
		knife.gameObject.AddComponent<Rigidbody>().useGravity = false;
		knife.gameObject.AddComponent<SphereCollider>().radius = 0.5f;
		knife.gameObject.AddComponent<AudioSource>().clip = Clip( "knifeLand" );
		knife.gameObject.AddComponent<FakeGravity>().fakeGravity = new Vector3( 0, -20, 0 );
		SpinningSprite( knife.gameObject );
		knife.pickupEffect = Effect( "knifePickupEffect", prefabs, 0.5f );
		imposter.knife = knife.gameObject;

		go.SetActive( false );
		return imposter;
	}

	/// <summary>
	/// The floor lays its 16 by 16 tiles at Start; the floor object itself takes taps (no collider,
	/// so it stays out of the triggers). The tiles lie under the guys' feet (y -0.75, their
	/// bodies' radius), so what is dropped where a guy stands falls to them.
	/// </summary>
	static QUALANOR_Floor GameplayFloor( GameObject prefabs )
	{
		QUALANOR_Floor floor = Obj<QUALANOR_Floor>( "floor", null );
		floor.transform.position = new Vector3( -FieldHalf + TileSize / 2, -0.75f, -FieldHalf + TileSize / 2 );
		floor.tileColors = new Color[] { new Color( 0.1f, 0.1f, 0.1f ), new Color( 0.9f, 0.9f, 0.9f ), new Color( 1, 0, 0 ),
			new Color( 1, 0.5f, 0 ), new Color( 1, 1, 0 ), new Color( 0, 1, 0 ), new Color( 0, 0, 1 ), new Color( 0.6f, 0, 1 ) };
		floor.grid = floor.gameObject.AddComponent<GridInstantiater>();
		floor.grid.parentTrans = floor.transform;
		floor.grid.tableWidth = 16;
		floor.grid.normalOffset = new Vector3( TileSize, 0, 0 );
		floor.grid.nextRowOffset = new Vector3( 0, 0, TileSize );

		QUALANOR_FloorTile tile = Obj<QUALANOR_FloorTile>( "floorTile", prefabs );
		tile.gameObject.layer = LayerMask.NameToLayer( "Floor" );
		tile.gameObject.AddComponent<BoxCollider>().size = new Vector3( TileSize, 0.2f, TileSize );
		tile.mainSprite = Obj<UISprite>( "mainSprite", tile.gameObject );
		tile.mainSprite.gameObject.AddComponent<TweenScaleTo>().scale = 1.2f;
		tile.outlineSprite = Obj<UISprite>( "outlineSprite", tile.gameObject );
		tile.outlineSprite.gameObject.AddComponent<TimedActivation>().duration = 1;
		floor.grid.gridElement = tile.gameObject;
		return floor;
	}

	/// <summary>
	/// The HUD (score, multiplier, time bar, dash and bomb buttons, countdown, knife messages,
	/// overlays, tips, controls), the pause menu and the end screen, under QUALANOR_UI.
	/// </summary>
	static void GameplayUI( QUALANOR_GameplayManager manager )
	{
		UICamera uiCamera = UICam();
		uiCamera.transform.position = UIRoot + new Vector3( 0, 0, -100 );

		QUALANOR_UI ui = Obj<QUALANOR_UI>( "ui", null );
		ui.transform.position = UIRoot;
		GameObject go = ui.gameObject;

		ui.gameplayUI = Obj( "gameplayUI", go );
		Shake uiShake = ui.gameplayUI.AddComponent<Shake>();
		uiShake.duration = 0.3f;
		uiShake.magnitude = 5;
		uiShake.target = go;
		uiShake.finishMessage = "ShakeUICallback";
		GameObject top = Anchor( "topAnchor", ui.gameplayUI, new Vector3( 0, 280, 0 ) );
		GameObject bottomLeft = Anchor( "bottomLeftAnchor", ui.gameplayUI, new Vector3( -380, -280, 0 ) );
		GameObject bottomRight = Anchor( "bottomRightAnchor", ui.gameplayUI, new Vector3( 380, -280, 0 ) );
		GameObject center = Anchor( "centerAnchor", ui.gameplayUI, Vector3.zero );

		ui.scoreObject = Obj( "scoreObject", top, new Vector3( -300, 0, 0 ) );
		ui.scoreObject.AddComponent<TweenScaleTo>();
		ui.scoreLabels = new UILabel[] { Label( "scoreLabels0", ui.scoreObject, "0" ) };
		ui.multiObject = Obj( "multiObject", top, new Vector3( 300, 0, 0 ) );
		ui.multiObject.AddComponent<TweenScaleTo>();
		ui.multiLabels = new UILabel[] { Label( "multiLabels0", ui.multiObject, "1" ) };

		ui.timeBarObject = Obj( "timeBarObject", top, new Vector3( -100, -30, 0 ) );
		ui.timeBarObject.AddComponent<Shake>().magnitude = 5;
		ui.timeBar = Obj<UIFilledSprite>( "timeBar", ui.timeBarObject );
		ui.timeBar.fillDirection = UIFilledSprite.FillDirection.Horizontal;
		ui.timeBar.transform.localScale = new Vector3( 200, 20, 1 );
		ui.timeBarHighlight = Obj( "timeBarHighlight", ui.timeBarObject );
		ui.timeBarHighlight.transform.localScale = new Vector3( 10, 20, 1 );
		ui.timeBarHighlight.AddComponent<UISprite>();
		ui.timeBarHighlight.AddComponent<LinearMove>().speed = 400;
		DeactivateLocation stop = ui.timeBarHighlight.AddComponent<DeactivateLocation>();
		stop.local = true;
		stop.buffer = 1;
		ui.timeBarScale = Obj( "timeBarScale", ui.timeBarObject );
		ui.lifeBarColors = new Color[] { new Color( 0, 1, 0 ), new Color( 1, 1, 0 ), new Color( 1, 0, 0 ) };
		ui.lifeBarThresholds = new float[] { 1, 0.5f, 0.2f };

		ui.dashCD = Obj( "dashCD", bottomRight, new Vector3( -100, 100, 0 ) );
		ui.dashCD.AddComponent<TweenScaleTo>();
		ui.dashCD.AddComponent<RandomSpin>().spinOnEnable = false;
		ui.dashCD.AddComponent<Shake>().magnitude = 5;
		ui.dashCD.AddComponent<AudioSource>().clip = Clip( "cantDoThat" );
		ui.dashFill = Obj<UIFilledSprite>( "dashFill", ui.dashCD );
		ui.dashPowerupFill = Obj<UIFilledSprite>( "dashPowerupFill", ui.dashCD );
		ui.dashPowerupFill.fillDirection = UIFilledSprite.FillDirection.Radial180;

		ui.bombCount = Obj( "bombCount", bottomLeft, new Vector3( 120, 180, 0 ) );
		ui.bombCount.AddComponent<BoxCollider>().size = new Vector3( 80, 80, 1 );
		UIButtonMessage bomb = ui.bombCount.AddComponent<UIButtonMessage>();
		bomb.target = manager.gameObject;
		bomb.functionName = "BombPressed";
		ui.bombCount.AddComponent<TweenScaleTo>();
		ui.bombCount.AddComponent<Shake>().magnitude = 5;
		ui.bombCount.AddComponent<AudioSource>().clip = Clip( "cantDoThat" );
		Obj<LayerLabel>( "bombLabel", ui.bombCount ).gameObject.AddComponent<UILabel>();
		Obj<UIFilledSprite>( "bombFill", ui.bombCount );
		ui.bombTip = Label( "bombTip", bottomLeft, "TAP: BOMB" ).gameObject;
		ui.bombTip.transform.localPosition = ui.bombCount.transform.localPosition;

		Button( "pauseButton", top, "PAUSE", go, "PausePressed" ).transform.localPosition = new Vector3( 360, -30, 0 );

		ui.countdownLabels = Obj<LayerLabel>( "countdownLabels", center );
		ui.countdownLabels.gameObject.AddComponent<UILabel>();
		ui.countdownLabels.gameObject.AddComponent<TweenScaleTo>();
		ui.countdownLabels.gameObject.AddComponent<AudioSource>().clip = Clip( "countdownTick" );

		KnifeMessages( center );

		ui.rageOverlay = Obj( "rageOverlay", center );
		ui.rageOverlay.AddComponent<UISprite>();
		ui.slowdownOverlay = Obj( "slowdownOverlay", center );
		ui.slowdownOverlay.AddComponent<UISprite>();

		UILabel tip = Label( "startupTips0", center, "" );
		tip.transform.localPosition = new Vector3( 0, -100, 0 );
		tip.gameObject.AddComponent<RandomLabel>().randomStrings = new string[] {
			"KNIFE THAT GUY", "TAP THE FLOOR TO DASH", "DON'T KNIFE THE WRONG GUY", "CROSS TILES TO CHANGE THEIR COLOUR" };
		ui.startupTips = new GameObject[] { tip.gameObject, ui.bombTip };

		ClassicControls( ui, bottomLeft, manager.gameObject );
		JoystickControls( ui, bottomRight, uiCamera.camera );

		ui.pauseMenu = GameplayPauseMenu( go );
		ui.endGameUI = EndGameScreen( go );
		GameplayHelpers( manager, ui );
	}

	static GameObject Anchor( string name, GameObject parent, Vector3 localPosition )
	{
		GameObject anchor = Obj( name, parent, localPosition );
		anchor.AddComponent<UIAnchor>();
		return anchor;
	}

	/// <summary>
	/// The knife messages, one child each in KnifeMessages order (ObjectSelector selects by the
	/// enum's value), each shown for a moment.
	/// </summary>
	static void KnifeMessages( GameObject parent )
	{
		GameObject selector = Obj<ObjectSelector>( "knifeMessage", parent ).gameObject;
		selector.transform.localPosition = new Vector3( 0, 100, 0 );
		string[] texts = { "CORRECT!", "WRONG GUY!", "RAGE!", "UNLIMITED DASH!", "COINS!", "TIME!", "SLOW DOWN!",
			"BOMB!", "YIN...", "...YANG", "RAGE KILL!", "YIN YANG!", "STOLEN!", "A CHALLENGER APPEARS!",
			"CHALLENGER WINS!", "THIS GUY WINS!", "MAX SPEED!" };
		for ( int i = 0; i < texts.Length; ++i )
		{
			UILabel message = Label( ( (QUALANOR_UI.KnifeMessages)i ).ToString(), selector, texts[i] );
			message.gameObject.AddComponent<TimedActivation>().duration = 1.5f;
		}
	}

	/// <summary>Turn buttons: each press and release sends LeftPressed or RightPressed to the manager.</summary>
	static void ClassicControls( QUALANOR_UI ui, GameObject parent, GameObject manager )
	{
		GameObject controls = Obj( "classicControls0", parent );
		string[] names = { "leftButton", "rightButton" };
		string[] functions = { "LeftPressed", "RightPressed" };
		for ( int i = 0; i < 2; ++i )
		{
			GameObject button = Obj( names[i], controls, new Vector3( 60 + 120 * i, 60, 0 ) );
			button.AddComponent<UISprite>().spriteName = names[i];
			button.AddComponent<BoxCollider>().size = new Vector3( 100, 100, 1 );
			UISendMessageOnPress press = button.AddComponent<UISendMessageOnPress>();
			press.target = manager;
			press.functionName = functions[i];
		}
		ui.classicControls = new GameObject[] { controls };
	}

	/// <summary>
	/// The on-screen stick, with its dash and dash-powerup fills; hidden in classic. It sits on the
	/// dash button at the bottom right, the bomb button on the left; the left scheme swaps them.
	/// </summary>
	static void JoystickControls( QUALANOR_UI ui, GameObject parent, Camera uiCamera )
	{
		GameObject controls = Obj( "joystickControls0", parent, new Vector3( -100, 100, 0 ) );
		VirtualJoystick stick = Obj<VirtualJoystick>( "joystick", controls );
		stick.gameObject.AddComponent<BoxCollider>().size = new Vector3( 200, 200, 1 );
		stick.stickRadius = 50;
		stick.cam = uiCamera;
		stick.slideObject = Obj( "slideObject", stick.gameObject );
		stick.slideObject.AddComponent<UISprite>();
		Obj<UIFilledSprite>( "joystickDashFill", stick.gameObject ).fillDirection = UIFilledSprite.FillDirection.Radial360;
		Obj<UIFilledSprite>( "joystickPowerupFill", stick.gameObject ).fillDirection = UIFilledSprite.FillDirection.Radial180;
		ui.joystickControls = new GameObject[] { controls };
		ui.joystickTip = Label( "joystickTip", controls, "DRAG TO STEER" ).gameObject;
	}

	static GameObject GameplayPauseMenu( GameObject parent )
	{
		QUALANOR_PauseMenu menu = Obj<QUALANOR_PauseMenu>( "pauseMenu", parent );
		menu.gameObject.AddComponent<AudioSource>();
		Label( "pauseTitle", menu.gameObject, "PAUSED" ).transform.localPosition = new Vector3( 0, 80, 0 );
		menu.optionObjects = OptionLabels( "optionObjects", menu.gameObject, "RESUME", "EXIT" );
		menu.cursor = Obj( "cursor", menu.gameObject );
		return menu.gameObject;
	}

	/// <summary>
	/// The end screen: final score, time and six stat rows, each with a mark (new best, almost,
	/// neither); then high scores or play again.
	/// </summary>
	static QUALANOR_EndGameUI EndGameScreen( GameObject parent )
	{
		QUALANOR_EndGameUI end = Obj<QUALANOR_EndGameUI>( "endGameUI", parent );
		GameObject go = end.gameObject;
		go.AddComponent<AudioSource>();
		end.bgSprite = Obj<UISprite>( "bgSprite", go );
		end.scoreObject = StatRow( "endScoreObject", go, 160 );
		end.timeObject = StatRow( "endTimeObject", go, 120 );
		end.generalStatObjects = new GameObject[6];
		for ( int i = 0; i < end.generalStatObjects.Length; ++i )
		{
			end.generalStatObjects[i] = StatRow( "generalStatObjects" + i, go, 70 - 30 * i );
		}
		end.checkKeys = new string[] { "MostThatGuysKnifed", "MostGuysKnifed", "HighestMulti", "MostKilledByThisGuy",
			"MostKilledInDash", "MostKilledByKnife", "MostKilledInRage", "MostKilledByYinYang", "MostKilledByShockwave",
			"MostCoinsCollected", "MostClocksCollected", "MostDollarsCollected" };
		end.optionObjects = OptionLabels( "optionObjects", go, "HIGH SCORES", "PLAY AGAIN" );
		end.optionObjects[0].transform.localPosition = new Vector3( -150, -140, 0 );
		end.optionObjects[1].transform.localPosition = new Vector3( 150, -140, 0 );
		end.cursor = Obj( "cursor", go );
		end.initialDelay = 1;
		return end;
	}

	/// <summary>A name, a value, and a mark toggled between new best, almost and nothing.</summary>
	static GameObject StatRow( string name, GameObject parent, float y )
	{
		NameValuePair row = Obj<NameValuePair>( name, parent );
		row.transform.localPosition = new Vector3( 0, y, 0 );
		row.nameLabel = Label( name + "Name", row.gameObject, "" );
		row.valueLabel = Label( name + "Value", row.gameObject, "" );
		row.valueLabel.transform.localPosition = new Vector3( 200, 0, 0 );
		UILabel mark = Label( name + "Mark", row.gameObject, "" );
		mark.transform.localPosition = new Vector3( 300, 0, 0 );
		mark.gameObject.AddComponent<ToggleLabel>().toggleStrings = new string[] { "NEW BEST!", "ALMOST!", "" };
		return row.gameObject;
	}
}
