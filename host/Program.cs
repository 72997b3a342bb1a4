// The host: registers the scenes, loads the first one and runs the player's commands read from standard input.
using System;
using System.Globalization;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
	public const string Usage = "commands: wait SECONDS | screen | show NAME | quit";

	public static int Main(string[] args)
	{
		CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		Start();
		string line;
		while (!Engine.HasQuit && (line = Console.ReadLine()) != null)
			Command(line);
		// End of input quits as the application does.
		Engine.Quit();
		return 0;
	}

	// Registers the scenes and loads the first one.
	public static void Start()
	{
		Scenes.Register();
		Engine.LoadScene("SplashScreen");
	}

	public static void Command(string line)
	{
		string[] p = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		if (p.Length == 0)
			return;
		float seconds;
		if (p[0] == "wait" && p.Length == 2 && float.TryParse(p[1], NumberStyles.Float, CultureInfo.InvariantCulture, out seconds))
			Engine.Run(seconds);
		else if (p[0] == "screen" && p.Length == 1)
			Screen();
		else if (p[0] == "show" && p.Length >= 2)
			Show(line.Trim().Substring(4).Trim());
		else if (p[0] == "quit" && p.Length == 1)
			Engine.Quit();
		else
			Console.WriteLine(Usage);
	}

	static string TextOf(Component c)
	{
		if (c == null)
			return null;
		if (c is Text)
			return ((Text)c).text;
		if (c is TMP_Text)
			return ((TMP_Text)c).text;
		return null;
	}

	// The scene's name, then every shown text with its object's name.
	static void Screen()
	{
		Console.WriteLine("scene " + Engine.CurrentScene);
		foreach (Graphic g in Engine.FindAll<Graphic>())
		{
			string text = TextOf(g);
			if (text != null && g.enabled)
				Console.WriteLine("  " + g.gameObject.name + ": " + text);
		}
	}

	static string Format(Vector3 v)
	{
		return "(" + v.x.ToString("0.##", CultureInfo.InvariantCulture) + ", " + v.y.ToString("0.##", CultureInfo.InvariantCulture) + ", " + v.z.ToString("0.##", CultureInfo.InvariantCulture) + ")";
	}

	// The active object's world position (and scale when not 1), then its text, sprite and image fill if any.
	static void Show(string name)
	{
		GameObject go = Engine.FindActive(name);
		if (go == null)
		{
			Console.WriteLine("no active object " + name);
			return;
		}
		StringBuilder b = new StringBuilder(name + " at " + Format(go.transform.position));
		if (go.transform.localScale != Vector3.one)
			b.Append(" scale " + Format(go.transform.localScale));
		string text = TextOf(go.GetComponent<Text>()) ?? TextOf(go.GetComponent<TMP_Text>());
		if (text != null)
			b.Append(" text \"" + text + "\"");
		Image image = go.GetComponent<Image>();
		SpriteRenderer sr = go.GetComponent<SpriteRenderer>();
		Sprite sprite = image != null ? image.sprite : sr != null ? sr.sprite : null;
		if (sprite != null)
			b.Append(" sprite " + sprite.name);
		if (image != null)
			b.Append(" fill " + image.fillAmount.ToString("0.##", CultureInfo.InvariantCulture));
		Console.WriteLine(b.ToString());
	}
}
