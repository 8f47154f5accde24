using UnityEngine;

public static partial class Game
{
	/// <summary>Scene 0, the logo.</summary>
	static void Logo()
	{
	}

	/// <summary>Scene 1, the title.</summary>
	static void Title()
	{
	}

	/// <summary>The quit alert prefab (prefabs/alertwindow).</summary>
	static void TitleAssets()
	{
	}
}
