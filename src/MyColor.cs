/*
 * Converts packed hex integers and hex strings to Unity colors.
 */
using UnityEngine;

public class MyColor
{
	public MyColor ()
	{
	}

	/// <summary>
	/// Reads 0xRRGGBBAA; 0xFF gives a full 1.
	/// </summary>
	public static Color fromHexAlpha(long hex)
	{
		return new Color(((hex & 0xFF000000) >> 24) / 255.0f,
		((hex & 0x00FF0000) >> 16) / 255.0f,
		((hex & 0x0000FF00) >> 8) / 255.0f,
		((hex & 0x000000FF)) / 255.0f);
	}
	/// <summary>
	/// Reads 0xRRGGBB only; higher bits are masked off and alpha is 1.
	/// </summary>
	public static Color fromHex(long hex)
	{
		return new Color(((hex & 0x00FF0000) >> 16) / 255.0f,
		                 ((hex & 0x0000FF00) >> 8) / 255.0f,
		                 ((hex & 0x000000FF)) / 255.0f);
	}

	/// <summary>
	/// Accepts RGB or RRGGBB with an optional leading #, expanding RGB by doubling each digit and
	/// appending ff alpha, so f80 becomes ff8800ff. Other lengths and empty input return
	/// defaultValue.
	/// </summary>
	public static Color FromStrHexAuto(string str, Color defaultValue)
	{
		if (str.Length > 0) {
			if (str[0] == '#') {
				str = str.Substring(1);
			}
			if (str.Length == 3) {
				str = "" + str[0] + str[0] + str[1] + str[1] + str[2] + str[2] + "ff";
			}
			else if (str.Length == 6) {
				str += "ff";
			}
			else {
				return defaultValue;
			}

			long n1 = System.Convert.ToUInt32(str, 16);
			return MyColor.fromHexAlpha(n1);
		}
		return defaultValue;
	}


	
}
