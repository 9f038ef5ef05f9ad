using UnityEngine;

/// <summary>
/// The small helper components, where the game's scenes use them. The
/// game was made for touch screens: on the desktop platforms the bomb tip names the key instead,
/// and the pause button gives way to esc and p. Guys are drawn nearer the camera the lower their
/// z, a kill zone under the floor puts away what falls off it, and on the title the main camera
/// shows the title guy in a frame of the menu, with a guy following him.
/// </summary>
public static partial class Scenes
{
	static readonly RuntimePlatform[] Desktops = {
		RuntimePlatform.WindowsPlayer, RuntimePlatform.OSXPlayer, RuntimePlatform.LinuxPlayer,
		RuntimePlatform.WindowsEditor, RuntimePlatform.OSXEditor };

	static void GameplayHelpers( QUALANOR_GameplayManager manager, QUALANOR_UI ui )
	{
		AlternateText bombTip = ui.bombTip.AddComponent<AlternateText>();
		bombTip.text = "SPACE: BOMB";
		bombTip.platforms = Desktops;
		PlayerLoop.Find( "pauseButton" ).AddComponent<PlatformDisable>().platforms = Desktops;

		foreach ( GameObject guy in manager.guyPrefabs.objectSet )
		{
			DepthByDistance( guy );
		}
		foreach ( QUALANOR_OtherGuy guy in manager.startingGuys )
		{
			DepthByDistance( guy.gameObject );
		}
		DepthByDistance( manager.imposter.gameObject );
		DepthByDistance( manager.thisGuy.gameObject );

		Killzone killzone = Obj<Killzone>( "killzone", null );
		killzone.transform.position = new Vector3( 0, -20, 0 );
		killzone.gameObject.AddComponent<BoxCollider>().size = new Vector3( FieldHalf * 4, 10, FieldHalf * 4 );
	}

	/// <summary>The guy's sprite is drawn over those farther up the field (higher z).</summary>
	static void DepthByDistance( GameObject guy )
	{
		DistanceDepth depth = guy.transform.Find( "sprite" ).gameObject.AddComponent<DistanceDepth>();
		depth.minZ = -FieldHalf;
		depth.maxZ = FieldHalf;
		depth.depthMin = 10;
		depth.depthRange = 64;
	}

	/// <summary>
	/// The title's main camera draws into the frame between two corners of the menu, and a guy
	/// follows the title guy at a distance.
	/// </summary>
	static void TitleHelpers( QUALANOR_MainMenu menu )
	{
		GameObject frame = Obj( "titleFrame", menu.gameObject );
		UIViewport viewport = Camera.main.gameObject.AddComponent<UIViewport>();
		viewport.sourceCamera = UICamera.mainCamera;
		viewport.topLeft = Obj( "titleTopLeft", frame, new Vector3( -200, 250, 0 ) ).transform;
		viewport.bottomRight = Obj( "titleBottomRight", frame, new Vector3( 200, 20, 0 ) ).transform;

		DistanceFollow follower = Obj<DistanceFollow>( "titleFollower", null );
		follower.transform.position = new Vector3( 0, 0, -8 );
		GameObject sprite = Obj( "sprite", follower.gameObject, new Vector3( 0, 1, 0 ) );
		sprite.AddComponent<UISprite>().spriteName = "NormalWalk0";
		sprite.AddComponent<Billboard>();
		follower.target = menu.thisGuy.transform;
		follower.followDistance = 4;
		follower.speed = 3;
	}
}
