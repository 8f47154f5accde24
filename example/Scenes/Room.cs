using UnityEngine;

public static partial class Game
{
	/// <summary>Scene 2, the room (the shop).</summary>
	static void Room()
	{
		State<GameRoom>("GameRoom");
	}

	/// <summary>The room's assets.</summary>
	static void RoomAssets()
	{
	}
}
