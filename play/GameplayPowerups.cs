using UnityEngine;

/// <summary>
/// The gameplay scenes' power-up parts: the yellow tile's coin
/// burst, the green tile's clock, the points popup and the kill effects of the yin-yang clones,
/// the shockwave and the bomb knives, the falling pickups that coins, dollars and clocks are, the
/// unlimited dash's sound, and the angry guy's drink and charge.
/// </summary>
public static partial class Scenes
{
	/// <summary>Coins (a burst of coin pickups), the clock, the points popup and the death effects.</summary>
	static void GameplayPickups( QUALANOR_GameplayManager manager, GameObject prefabs )
	{
		Dispenser coins = Obj<Dispenser>( "coin", prefabs );
		coins.item = PointsPickup( "coinPickup", prefabs, QUALANOR_PointsPickup.PickupType.COIN, 10 );
		coins.minDispensed = 3;
		coins.maxDispensed = 5;
		coins.dispenseOnStart = true;
		coins.destroyOnCompletion = true;
		manager.coin = coins.gameObject;

		QUALANOR_TimePickup clock = FallingPickup<QUALANOR_TimePickup>( "timePickup", prefabs );
		clock.time = 5;
		manager.timePickup = clock.gameObject;

		manager.pointsPopup = Effect( "pointsPopup", prefabs, 1 );
		manager.pointsPopup.AddComponent<LayerLabel>();
		Obj<UILabel>( "pointsLabel", manager.pointsPopup );

		// The guy's death spins this root, so the billboard sits on a child that it turns.
		manager.yinYangEffect = Obj( "yinYangEffect", prefabs );
		manager.yinYangEffect.AddComponent<TimedFactoryDestruction>().delayTime = 1;
		manager.yinYangEffect.AddComponent<RandomSpin>();
		Obj<Billboard>( "sprite", manager.yinYangEffect ).gameObject.AddComponent<UISprite>();
		Obj<TrailRenderer>( "trail", manager.yinYangEffect ).gameObject.AddComponent<LinearMove>();
		manager.shockwaveEffect = Effect( "shockwaveEffect", prefabs, 1 );
		manager.throwingKnifeEffect = Effect( "throwingKnifeEffect", prefabs, 1 );
		Obj<ParticleSystem>( "particles", manager.throwingKnifeEffect );
	}

	static GameObject PointsPickup( string name, GameObject prefabs, QUALANOR_PointsPickup.PickupType type, int points )
	{
		QUALANOR_PointsPickup pickup = FallingPickup<QUALANOR_PointsPickup>( name, prefabs );
		pickup.pickupType = type;
		pickup.points = points;
		return pickup.gameObject;
	}

	/// <summary>
	/// This guy's own sound is the loop that unlimited dashing plays (and pauses when it ends).
	/// </summary>
	static void UnlimitedDashSound( QUALANOR_ThisGuy guy )
	{
		guy.audio.clip = Clip( "dashLoop" );
		guy.audio.loop = true;
	}

	/// <summary>
	/// The angry guy's drink and charge: the clip his sound plays while he drinks, his sprite's
	/// shake, which lasts the drink (its time scale follows his, as the drink's timer does), and a
	/// quick start, so that from a standstill the charge reaches its speed within a second.
	/// </summary>
	static void AngryGuyParts( QUALANOR_AngryGuy angry )
	{
		angry.accelerationRate = 20;
		angry.audio.clip = Clip( "drinking", angry.chargeDelay );
		Shake shake = angry.GetComponentsInChildren<Shake>( true )[0];
		shake.duration = angry.chargeDelay;
		shake.magnitude = 0.2f;
	}

	/// <summary>
	/// A pickup that falls by fake gravity from where it is dropped (the floor lies under the guys'
	/// feet), lands on the floor, and is pulled toward this guy by its attractor once it falls.
	/// Its fake gravity comes before the pickup's own script, so the first falling step already
	/// switches the attractor on, before that step's triggers: this guy standing in its reach when
	/// it drops is seen entering it. The attractor's reach has its own kinematic body, so its
	/// triggers reach only this guy and not the pickup (which would land on them or bounce off a
	/// wall five units away).
	/// </summary>
	static T FallingPickup<T>( string name, GameObject prefabs ) where T : Pickup
	{
		GameObject go = Obj( name, prefabs );
		go.layer = LayerMask.NameToLayer( "Pickup" );
		go.AddComponent<Rigidbody>().useGravity = false;
		go.AddComponent<SphereCollider>().radius = 0.5f;
		go.AddComponent<FakeGravity>().fakeGravity = new Vector3( 0, -20, 0 );
		T pickup = go.AddComponent<T>();

		Attractor attractor = Obj<Attractor>( "attractor", go );
		attractor.gameObject.layer = LayerMask.NameToLayer( "Attractor" );
		attractor.gameObject.AddComponent<SphereCollider>().radius = 5;
		Rigidbody reach = attractor.gameObject.AddComponent<Rigidbody>();
		reach.isKinematic = true;
		reach.useGravity = false;
		attractor.attractorParent = go.transform;
		attractor.startingSpeed = 5;
		attractor.acceleration = 40;
		attractor.maxSpeed = 40;

		GameObject sprite = Obj( "sprite", go, new Vector3( 0, 1, 0 ) );
		sprite.AddComponent<UISprite>();
		sprite.AddComponent<Billboard>();
		pickup.pickupEffect = Obj( name + "Effect", prefabs );
		pickup.pickupEffect.AddComponent<Billboard>();
		pickup.pickupEffect.AddComponent<TimedDestruction>().delayTime = 0.5f;
		return pickup;
	}
}
