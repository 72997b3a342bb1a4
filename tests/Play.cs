using System;
using System.Globalization;
using System.IO;
using UnityEngine;

// Starts the game as the player does (the host's scenes, a fresh save folder) and runs the player's commands,
// returning what they print.
public static class Play
{
	public static void Start(bool touch = false)
	{
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		CultureInfo.CurrentUICulture = CultureInfo.InvariantCulture;
		Engine.Reset();
		GameControl.control = null;
		Engine.PersistentDataPath = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
		Run(() => Program.Start(touch));
	}

	// Runs commands, one a line, and returns what they printed.
	public static string Do(params string[] commands)
	{
		return Run(() =>
		{
			foreach (string c in commands)
				Program.Command(c);
		});
	}

	static string Run(Action action)
	{
		TextWriter old = Console.Out;
		StringWriter w = new StringWriter();
		Console.SetOut(w);
		try
		{
			action();
		}
		finally
		{
			Console.SetOut(old);
		}
		return w.ToString();
	}
}
