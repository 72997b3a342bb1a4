// Stand-in for the Unity engine's ColorUtility (UnityEngine): parses HTML colour strings by Unity's rules.
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
	public static class ColorUtility
	{
		static readonly Dictionary<string, string> s_Names = new Dictionary<string, string>
		{
			{ "red", "ff0000" }, { "cyan", "00ffff" }, { "blue", "0000ff" }, { "darkblue", "0000a0" },
			{ "lightblue", "add8e6" }, { "purple", "800080" }, { "yellow", "ffff00" }, { "lime", "00ff00" },
			{ "fuchsia", "ff00ff" }, { "white", "ffffff" }, { "silver", "c0c0c0" }, { "grey", "808080" },
			{ "gray", "808080" }, { "black", "000000" }, { "orange", "ffa500" }, { "brown", "a52a2a" },
			{ "maroon", "800000" }, { "green", "008000" }, { "olive", "808000" }, { "navy", "000080" },
			{ "teal", "008080" }, { "aqua", "00ffff" }, { "magenta", "ff00ff" }
		};

		// '#RGB', '#RGBA', '#RRGGBB', '#RRGGBBAA' (alpha 1 when absent) or a colour name; channels are bytes / 255.
		public static bool TryParseHtmlString(string htmlString, out Color color)
		{
			color = new Color(0f, 0f, 0f, 0f);
			if (string.IsNullOrEmpty(htmlString))
				return false;
			string hex;
			if (htmlString[0] == '#')
				hex = htmlString.Substring(1);
			else if (!s_Names.TryGetValue(htmlString.ToLowerInvariant(), out hex))
				return false;
			if (hex.Length == 3 || hex.Length == 4)
			{
				string wide = "";
				foreach (char ch in hex)
					wide += new string(ch, 2);
				hex = wide;
			}
			if (hex.Length == 6)
				hex += "ff";
			uint v;
			if (hex.Length != 8 || !uint.TryParse(hex, NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out v))
				return false;
			color = new Color((v >> 24) / 255f, ((v >> 16) & 0xff) / 255f, ((v >> 8) & 0xff) / 255f, (v & 0xff) / 255f);
			return true;
		}
	}
}
