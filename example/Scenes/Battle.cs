using UnityEngine;

public static partial class Game
{
	/// <summary>Scene 4, the battle, and scene 7, the tutorial battle: the same set-up, the controller
	/// named by the scene.</summary>
	static void Battle(string name)
	{
	}
}
