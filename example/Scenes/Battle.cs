using UnityEngine;

public static partial class Game
{
	/// <summary>Scene 4, the battle, and scene 7, the tutorial battle: the same set-up, the controller
	/// named by the scene.</summary>
	static void Battle(string name)
	{
	}

	/// <summary>The battle's assets: prefabs, the hero's clips with their events, blank art.</summary>
	static void BattleAssets()
	{
	}
}
