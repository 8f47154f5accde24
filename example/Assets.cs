using UnityEngine;

public static partial class Game
{
	/// <summary>The assets the code loads: prefabs, animation clips with their events, blank art and
	/// blank sounds.</summary>
	static void RegisterAssets()
	{
	}
}
