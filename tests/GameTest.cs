using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

// The game keeps static state (PlayerPrefs, GameSavingAndLoading, Time, the scenes): one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the example's game, with its own PlayerPrefs file, and reads what it prints.
/// </summary>
public abstract class GameTest : IDisposable
{
	protected readonly Game game = new Game();
	protected readonly string prefs = Path.GetTempFileName();
	readonly StringWriter output = new StringWriter();
	readonly TextWriter console = Console.Out;

	protected GameTest()
	{
		Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", prefs);
		Console.SetOut(output);
		KongregateAPI.stats.Clear();
		KongregateAPI.purchaseRequests.Clear();
		game.Start();
	}

	public void Dispose()
	{
		Console.SetOut(console);
		File.Delete(prefs);
	}

	protected string Output { get { return output.ToString(); } }

	protected Controller controller { get { return game.controller; } }

	/// <summary>
	/// Carries out the commands and gives what they printed.
	/// </summary>
	protected string Do(params string[] commands)
	{
		int start = output.GetStringBuilder().Length;
		foreach (string command in commands)
			game.Do(command);
		return Output.Substring(start);
	}

	/// <summary>
	/// A new game, with the HUD on screen.
	/// </summary>
	protected void Play()
	{
		Do("new", "wait 1");
	}

	protected T Part<T>()
	{
		return controller.GetComponent<T>();
	}

	protected static T Find<T>(string name) where T : Component
	{
		return Array.Find(UnityEngine.Object.FindObjectsOfType<T>(true), c => c.name == name);
	}

	protected static bool Shown(string canvas)
	{
		return Find<Canvas>(canvas).GetComponent<Animator>().GetBool("Enabled");
	}

	protected string Info { get { return Part<GeneralInfo>().text.text; } }

	protected List<GameObject> Miners(string kind)
	{
		var miners = new List<GameObject>();
		foreach (Transform miner in game.miners.transform)
			if (miner.tag == kind && miner.gameObject.activeInHierarchy)
				miners.Add(miner.gameObject);
		return miners;
	}
}
