/// <summary>
/// Groups two enums, the game's screen states and its state events.
/// </summary>
public class QUALANOR_Definitions 
{
	public enum GameState
	{
		SPLASH_SCREEN,
		MAIN_MENU,
		OPTIONS,
		MAIN_GAME,
		PAUSE_MENU,
		HIGH_SCORES,
	}

	public enum StateEvent
	{
		WALK,
		DASH,
		IDLE,
		DIE,
		SPAWN,
		PROXIMITY
	}
}
