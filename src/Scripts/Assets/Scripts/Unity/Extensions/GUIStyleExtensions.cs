/*
 * Builds GUIStyle variants for immediate-mode GUI code. Most methods copy the original and change
 * one property, so every call allocates a new style. Colourise instead keeps one copy per style
 * and colour in a static cache, so repeated calls return the same instance.
 */
using System.Collections.Generic;
using UnityEngine;

public static class GUIStyleExtensions
{
	#region Fields

	/// <summary>
	/// Filled only by Colourise and never emptied here, so each cached style, and the key style it
	/// came from, stays referenced by this static.
	/// </summary>
	public static Dictionary<KeyValuePair<GUIStyle, Color>, GUIStyle> ColouredStyles;

	#endregion

	#region Constructors

	static GUIStyleExtensions()
	{
		ColouredStyles = new Dictionary<KeyValuePair<GUIStyle, Color>, GUIStyle>();
	}

	#endregion

	#region Properties

	public static GUIStyle Align(this GUIStyle original, TextAnchor anchor)
	{
		// Copying first keeps the caller's style, which may be shared by other GUI code,
		// unchanged.
		var derived = new GUIStyle(original);
		derived.alignment = anchor;
		return derived;
	}

	public static GUIStyle RichText(this GUIStyle original)
	{
		var derived = new GUIStyle(original);
		derived.richText = true;
		return derived;
	}

	public static GUIStyle Strip(this GUIStyle original, StripEdge edges = StripEdge.All)
	{
		var derived = new GUIStyle(original);
		Strip(derived.padding, edges);
		Strip(derived.margin, edges);
		return derived;
	}

	public static GUIStyle StripPadding(this GUIStyle original, StripEdge edges = StripEdge.All)
	{
		var derived = new GUIStyle(original);
		Strip(derived.padding, edges);
		return derived;
	}

	public static GUIStyle StripMargin(this GUIStyle original, StripEdge edges = StripEdge.All)
	{
		var derived = new GUIStyle(original);
		Strip(derived.margin, edges);
		return derived;
	}

	/// <summary>
	/// Zeroes only the edges whose StripEdge flags are set, writing into the given RectOffset in
	/// place. The other edges keep their values.
	/// </summary>
	private static void Strip(RectOffset offset, StripEdge edges = StripEdge.All)
	{
		offset.left = (edges & StripEdge.Left) != 0 ? 0 : offset.left;
		offset.right = (edges & StripEdge.Right) != 0 ? 0 : offset.right;
		offset.top = (edges & StripEdge.Top) != 0 ? 0 : offset.top;
		offset.bottom = (edges & StripEdge.Bottom) != 0 ? 0 : offset.bottom;
	}

	public static GUIStyle Bold(this GUIStyle original)
	{
		var derived = new GUIStyle(original);
		derived.fontStyle = FontStyle.Bold;
		return derived;
	}

	public static GUIStyle Colourise(this GUIStyle original, Color colour)
	{
		var key = new KeyValuePair<GUIStyle, Color>(original, colour);
		GUIStyle most;

		// On a hit, every caller gets the same instance. Any change made to the returned style
		// shows up wherever that style and colour are asked for.
		if (!ColouredStyles.TryGetValue(key, out most))
		{
			most = new GUIStyle(original);
			most.normal.textColor = colour;
			ColouredStyles[key] = most;
		}

		return most;
	}

	public static GUIStyle TextSize(this GUIStyle original, int size)
	{
		var derived = new GUIStyle(original);
		derived.fontSize = size;
		return derived;
	}

	#endregion
}
