using System;
using System.Globalization;
using System.IO;
using System.Runtime.CompilerServices;
using UnityEngine;

// Starts the game as the player does (the host's scenes, a fresh save folder) and runs the player's commands,
// returning what they print.
public static class Play
{
	// keepSave starts again on the last start's save folder (its save file and PlayerPrefs), as the next launch does;
	// culture is the device's number format.
	public static void Start(bool touch = false, bool keepSave = false, string culture = null)
	{
		CultureInfo.CurrentCulture = culture != null ? new CultureInfo(culture) : CultureInfo.InvariantCulture;
		CultureInfo.CurrentUICulture = CultureInfo.InvariantCulture;
		Engine.Reset();
		GameControl.control = null;
		Facebook.Unity.FB.IsLoggedIn = false;
		Engine.DataPath = Path.Combine(Path.GetDirectoryName(Here()), "..", "Assets");
		if (!keepSave)
			Engine.PersistentDataPath = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
		Run(() => Program.Start(touch));
	}

	// This file's path, to find the repository's Assets from the test's output folder.
	static string Here([CallerFilePath] string path = "")
	{
		return path;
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
