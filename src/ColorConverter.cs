using System.Globalization;
using UnityEngine;

/// <summary>
/// Colors as hex strings (RRGGBBAA) and rich text color tags.
/// </summary>
public static class ColorConverter
{
	/// <summary>
	/// Example: new Color(1, 0.75f, 0) gives "#FFBF00FF", ready for a rich text color tag.
	/// </summary>
	public static string ColorToHex(Color color)
	{
		return "#" + ToByte(color.r).ToString("X2") + ToByte(color.g).ToString("X2") + ToByte(color.b).ToString("X2") + ToByte(color.a).ToString("X2");
	}

	/// <summary>
	/// Reads "RRGGBBAA" (or "RRGGBB", opaque), with or without a leading '#'.
	/// </summary>
	public static Color HexToColor(string hex)
	{
		hex = hex.TrimStart('#');
		float r = byte.Parse(hex.Substring(0, 2), NumberStyles.HexNumber) / 255f;
		float g = byte.Parse(hex.Substring(2, 2), NumberStyles.HexNumber) / 255f;
		float b = byte.Parse(hex.Substring(4, 2), NumberStyles.HexNumber) / 255f;
		float a = (hex.Length >= 8) ? byte.Parse(hex.Substring(6, 2), NumberStyles.HexNumber) / 255f : 1f;
		return new Color(r, g, b, a);
	}

	/// <summary>
	/// Example: ("5", Color.white) gives "&lt;color=#FFFFFFFF&gt;5&lt;/color&gt;".
	/// </summary>
	public static string TagStringWithColor(this string text, Color color)
	{
		return "<color=" + ColorToHex(color) + ">" + text + "</color>";
	}

	private static int ToByte(float value)
	{
		return Mathf.RoundToInt(Mathf.Clamp01(value) * 255f);
	}
}
