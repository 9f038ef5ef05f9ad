using UnityEngine;

public static partial class Scenes
{
	/// <summary>
	/// Up and down pick START or MAIN MENU; left and right page between the modes, whose scenes come
	/// first in loadScenes, in page order, with the main menu last.
	/// </summary>
	static void GameModeMenu()
	{
		QUALANOR_GameModeMenu menu = Obj<QUALANOR_GameModeMenu>( "gameModeMenu", null );
		menu.gameObject.AddComponent<AudioSource>();
		menu.optionObjects = OptionLabels( "optionObjects", menu.gameObject, "START", "MAIN MENU" );
		menu.cursor = Obj( "cursor", menu.gameObject );
		menu.loadScenes = new string[] { "QUALANOR_Gameplay", "QUALANOR_GameplaySuper", "QUALANOR_MainMenu" };

		ActivationSelector modes = menu.gameObject.AddComponent<ActivationSelector>();
		modes.onStart = true;
		modes.selectionObjects = OptionLabels( "selectionObjects", menu.gameObject, "CLASSIC", "SHARPENED" );
	}

	/// <summary>Loads the level that GameManager.LoadLevel stored.</summary>
	static void Loading()
	{
		Obj<LoadingScreen>( "loadingScreen", null );
	}

	/// <summary>
	/// The list (controls, power-ups, guys, exit) and, hidden until picked, a page for each of the
	/// first three: a PageMenu whose left and right step through its own sub-pages, and whose one
	/// option (or esc) goes back to the list. The list is made first, so the frame a page hands back
	/// to it is not read twice.
	/// </summary>
	static void HowToPlay()
	{
		QUALANOR_HowToPlayMenu menu = Obj<QUALANOR_HowToPlayMenu>( "howToPlayMenu", null );
		menu.gameObject.AddComponent<AudioSource>();
		menu.optionObjects = OptionLabels( "optionObjects", menu.gameObject, "CONTROLS", "POWER-UPS", "GUYS", "EXIT" );
		menu.cursor = Obj( "cursor", menu.gameObject );

		ActivationSelector pages = menu.gameObject.AddComponent<ActivationSelector>();
		pages.selectionObjects = new GameObject[] {
			HowToPlayPage( "pages0", "LEFT AND RIGHT TURN THIS GUY", "TAP THE FLOOR OR THAT GUY TO DASH", "SPACE THROWS A BOMB" ),
			HowToPlayPage( "pages1", "RED: RAGE", "ORANGE: UNLIMITED DASH", "YELLOW: COINS", "GREEN: TIME", "BLUE: SLOWDOWN", "PURPLE: BOMB", "BLACK AND WHITE: YIN YANG" ),
			HowToPlayPage( "pages2", "KNIFE THAT GUY", "NORMAL AND SMART GUYS TURN AWAY", "SAD GUYS TURN TOWARD YOU", "ANGRY GUYS DRINK AND CHARGE", "MANIC GUYS TURN AT RANDOM", "RICH GUYS FLEE", "COOL GUYS FLOCK" ) };
	}

	static GameObject HowToPlayPage( string name, params string[] subPages )
	{
		PageMenu page = Obj<PageMenu>( name, null );
		page.gameObject.AddComponent<AudioSource>();
		page.optionObjects = OptionLabels( "optionObjects", page.gameObject, "BACK" );
		page.gameObject.AddComponent<ActivationSelector>().selectionObjects = OptionLabels( "selectionObjects", page.gameObject, subPages );
		page.gameObject.SetActive( false );
		return page.gameObject;
	}

	/// <summary>
	/// The options panel (control-scheme check boxes, mute, credits, a music button, back) and the credits
	/// panel with its own music. QUALANOR_Options hides the credits and their return button at start.
	/// The control choices are the message `send optionsMenu ControlsButtonPressed 0|1|2`.
	/// </summary>
	static void Options()
	{
		UICam();
		QUALANOR_Options menu = Obj<QUALANOR_Options>( "optionsMenu", null );
		menu.options = Obj( "options", menu.gameObject );
		menu.gameObject.AddComponent<ActivationSelector>().selectionObjects =
			OptionLabels( "selectionObjects", menu.options, "CLASSIC", "JOYSTICK LEFT", "JOYSTICK RIGHT" );
		menu.muteButton = Button( "muteButton", menu.options, "", menu.gameObject, "MutePressed" ).AddComponent<ToggleLabel>();
		menu.muteButton.toggleStrings = new string[] { "MUTE: ON", "MUTE: OFF" };
		Button( "creditsButton", menu.options, "CREDITS", menu.gameObject, "CreditsPressed" );
		Button( "backButton", menu.options, "BACK", menu.gameObject, "ReturnPressed" );
		GameObject music = Label( "changeMusicButton", menu.options, "MUSIC" ).gameObject;
		music.AddComponent<BoxCollider>();
		music.AddComponent<ChangeMusicButton>().song = Clip( "themeMusic", 60 );

		menu.returnButton = Button( "returnButton", menu.gameObject, "RETURN", menu.gameObject, "ReturnPressed" );

		QUALANOR_Credits credits = Obj<QUALANOR_Credits>( "credits", menu.gameObject );
		AudioSource creditsMusic = credits.gameObject.AddComponent<AudioSource>();
		creditsMusic.clip = Clip( "creditsMusic", 60 );
		creditsMusic.loop = true;
		credits.optionObjects = OptionLabels( "optionObjects", credits.gameObject, "BACK" );
		credits.options = menu.options;
		credits.returnButton = menu.returnButton;
		menu.credits = credits.gameObject;
	}

	/// <summary>
	/// The score tables (a row of name and score for each of the twenty slots: classic 0-9 on the
	/// second table, sharpened 10-19 on the first, lowest first), the name input, the two options
	/// under the pages' cursor, next and back, and the stats menu as the pages' second page.
	/// </summary>
	static void HighScores()
	{
		UICam();
		string[] names = { "THAT GUY", "SAD GUY", "ANGRY GUY", "MANIC GUY", "RICH GUY",
			"COOL GUY", "SMART GUY", "NORMAL GUY", "NOT THIS GUY", "THIS GUY" };

		QUALANOR_HighScoreMenu menu = Obj<QUALANOR_HighScoreMenu>( "highScoreMenu", null );
		menu.gameObject.AddComponent<AudioSource>();
		menu.mainMenuScene = "QUALANOR_MainMenu";
		menu.highScoresFile = "highscores.dat";
		menu.scoresDisplayed = 20;
		menu.titleLabel = Label( "titleLabel", menu.gameObject, "" );
		GameObject[] tables = { Obj( "selectionObjects0", menu.gameObject ), Obj( "selectionObjects1", menu.gameObject ) };
		menu.gameObject.AddComponent<ActivationSelector>().selectionObjects = tables;
		menu.scoreObjects = new GameObject[20];
		menu.nameLabels = new UILabel[20];
		menu.scoreLabels = new UILabel[20];
		for ( int i = 0; i < 20; ++i )
		{
			menu.scoreObjects[i] = Obj( "scoreObjects" + i, tables[i < 10 ? 1 : 0], new Vector3( 0, -30 * ( 9 - i % 10 ), 0 ) );
			menu.nameLabels[i] = Label( "nameLabels" + i, menu.scoreObjects[i], names[i % 10] );
			// The scene's labels show the default table that a first visit writes.
			menu.scoreLabels[i] = Label( "scoreLabels" + i, menu.scoreObjects[i], ( ( i % 10 + 1 ) * 10000 ).ToString() );
		}
		menu.input = menu.gameObject.AddComponent<UIInput>();
		menu.upperBlackout = Obj( "upperBlackout", menu.gameObject );
		menu.lowerBlackout = Obj( "lowerBlackout", menu.gameObject );

		QUALANOR_HighScorePages pages = Obj<QUALANOR_HighScorePages>( "pages", null );
		pages.gameObject.AddComponent<AudioSource>();
		pages.highScoreMenu = menu;
		pages.numPages = 3;
		menu.mainMenuOption = Label( "mainMenuOption", pages.gameObject, "MAIN MENU" ).gameObject;
		menu.playAgainOption = Label( "playAgainOption", pages.gameObject, "PLAY AGAIN" ).gameObject;
		menu.playAgainOption.transform.localPosition = new Vector3( 0, -40, 0 );
		menu.optionObjects = new GameObject[] { menu.mainMenuOption, menu.playAgainOption };
		pages.optionObjects = new GameObject[] { menu.mainMenuOption };
		pages.cursor = Obj( "cursor", pages.gameObject );
		menu.pages = pages;
		menu.nextButton = PageButton( "nextButton", ">", pages.gameObject, "Next" );
		menu.backButton = PageButton( "backButton", "<", pages.gameObject, "Back" );

		QUALANOR_StatsMenu stats = Obj<QUALANOR_StatsMenu>( "statsMenu", null );
		stats.gameObject.AddComponent<AudioSource>();
		stats.optionObjects = menu.optionObjects;
		foreach ( System.Reflection.FieldInfo field in typeof( QUALANOR_StatsMenu ).GetFields() )
		{
			if ( field.FieldType == typeof( UILabel ) )
			{
				field.SetValue( stats, Label( field.Name, stats.gameObject, "" ) );
			}
		}
		stats.gameObject.SetActive( false );
		menu.statsMenu = stats;
		pages.gameObject.AddComponent<ActivationSelector>().selectionObjects = new GameObject[] { menu.gameObject, stats.gameObject };
	}

	/// <summary>A page button: a collider, a click that sends function to target, an arrow sprite.</summary>
	static GameObject PageButton( string name, string text, GameObject target, string function )
	{
		GameObject button = Button( name, null, text, target, function );
		Obj<UISprite>( "arrow", button );
		return button;
	}
}
