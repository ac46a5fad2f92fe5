/*
 * Parses an eight-character hex colour string into a Unity Color. It reads four two-digit channels
 * in red, green, blue, alpha order and scales each 0–255 value to 0–1. A string of any other
 * length yields white, and characters that are not hex digits count as zero.
 */
using UnityEngine;

public static class QuickSheetColourField
{
	private static byte ParseHexChar(char hex_char)
	{
		if (hex_char >= 'a' && hex_char <= 'f')
		{
			return (byte)(hex_char - 97 + 10);
		}
		if (hex_char >= 'A' && hex_char <= 'F')
		{
			return (byte)(hex_char - 65 + 10);
		}
		if (hex_char >= '0' && hex_char <= '9')
		{
			return (byte)CharExtentions.ToDigit(hex_char);
		}
		return 0;
	}

	private static float ParseHexByte(string hex_string, int index)
	{
		if (index + 2 > hex_string.Length)
		{
			return 0f;
		}
		// High nibble shifted left by four plus low nibble, for example "ff" gives (15<<4)+15 =
		// 255 and so 1f, while "80" gives 128/255.
		return (byte)(((ParseHexChar(hex_string[index]) & 0xFF) << 4) + (ParseHexChar(hex_string[index + 1]) & 0xFF)) / 255f;
	}

	public static Color Parse(string field)
	{
		if (field.Length != 8)
		{
			return Color.white;
		}
		return new Color(ParseHexByte(field, 0), ParseHexByte(field, 2), ParseHexByte(field, 4), ParseHexByte(field, 6));
	}
}
