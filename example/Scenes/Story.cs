using UnityEngine;

public static partial class Game
{
	/// <summary>Scene 6, the prologue.</summary>
	static void Prologue()
	{
	}

	/// <summary>Scene 5, the ending.</summary>
	static void Ending()
	{
	}
}
