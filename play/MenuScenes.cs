using UnityEngine;

public static partial class Scenes
{
	static void GameModeMenu() { }
	static void Loading() { }
	static void HowToPlay() { }
	static void Options() { }
	static void HighScores() { }
}
