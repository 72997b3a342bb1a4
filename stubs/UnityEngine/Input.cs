// Stand-in for the Unity engine's Input (UnityEngine): keys held by the host for a time, a per-frame pressed edge, set pointer, button and tilt.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		public static Vector3 mousePosition { get; internal set; }
		public static bool touchSupported { get; internal set; }
		public static Vector3 acceleration { get; internal set; }
		// The left button, or a touch: held by the host's drag.
		internal static bool buttonHeld;

		// Frames still to hold, for keys pressed and for keys asked for by Hold.
		static Dictionary<KeyCode, int> s_Held = new Dictionary<KeyCode, int>();
		static Dictionary<KeyCode, int> s_Pending = new Dictionary<KeyCode, int>();
		static HashSet<KeyCode> s_Down = new HashSet<KeyCode>();

		// Down on the next frame, held for that long (at least one frame, counted in real 1/30 s frames), then up.
		internal static void Hold(KeyCode key, float seconds)
		{
			s_Pending[key] = System.Math.Max(1, (int)System.Math.Round(seconds * 30f));
		}

		internal static void NextFrame()
		{
			s_Down.Clear();
			foreach (KeyCode key in new List<KeyCode>(s_Held.Keys))
			{
				if (--s_Held[key] <= 0)
					s_Held.Remove(key);
			}
			foreach (KeyValuePair<KeyCode, int> p in s_Pending)
			{
				if (!s_Held.ContainsKey(p.Key))
					s_Down.Add(p.Key);
				s_Held[p.Key] = p.Value;
			}
			s_Pending.Clear();
		}

		// For tests (Engine.Reset): no keys, pointer at the origin, a desktop.
		internal static void Reset()
		{
			s_Held.Clear();
			s_Pending.Clear();
			s_Down.Clear();
			mousePosition = Vector3.zero;
			touchSupported = false;
			acceleration = Vector3.zero;
			buttonHeld = false;
		}

		public static bool GetKeyDown(KeyCode key) { return s_Down.Contains(key); }

		public static bool GetKey(KeyCode key) { return s_Held.ContainsKey(key); }

		public static bool GetMouseButton(int button) { return button == 0 && buttonHeld; }
	}
}
