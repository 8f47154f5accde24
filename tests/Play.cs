using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

// The engine's state is static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>A run of the example, as the program starts it, over its own PlayerPrefs file; typed
/// commands go in and what the program prints comes back.</summary>
public sealed class Play : IDisposable
{
	public readonly string prefs = Path.GetTempFileName();
	public readonly List<string> output = new List<string>();

	/// <summary>Saved progress, key=value lines, is written to the file before the start.</summary>
	public Play(params string[] saved)
	{
		File.WriteAllLines(prefs, saved);
		GameRuns.m_regens.Clear();
		AndroidPurchases.SetPaidForTest(false);
		Host.output = s => output.Add(s);
		Game.Start(prefs, 1);
	}

	public string Run(params string[] commands)
	{
		int from = output.Count;
		foreach (string c in commands) Game.Command(c);
		return string.Join("\n", output.GetRange(from, output.Count - from));
	}

	public string Show() { return Game.Show(); }

	/// <summary>Starts the program again over the same PlayerPrefs file.</summary>
	public void Restart() { Game.Start(prefs, 1); }

	public T State<T>() where T : class { return GameObject.FindWithTag("GameState").GetComponent<T>(); }

	public void Dispose()
	{
		Host.output = Console.WriteLine;
		Assert.Empty(Host.errors);
		File.Delete(prefs);
	}
}
