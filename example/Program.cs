using System;
using UnityEngine;

/// <summary>
/// Starts scene 0 and runs the typed commands, one a line, until the input ends or the game quits.
/// Settings: --prefs FILE (where progress is kept, default game.prefs), --seed N (random seed).
/// </summary>
public static class Program
{
	public static void Main(string[] args)
	{
		string prefs = "game.prefs";
		int seed = 1;
		for (int i = 0; i + 1 < args.Length; i += 2)
		{
			if (args[i] == "--prefs") prefs = args[i + 1];
			else if (args[i] == "--seed") seed = int.Parse(args[i + 1]);
		}
		Game.Start(prefs, seed);
		string line;
		while (!Host.quit && (line = Console.ReadLine()) != null)
			Game.Command(line);
	}
}
