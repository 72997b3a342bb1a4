// The host: registers the scenes, loads the first one and runs the player's commands read from standard input.
using System;
using System.Globalization;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Program
{
	public const string Usage = "commands: wait SECONDS | click NAME | key KEYCODE[+KEYCODE] [SECONDS] | drag NAME DX DY [SECONDS] | tilt X Y | screen | show NAME | quit";

	public static int Main(string[] args)
	{
		CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		Start(Array.IndexOf(args, "--touch") >= 0);
		string line;
		while (!Engine.HasQuit && (line = Console.ReadLine()) != null)
			Command(line);
		// End of input quits as the application does.
		Engine.Quit();
		return 0;
	}

	// Registers the scenes and loads the first one; touch makes the device a phone (touch screen and accelerometer).
	public static void Start(bool touch = false)
	{
		Input.touchSupported = touch;
		SystemInfo.supportsAccelerometer = touch;
		Scenes.Register();
		Engine.LoadScene("SplashScreen");
	}

	public static void Command(string line)
	{
		string[] p = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		if (p.Length == 0)
			return;
		// key and drag last one frame unless a time is given.
		float seconds = Engine.FrameSeconds, x, y;
		KeyCode[] keys;
		if (p[0] == "wait" && p.Length == 2 && Number(p[1], out seconds))
			Engine.Run(seconds);
		else if (p[0] == "click" && p.Length >= 2)
			Click(line.Trim().Substring(5).Trim());
		else if (p[0] == "key" && (p.Length == 2 || p.Length == 3 && Number(p[2], out seconds)) && Keys(p[1], out keys))
			Key(keys, seconds);
		else if (p[0] == "drag" && (p.Length == 4 || p.Length == 5 && Number(p[4], out seconds)) && Number(p[2], out x) && Number(p[3], out y))
			Drag(p[1], new Vector2(x, y), seconds);
		else if (p[0] == "tilt" && p.Length == 3 && Number(p[1], out x) && Number(p[2], out y))
			Tilt(x, y);
		else if (p[0] == "screen" && p.Length == 1)
			Screen();
		else if (p[0] == "show" && p.Length >= 2)
			Show(line.Trim().Substring(4).Trim());
		else if (p[0] == "quit" && p.Length == 1)
			Engine.Quit();
		else
			Console.WriteLine(Usage);
	}

	static bool Number(string s, out float v)
	{
		return float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out v);
	}

	// Frames covering that many seconds, at least one (as Engine.Run and Input.Hold count them).
	static int Frames(float seconds)
	{
		return Math.Max(1, (int)Math.Round(seconds / Engine.FrameSeconds));
	}

	// The click, then the frame it happens in.
	static void Click(string name)
	{
		GameObject go = Engine.FindActive(name);
		Button button = go != null ? go.GetComponent<Button>() : null;
		if (button == null || !button.enabled)
		{
			Console.WriteLine("no active button " + name);
			return;
		}
		button.onClick.Invoke();
		Engine.Step();
	}

	// KEYCODE, or several held together joined by '+' (LeftShift+P).
	static bool Keys(string names, out KeyCode[] keys)
	{
		string[] n = names.Split('+');
		keys = new KeyCode[n.Length];
		for (int i = 0; i < n.Length; i++)
		{
			if (n[i].Length == 0 || char.IsDigit(n[i][0]) || !Enum.TryParse(n[i], true, out keys[i]))
				return false;
		}
		return true;
	}

	// The keys go down on the next frame and stay held while the frames of that time run.
	static void Key(KeyCode[] keys, float seconds)
	{
		foreach (KeyCode key in keys)
			Input.Hold(key, seconds);
		Engine.Run(Frames(seconds) * Engine.FrameSeconds);
	}

	// On-screen sticks and buttons are held at the offset (axes clamped to -1..1) for that long, then released;
	// a touch area is touched at the screen's centre (the button held) and the pointer moves by the offset (in pixels)
	// over that time.
	static void Drag(string name, Vector2 d, float seconds)
	{
		GameObject go = Engine.FindActive(name);
		if (go == null)
		{
			Console.WriteLine("no active object " + name);
			return;
		}
		int frames = Frames(seconds);
		ETCJoystick joystick = go.GetComponent<ETCJoystick>();
		ETCDPad dpad = go.GetComponent<ETCDPad>();
		ETCButton button = go.GetComponent<ETCButton>();
		Behaviour stick = joystick != null ? joystick : dpad != null ? dpad : (Behaviour)button;
		if (stick != null)
		{
			if (!stick.enabled)
			{
				Console.WriteLine(name + " is not shown");
				return;
			}
			float ax = Mathf.Clamp(d.x, -1f, 1f), ay = Mathf.Clamp(d.y, -1f, 1f);
			SetStick(joystick, dpad, button, ax, ay, true);
			Engine.Run(frames * Engine.FrameSeconds);
			SetStick(joystick, dpad, button, 0f, 0f, false);
			return;
		}
		TouchArea area = go.GetComponent<TouchArea>();
		IPointerDownHandler down = go.GetComponent<IPointerDownHandler>();
		if (area == null && down == null)
		{
			Console.WriteLine(name + " takes no drags");
			return;
		}
		PointerEventData data = new PointerEventData();
		data.position = new Vector2(UnityEngine.Screen.width / 2f, UnityEngine.Screen.height / 2f);
		Input.mousePosition = data.position;
		Input.buttonHeld = true;
		if (down != null)
			down.OnPointerDown(data);
		if (area != null)
			area.onTouch.Invoke();
		Vector2 step = d / frames;
		for (int i = 0; i < frames && !Engine.HasQuit; i++)
		{
			Input.mousePosition = Input.mousePosition + (Vector3)step;
			data.position = Input.mousePosition;
			if (area != null)
				area.onMove.Invoke(step);
			Engine.Step();
		}
		Input.buttonHeld = false;
		IPointerUpHandler up = go.GetComponent<IPointerUpHandler>();
		if (up != null)
			up.OnPointerUp(data);
	}

	static void SetStick(ETCJoystick joystick, ETCDPad dpad, ETCButton button, float x, float y, bool pressed)
	{
		if (joystick != null)
		{
			joystick.axisX.axisValue = x;
			joystick.axisY.axisValue = y;
		}
		if (dpad != null)
		{
			dpad.axisX.axisValue = x;
			dpad.axisY.axisValue = y;
		}
		if (button != null)
			button.axis.axisValue = pressed ? 1f : 0f;
	}

	static void Tilt(float x, float y)
	{
		if (SystemInfo.supportsAccelerometer)
			Input.acceleration = new Vector3(x, y, 0f);
		else
			Console.WriteLine("no accelerometer (start with --touch)");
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

	// The scene's name, then every shown text (not empty, not faded out) with its object's name.
	static void Screen()
	{
		Console.WriteLine("scene " + Engine.CurrentScene);
		foreach (Graphic g in Engine.FindAll<Graphic>())
		{
			string text = TextOf(g);
			if (!string.IsNullOrEmpty(text) && g.enabled && g.color.a > 0f)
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
