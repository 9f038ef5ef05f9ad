using UnityEngine;

public static partial class Scenes
{
	static void Gameplay() { }
	static void GameplaySuper() { }
}
