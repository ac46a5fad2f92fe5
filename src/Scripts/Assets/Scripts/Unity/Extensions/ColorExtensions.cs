/*
 * Colour helpers: an in-place alpha multiplier, and an #RRGGBBAA hex formatter where opaque red
 * gives #FF0000FF.
 */
using UnityEngine;

public static class ColorExtensions
{
	public static void Alpha(this ref Color colour, float alpha)
	{
		colour.a = (colour.a * alpha);
	}

	public static string ToHex(this Color colour)
	{
		var c = (Color32) colour;
		return $"#{c.r:X2}{c.g:X2}{c.b:X2}{c.a:X2}";
	}
}
